using System;

namespace BelmeZa
{
    /// <summary>
    /// Settings for the memory snapshot process.
    /// </summary>
    [Flags]
    public enum SnapshotFlags
    {
        /// <summary>
        /// No extra properties: only entity count is returned.
        /// </summary>
        None = 0,

        /// <summary>
        /// Memory usage of the C++ part of the engine (including the Editor resources).
        /// </summary>
        ShowTotalMemoryUsage = 1,

        /// <summary>
        /// Details on DataInstances.
        /// </summary>
        ShowInstances = 2,

        /// <summary>
        /// Memory usage for each type (or RData).
        /// </summary>
        ShowInstancesMemory = 4,

        /// <summary>
        /// Fully detailed output: instances list and all memory usage informations.
        /// </summary>
        FullyDetailed = ShowTotalMemoryUsage | ShowInstances | ShowInstancesMemory,
    }

    /// <summary>
    /// Strategy of init for snapshot object.
    /// </summary>
    public enum InitType
    {
        /// <summary>
        /// Memory usage is calculated as soon as the snapshot is taken.
        /// </summary>
        Eager,

        /// <summary>
        /// Memory usage is calculated only when the snapshot is actually needed.
        /// </summary>
        Lazy,
    }
}
