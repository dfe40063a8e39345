/*
 * Builds memory and RData snapshot objects from the given flags. With Eager, the snapshot's
 * Initialize runs at once; with Lazy, the first read of a getter that calls Initialize fills it.
 */
using System.Collections.Generic;
using log4net.Util;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BelmeZa
{
    public static class MemoryMonitor
    {
        #region Private

        private static readonly System.Type mDeclaringType = typeof(MemoryMonitor);

        #endregion

        #region Public

        /// <summary>
        /// aTypes is kept by reference and only enumerated when Initialize runs, so with Lazy any
        /// later change to that collection shows up in the snapshot.
        /// </summary>
        public static MemorySnapshot GetMemorySnapshot(ICollection<System.Type> aTypes, SnapshotFlags aFlags, InitType aInitType = InitType.Eager)
        {
            MemorySnapshot snapshot = new MemorySnapshot(aTypes, aFlags);
            if (aInitType == InitType.Eager)
            {
                snapshot.Initialize();
            }
            return snapshot;
        }

        public static RDataSnapshot GetRDataSnapshot(SnapshotFlags aFlags, InitType aInitType = InitType.Eager)
        {
            RDataSnapshot snapshot = new RDataSnapshot(aFlags);
            if (aInitType == InitType.Eager)
            {
                snapshot.Initialize();
            }
            return snapshot;
        }

        #endregion
    }
}
