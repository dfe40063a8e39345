// Stand-in for Unity's Profiler (its memory figures, Unity 4 signatures), from the .NET runtime's own
// figures: Mono's used and heap sizes are the managed heap's in use and committed bytes; the
// engine's allocated and reserved memory are the process's working set and private bytes; an
// object's runtime size is an estimate of its managed size: its fields, with the strings, arrays and
// serializable values they hold (another engine object counts as a reference only).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Profiler
    {
        const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static uint GetMonoUsedSize()
        {
            return (uint)GC.GetTotalMemory(false);
        }

        /// <summary>Committed by the last collection, and never less than what is in use (before any collection it is 0).</summary>
        public static uint GetMonoHeapSize()
        {
            return (uint)Math.Max(GC.GetTotalMemory(false), GC.GetGCMemoryInfo().TotalCommittedBytes);
        }

        public static uint GetTotalAllocatedMemory()
        {
            return (uint)Environment.WorkingSet;
        }

        public static uint GetTotalReservedMemory()
        {
            using (Process process = Process.GetCurrentProcess())
                return (uint)process.PrivateMemorySize64;
        }

        public static int GetRuntimeMemorySize(Object o)
        {
            if (o == null)
                return 0;
            return (int)SizeOf(o, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        static long SizeOf(object a_Value, HashSet<object> a_Seen)
        {
            if (!a_Seen.Add(a_Value))
                return 0;
            long size = 2 * IntPtr.Size;
            if (a_Value is string)
                return size + 4 + 2 * ((string)a_Value).Length;
            Array array = a_Value as Array;
            if (array != null)
            {
                size += IntPtr.Size + array.Length * SlotSize(array.GetType().GetElementType());
                foreach (object item in array)
                    size += HeldSize(item, a_Seen);
                return size;
            }
            for (Type t = a_Value.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(FIELDS))
                {
                    size += SlotSize(f.FieldType);
                    if (!f.FieldType.IsValueType)
                        size += HeldSize(f.GetValue(a_Value), a_Seen);
                }
            return size;
        }

        /// <summary>What a reference adds beside its slot: strings, arrays and serializable values, not engine objects.</summary>
        static long HeldSize(object a_Value, HashSet<object> a_Seen)
        {
            if (a_Value == null || a_Value is Object || a_Value.GetType().IsValueType)
                return 0;
            if (a_Value is string || a_Value is Array || Serialization.IsSerializable(a_Value.GetType()))
                return SizeOf(a_Value, a_Seen);
            return 0;
        }

        static int SlotSize(Type a_Type)
        {
            if (!a_Type.IsValueType)
                return IntPtr.Size;
            if (a_Type.IsEnum)
                a_Type = Enum.GetUnderlyingType(a_Type);
            if (a_Type == typeof(bool))
                return 1;
            if (a_Type == typeof(char))
                return 2;
            if (a_Type.IsPrimitive)
                return Marshal.SizeOf(a_Type);
            int size = 0;
            foreach (FieldInfo f in a_Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                size += SlotSize(f.FieldType);
            return size;
        }
    }
}
