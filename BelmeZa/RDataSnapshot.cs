using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using log4net.Util;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Snapshot of the reference counts and memory of RData entries held by RDataDictionary, built
    /// once by Initialize().
    /// </summary>
    public sealed class RDataSnapshot
    {
        private static readonly System.Type mDeclaringType = typeof(RDataSnapshot);

        private bool mInitialized;
        #region Snapshot Flags

        private SnapshotFlags mFlags;

        #endregion

        #region RData Dictionary

        // The total reference count at the time of the snapshot
        private int mRefCountTotal;

        // Total memory taken by RData
        private int? mTotalRDataMemory;

        // The read-write (RW) list of all RDatas at the time of the snapshot
        private IList<RDataDetails> mRwRDataDetailsList;

        // The read-only (RO) list of all RDatas at the time of the snapshot
        private ReadOnlyCollection<RDataDetails> mRoRDataDetailsList;


        #endregion


        #region

        /// <summary>
        /// Default constructor. Be aware that the macros will not work if this constructor is used
        /// as the object has not been properly created.
        /// </summary>
        private RDataSnapshot()
        {
        }

        internal RDataSnapshot(SnapshotFlags aFlags)
        {
            mFlags = aFlags;
        }

        #endregion

        #region Public

        /// <summary>
        /// Whether this object has be initialized (data has been brought in memory).
        /// </summary>
        public bool Initialized { get { return mInitialized; } }

        /// <summary>
        /// Gets or sets the type of snapshot to be done: details to return or not.
        /// </summary>
        public SnapshotFlags Flags
        {
            get { return mFlags; }
            internal set { mFlags = value; }
        }

        /// <summary>
        /// Gets or sets the total reference count at the time of this snapshot.
        /// </summary>
        public int RefCountTotal
        {
            get { Initialize(); return mRefCountTotal; }
            internal set { mRefCountTotal = value; }
        }

        /// <summary>
        /// Gets or sets the total memory usage taken by RData (if this snapshot has been set with
        /// the ShowTotalMemoryUsage flag).
        /// </summary>
        public int? TotalRDataMemory
        {
            get { Initialize(); return mTotalRDataMemory; }
            internal set { mTotalRDataMemory = value; }
        }

        /// <summary>
        /// The read-only list of all details for the RData at the time of this snapshot.
        /// </summary>
        public ReadOnlyCollection<RDataDetails> RDataDetails
        {
            get { Initialize(); return mRoRDataDetailsList; }
        }

        /// <summary>
        /// The read-write list of all details for the RData at the time of this snapshot.
        /// </summary>
        internal IList<RDataDetails> _RDataDetails
        {
            get { return mRwRDataDetailsList; }
            set
            {
                mRwRDataDetailsList = value;
                mRoRDataDetailsList = (value != null) ? new ReadOnlyCollection<RDataDetails>(value) : null;
            }
        }


        /// <summary>
        /// Initializes this object. This method has no effect if it has already been initialized.
        /// </summary>
        public void Initialize()
        {
            if (mInitialized)
            {
                return;
            }

            try
            {
                var rDataInstances = RDataDictionary.ReadOnlyRDataInstances;

                // The capacity is zero when instances are not kept, because no details will be
                // added.
                _RDataDetails = new List<RDataDetails>(mFlags.HasAllFlags(SnapshotFlags.ShowInstances) ? rDataInstances.Count : 0);

                // Reset before the loop, so a retry after a failed run counts afresh.
                mTotalRDataMemory = 0;
                mRefCountTotal = 0;
                foreach (KeyValuePair<RData, RDataDictionary.InstanceCount> kvp in rDataInstances)
                {
                    RData rData = kvp.Key;
                    RDataDictionary.InstanceCount details = kvp.Value;
                    int count = details.Count;
                    // Memory is measured if either memory flag is set, and an entry with no
                    // instance counts as 0 bytes. When neither flag is set, memory is null.
                    int? memory = (mFlags.HasOneFlag(SnapshotFlags.ShowTotalMemoryUsage | SnapshotFlags.ShowInstancesMemory)
                        ? (int?)((details.Instance != null) ? Profiler.GetRuntimeMemorySize(details.Instance) : 0)
                        : null);
                    // Sums the reference counts of all entries, e.g. counts 2 and 3 give 5.
                    mRefCountTotal += count;


                    if (mFlags.HasAllFlags(SnapshotFlags.ShowInstances))
                    {
                        _RDataDetails.Add(new RDataDetails
                        {
                            GUID = rData.GUID,
                            Name = rData.name,
                            Path = rData.path,
                            Type = rData.type,
                            Count = count,
                            Loaded = details.Loaded,
                            Memory = memory
                        });
                    }

                    if (mFlags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage))
                    {
                        // With ShowTotalMemoryUsage set, memory is never null here, so the sum
                        // stays non-null.
                        mTotalRDataMemory += memory;
                    }
                }
                mInitialized = true;
            }
            catch (System.Exception e)
            {
                mInitialized = false;
                LogLog.Error(mDeclaringType, "Exception in Initialize()", e);
            }
        }

        public override string ToString()
        {
            Initialize();

            StringBuilder builder = new StringBuilder();
            builder
                .AppendFormat("RDATA SNAPSHOT ({0:G})", mFlags)
                .AppendLine();
            builder
                .AppendFormat("  Total References on RDatas: {0:N0}", mRefCountTotal)
                .AppendLine();

            if (mFlags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage))
            {
                // The ?? 0 prints 0 when no total was computed.
                builder
                    .AppendFormat("  Total RData Memory: {0:N0} bytes", mTotalRDataMemory ?? 0)
                    .AppendLine();
            }

            builder.AppendLine();

            // Null if Initialize() threw before _RDataDetails was assigned: no RData is listed then.
            foreach (RDataDetails rDataDetails in mRwRDataDetailsList ?? new List<RDataDetails>())
            {
                builder.AppendLine(rDataDetails.ToString());
            }

            return builder.ToString();
        }
        #endregion
    }

    public class RDataDetails : Details
    {
        private string mGUID;
        private string mName;
        private string mPath;
        private int mCount;
        private bool mLoaded;

        public RDataDetails()
        {
        }

        public override string ToString()
        {
            // The trailing "(loading...)" marks entries that are not yet loaded. Loaded entries
            // end with an empty string.
            return Memory.HasValue ?
                string.Format("    {0}: {1} [{2}], r:{3:N0}, {4:N0} bytes {5}", Type, mName, mPath, mCount, Memory ?? 0, mLoaded ? "" : "(loading...)") :
                string.Format("    {0}: {1} [{2}], r:{3:N0}, {4}", Type, mName, mPath, mCount, mLoaded ? "" : "(loading...)");
        }

        /// <summary>
        /// Gets or sets the guid of the RData.
        /// </summary>
        public string GUID
        {
            get { return mGUID; }
            internal set { mGUID = value; }
        }

        /// <summary>
        /// Gets or sets the name of the RData.
        /// </summary>
        public string Name
        {
            get { return mName; }
            internal set { mName = value; }
        }

        /// <summary>
        /// Gets or sets the path of the RData.
        /// </summary>
        public string Path
        {
            get { return mPath; }
            internal set { mPath = value; }
        }

        /// <summary>
        /// Gets or sets the number of instances using this RData.
        /// </summary>
        public int Count
        {
            get { return mCount; }
            internal set { mCount = value; }
        }

        /// <summary>
        /// Whether this RData is loaded or not.
        /// </summary>
        public bool Loaded
        {
            get { return mLoaded; }
            internal set { mLoaded = value; }
        }
    }
}
