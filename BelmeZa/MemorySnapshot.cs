using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using log4net.Util;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BelmeZa
{
    public static class SnapshotFlagsExt
    {
        /// <summary>
        /// Whether this flag has all the specified flags.
        /// </summary>
        public static bool HasAllFlags(this SnapshotFlags aFlags, SnapshotFlags aQuery)
        {
            // True only when every bit of aQuery is set. An empty query (None) always gives true.
            return (aFlags & aQuery) == aQuery;
        }

        /// <summary>
        /// Whether this flag has at least one of the specified flags.
        /// </summary>
        public static bool HasOneFlag(this SnapshotFlags aFlags, SnapshotFlags aQuery)
        {
            // True when any bit of aQuery is set. An empty query (None) always gives false.
            return ((aFlags & aQuery) > 0);
        }
    }

    /// <summary>
    /// Per-type snapshot of live engine objects. Data is gathered once by Initialize(), and the
    /// public getters call it on demand.
    /// </summary>
    public sealed class MemorySnapshot
    {
        private static readonly System.Type mDeclaringType = typeof(MemorySnapshot);

        private bool mInitialized;
        #region Snapshot Flags

        private ICollection<Type> mTypes;
        private SnapshotFlags mFlags;

        #endregion

        #region List of Objects

        /// <summary>
        /// The read-write list is filled during Initialize(). Set it through _ClassDetails so the
        /// read-only wrapper stays over the same list.
        /// </summary>
        private IList<ClassDetails> mRwClassDetailsList;
        // Read-only wrapper around the above RW class details list
        private ReadOnlyCollection<ClassDetails> mRoClassDetailsList;

        #endregion

        #region Memory Usage

        /// <summary>
        /// These stay null unless ShowTotalMemoryUsage was set when Initialize() ran.
        /// </summary>
        private long? mMonoUsedSize;
        private long? mMonoHeapSize;
        private long? mTotalAllocatedMemory;
        private long? mTotalReservedMemory;

        #endregion

        /// <summary>
        /// Default constructor. Be aware that the macros will not work if this constructor is used
        /// as the object has not been properly created.
        /// </summary>
        private MemorySnapshot()
        {
        }

        internal MemorySnapshot(ICollection<Type> aTypes, SnapshotFlags aFlags)
        {
            mTypes = aTypes;
            mFlags = aFlags;
        }

        /// <summary>
        /// Whether this object has be initialized (data has been brought in memory).
        /// </summary>
        public bool Initialized { get { return mInitialized; } }

        /// <summary>
        /// Gets or sets the list of the types to be inspected.
        /// </summary>
        public ICollection<Type> Types
        {
            get { return mTypes; }
            set { mTypes = value; }
        }

        /// <summary>
        /// Gets or sets the type of snapshot to be done: details to return or not.
        /// </summary>
        public SnapshotFlags Flags
        {
            get { return mFlags; }
            internal set { mFlags = value; }
        }

        /// <summary>
        /// Gets or sets the current used size (in bytes) of the Mono heap memory. See the
        /// UnityEngine.Profiler.GetMonoUsedSize() method for more information.
        /// </summary>
        public long? MonoUsedSize
        {
            get { Initialize(); return mMonoUsedSize; }
            internal set { mMonoUsedSize = value; }
        }

        /// <summary>
        /// Gets or sets the current size (in bytes) of the Mono heap memory reserved by the runtime.
        /// See the UnityEngine.Profiler.GetMonoHeapSize() method for more information.
        /// </summary>
        public long? MonoHeapSize
        {
            get { Initialize(); return mMonoHeapSize; }
            internal set { mMonoHeapSize = value; }
        }

        /// <summary>
        /// Gets or sets the total memory (in bytes) reserved by the engine.
        /// See the Profiler.GetTotalReservedMemory() method for more information.
        /// </summary>
        public long? TotalReservedMemory
        {
            get { Initialize(); return mTotalReservedMemory; }
            internal set { mTotalReservedMemory = value; }
        }

        /// <summary>
        /// Gets or sets the total memory (in bytes) allocated by the engine.
        /// See the Profiler.GetTotalAllocatedMemory() method for more information.
        /// </summary>
        public long? TotalAllocatedMemory
        {
            get { Initialize(); return mTotalAllocatedMemory; }
            internal set { mTotalAllocatedMemory = value; }
        }

        /// <summary>
        /// The read-only list of all details for the class details at the time of this snapshot.
        /// </summary>
        public ReadOnlyCollection<ClassDetails> ClassDetails
        {
            // Null if Initialize() failed, since the list is only assigned after every type has
            // been walked.
            get { Initialize(); return mRoClassDetailsList; }
        }

        /// <summary>
        /// The read-write list of all details for the class details at the time of this snapshot.
        /// </summary>
        internal IList<ClassDetails> _ClassDetails
        {
            get { return mRwClassDetailsList; }
            set
            {
                mRwClassDetailsList = value;
                // The wrapper is a view over the same list, not a copy, so later changes through
                // _ClassDetails show through it.
                mRoClassDetailsList = (value != null) ? new ReadOnlyCollection<ClassDetails>(value) : null;
            }
        }

        #region Public Methods

        /// <summary>
        /// Initializes this object. This method has no effect if it has already been initialized.
        /// </summary>
        public void Initialize()
        {
            // A failed run leaves mInitialized false, so the next call tries the whole gather
            // again.
            if (mInitialized)
            {
                return;
            }

            try
            {
                // mTypes must not be null. Otherwise the exception is caught and logged, and the
                // snapshot stays uninitialized.
                List<ClassDetails> rwClassDetailsList = new List<ClassDetails>(mTypes.Count);

                foreach (System.Type systemType in mTypes)
                {
                    // FindObjectsOfTypeAll also returns inactive and non-scene objects, so Count
                    // can exceed the objects in the scene.
                    Object[] objects = Resources.FindObjectsOfTypeAll(systemType);
                    ClassDetails classDetails = new ClassDetails
                    {
                        Type = systemType,
                        Count = objects.Length
                    };

                    // ShowInstancesMemory only takes effect together with ShowInstances. Without
                    // it, Memory stays null and no instances are kept.
                    if (mFlags.HasAllFlags(SnapshotFlags.ShowInstances))
                    {
                        classDetails._Instances = new List<ObjectDetails>(objects.Length);

                        if (mFlags.HasAllFlags(SnapshotFlags.ShowInstancesMemory))
                        {
                            classDetails.Memory = 0;

                            foreach (Object obj in objects)
                            {
                                ObjectDetails objectDetails = new ObjectDetails
                                {
                                    Type = obj.GetType(),
                                    Name = obj.name,
                                    InstanceId = obj.GetInstanceID(),
                                    Memory = Profiler.GetRuntimeMemorySize(obj)
                                };
                                // The sum is an int. Per-object sizes add up, e.g. 3 objects of
                                // 1,000 bytes give Memory 3,000.
                                classDetails.Memory = classDetails.Memory + objectDetails.Memory;

                                classDetails._Instances.Add(objectDetails);
                            }
                        }
                        else
                        {
                            foreach (Object obj in objects)
                            {
                                ObjectDetails objectDetails = new ObjectDetails
                                {
                                    Type = obj.GetType(),
                                    Name = obj.name,
                                    InstanceId = obj.GetInstanceID()
                                };

                                classDetails._Instances.Add(objectDetails);
                            }
                        }
                    }
                    else
                    {
                        classDetails.Memory = null;
                        classDetails._Instances = null;
                    }

                    rwClassDetailsList.Add(classDetails);
                }

                // Assigned only after every type succeeds, so a failure part way leaves the
                // previous list (or null) in place.
                _ClassDetails = rwClassDetailsList;

                if (mFlags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage))
                {
                    // The profiler values are unsigned and may pass 2 GiB, so they are kept as long.
                    mMonoUsedSize = Profiler.GetMonoUsedSize();
                    mMonoHeapSize = Profiler.GetMonoHeapSize();
                    mTotalAllocatedMemory = Profiler.GetTotalAllocatedMemory();
                    mTotalReservedMemory = Profiler.GetTotalReservedMemory();
                }

                // Set last so that any exception above leaves the snapshot retryable.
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
            // If Initialize() failed, mRwClassDetailsList may be null; no class is listed then.
            Initialize();

            StringBuilder builder = new StringBuilder();
            builder
                .AppendFormat("MEMORY SNAPSHOT ({0:G})", mFlags)
                .AppendLine();

            if (mFlags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage))
            {
                builder
                    .AppendFormat("  Mono Used Size: {0:N0} bytes", mMonoUsedSize)
                    .AppendLine();
                builder
                    .AppendFormat("  Mono Heap Size: {0:N0} bytes", mMonoHeapSize)
                    .AppendLine();
                builder
                    .AppendFormat("  Total Allocated Memory: {0:N0} bytes", mTotalAllocatedMemory)
                    .AppendLine();
                builder
                    .AppendFormat("  Total Reserved Memory: {0:N0} bytes", mTotalReservedMemory)
                    .AppendLine();
                builder.AppendLine();
            }

            foreach (ClassDetails classDetails in mRwClassDetailsList ?? new List<ClassDetails>())
            {
                builder.Append(classDetails.ToString());
            }

            return builder.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Shared base for per-class and per-object details. Memory is null when it was not measured.
    /// </summary>
    public class Details
    {
        private System.Type mType;
        private int? mMemory;

        public Details()
        {
        }

        /// <summary>
        /// Gets or sets the type of the object/class.
        /// </summary>
        public Type Type
        {
            get { return mType; }
            internal set { mType = value; }
        }

        /// <summary>
        /// Gets or sets the estimated memory usage of the object(s) (bytes).
        /// </summary>
        public int? Memory
        {
            get { return mMemory; }
            internal set { mMemory = value; }
        }
    }

    public class ClassDetails : Details
    {
        private int mCount;
        private IList<ObjectDetails> mRwInstances;
        private ReadOnlyCollection<ObjectDetails> mRoInstances;

        public ClassDetails()
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            if (mRwInstances == null)
            {
                // Instances were not collected, so the memory figure is left out. Memory is null
                // in this case.
                builder.AppendFormat("  {0}: {1:N0} instance(s)", this.Type, this.mCount).AppendLine();
            }
            else
            {
                // Memory is null when per-instance memory was not asked for: no bytes are shown.
                builder.AppendFormat(this.Memory.HasValue ? "  {0}: {1:N0} instance(s), {2:N0} bytes" : "  {0}: {1:N0} instance(s)", this.Type, this.mCount, this.Memory).AppendLine();
                foreach (ObjectDetails instance in mRwInstances)
                {
                    builder.AppendLine(instance.ToString());
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Gets or sets the number of types (or instances).
        /// </summary>
        public int Count
        {
            get { return mCount; }
            internal set { mCount = value; }
        }

        /// <summary>
        /// The read-only list of all instances of this type at the time of this snapshot.
        /// </summary>
        public ReadOnlyCollection<ObjectDetails> Instances
        {
            get { return mRoInstances; }
        }

        /// <summary>
        /// The read-write list of all instances of this type at the time of this snapshot.
        /// </summary>
        internal IList<ObjectDetails> _Instances
        {
            get { return mRwInstances; }
            set
            {
                mRwInstances = value;
                mRoInstances = (value != null) ? new ReadOnlyCollection<ObjectDetails>(value) : null;
            }
        }
    }

    public class ObjectDetails : Details
    {
        private string mName;
        private int mInstanceId;

        public ObjectDetails()
        {
        }

        public override string ToString()
        {
            if (Memory.HasValue)
            {
                // The instance id is printed as 8 hex digits. Negative ids appear in two's
                // complement, e.g. -2 prints as 0xFFFFFFFE.
                return string.Format("    {0}: {1}, 0x{2:X8}, {3:N0} bytes", this.Type, mName, mInstanceId, Memory);
            }
            else
            {
                return string.Format("    {0}: {1}, 0x{2:X8}", this.Type, mName, mInstanceId);
            }
        }

        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        public string Name
        {
            get { return mName; }
            internal set { mName = value; }
        }

        /// <summary>
        /// Gets or sets the instance id of the object.
        /// </summary>
        public int InstanceId
        {
            get { return mInstanceId; }
            internal set { mInstanceId = value; }
        }
    }
}
