/*
 * Writes MemorySnapshot and RDataSnapshot objects as semicolon-separated text: a flags header
 * line, optional totals, then one row per type or RData. Each renderer reads the snapshot through
 * its public properties, and most of those call Initialize first, so a lazy snapshot is filled on
 * its first rendering.
 */
using System;
using System.IO;
using log4net.ObjectRenderer;

namespace BelmeZa
{
    public sealed class MemorySnapshotCsvRenderer : ObjectRendererSkeleton
    {
        private readonly char SEPARATOR = ';';

        public MemorySnapshotCsvRenderer()
        {
        }

        protected override bool ValidateRenderedType(object aObj)
        {
            return (aObj is MemorySnapshot);
        }

        protected override void DoRenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter)
        {
            MemorySnapshot snapshot = (MemorySnapshot)aObj;
            // The G format writes flag names, so a value of 3 prints as "ShowTotalMemoryUsage,
            // ShowInstances" and a value of 7 prints as FullyDetailed.
            aWriter.WriteLine("MEMORY SNAPSHOT ({0:G})", snapshot.Flags);

            if (snapshot.Flags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage))
            {
                // These getters return nullable values, and a null value is written as an empty
                // field after the separator.
                aWriter.WriteLine("Mono Used Size{0}{1}", SEPARATOR, snapshot.MonoUsedSize);
                aWriter.WriteLine("Mono Heap Size{0}{1}", SEPARATOR, snapshot.MonoHeapSize);
                aWriter.WriteLine("Total Allocated Memory{0}{1}", SEPARATOR, snapshot.TotalAllocatedMemory);
                aWriter.WriteLine("Total Reserved Memory{0}{1}", SEPARATOR, snapshot.TotalReservedMemory);

                aWriter.WriteLine();
            }

            // Per-instance memory is only filled when ShowInstances is also set. With
            // ShowInstancesMemory alone, the MEMORY column stays empty and the instance table
            // below has only its header.
            if (snapshot.Flags.HasAllFlags(SnapshotFlags.ShowInstancesMemory))
            {
                aWriter.WriteLine("TYPE{0}COUNT{0}MEMORY", SEPARATOR);
                foreach (ClassDetails ci in snapshot.ClassDetails)
                {
                    aWriter.WriteLine("{1}{0}{2}{0}{3}", SEPARATOR, ci.Type, ci.Count, ci.Memory);
                }

                aWriter.WriteLine();

                aWriter.WriteLine("SUPERCLASS{0}TYPE{0}NAME{0}INSTANCE ID{0}MEMORY", SEPARATOR);
                foreach (ClassDetails classDetails in snapshot.ClassDetails)
                {
                    // Instances is null for a snapshot taken without ShowInstances, so that type
                    // appears only in the count table.
                    if (classDetails.Instances == null)
                    {
                        continue;
                    }

                    foreach (ObjectDetails instance in classDetails.Instances)
                    {
                        // SUPERCLASS is the queried type and TYPE is the object's runtime type,
                        // which can be a subclass. X8 writes the instance ID as eight hex digits,
                        // so an ID of -2 appears as 0xFFFFFFFE.
                        aWriter.WriteLine("{1}{0}{2}{0}{3}{0}0x{4:X8}{0}{5}", SEPARATOR, classDetails.Type,
                            instance.Type, instance.Name, instance.InstanceId, instance.Memory);
                    }
                }
            }
            else
            {
                // This branch uses the same two tables as the one above, just without the memory
                // column.
                aWriter.WriteLine("TYPE{0}COUNT", SEPARATOR);
                foreach (ClassDetails ci in snapshot.ClassDetails)
                {
                    aWriter.WriteLine("{1}{0}{2}", SEPARATOR, ci.Type, ci.Count);
                }

                aWriter.WriteLine();

                aWriter.WriteLine("SUPERCLASS{0}TYPE{0}NAME{0}INSTANCE ID", SEPARATOR);
                foreach (ClassDetails classDetails in snapshot.ClassDetails)
                {
                    if (classDetails.Instances == null)
                    {
                        continue;
                    }

                    foreach (ObjectDetails instance in classDetails.Instances)
                    {
                        aWriter.WriteLine("{1}{0}{2}{0}{3}{0}0x{4:X8}", SEPARATOR, classDetails.Type,
                            instance.Type, instance.Name, instance.InstanceId);
                    }
                }
            }
        }
    }

    public sealed class RDataSnapshotCsvRenderer : ObjectRendererSkeleton
    {
        private readonly char SEPARATOR = ';';

        public RDataSnapshotCsvRenderer()
        {
        }

        protected override bool ValidateRenderedType(object aObj)
        {
            return (aObj is RDataSnapshot);
        }

        protected override void DoRenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter)
        {
            RDataSnapshot snapshot = (RDataSnapshot)aObj;
            aWriter.WriteLine("RDATA SNAPSHOT ({0:G})", snapshot.Flags);
            // N0 inserts group separators, for example 1,234 in cultures that use a comma. The
            // value still stays one field, since the separator is a semicolon.
            aWriter.WriteLine("Total References on RDatas{0}{1:N0}", SEPARATOR, snapshot.RefCountTotal);

            if (snapshot.Flags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage))
            {
                // This test repeats the outer one, so inside this block it is always true.
                if (snapshot.Flags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage))
                {
                    // The ?? 0 writes 0 rather than an empty field when the total is null.
                    aWriter.WriteLine("Total RData Memory{0}{1:N0}", SEPARATOR, snapshot.TotalRDataMemory ?? 0);
                }

                aWriter.WriteLine();
            }

            // Without ShowInstances, Initialize adds no RData rows, so no table is written at all.
            if (snapshot.Flags.HasAllFlags(SnapshotFlags.ShowInstances))
            {
                if (snapshot.Flags.HasAllFlags(SnapshotFlags.ShowInstancesMemory))
                {
                    aWriter.WriteLine("TYPE{0}NAME{0}PATH{0}COUNT{0}MEMORY{0}LOADED", SEPARATOR);
                    foreach (RDataDetails di in snapshot.RDataDetails)
                    {
                        // Loaded is written as True or False.
                        aWriter.WriteLine("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}", SEPARATOR,
                            di.Type, di.Name, di.Path, di.Count, di.Memory ?? 0, di.Loaded);
                    }
                }
                else
                {
                    aWriter.WriteLine("TYPE{0}NAME{0}PATH{0}COUNT{0}LOADED", SEPARATOR);
                    foreach (RDataDetails di in snapshot.RDataDetails)
                    {
                        aWriter.WriteLine("{1}{0}{2}{0}{3}{0}{4}{0}{5}", SEPARATOR, di.Type, di.Name, di.Path, di.Count, di.Loaded);
                    }
                }
            }
        }
    }
}
