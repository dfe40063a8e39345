// Stand-in for Unity's serialization: which fields Unity keeps (public ones and [SerializeField] ones
// of serializable types), and the copy Instantiate makes of them, with references that lead inside
// the copied tree pointed at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        internal static List<FieldInfo> GetSerializedFields(Type a_Type)
        {
            List<FieldInfo> fields;
            if (s_Fields.TryGetValue(a_Type, out fields))
                return fields;
            fields = new List<FieldInfo>();
            for (Type t = a_Type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (IsSerializable(f.FieldType))
                        fields.Add(f);
                }
            s_Fields[a_Type] = fields;
            return fields;
        }

        internal static FieldInfo FindField(Type a_Type, string a_Name)
        {
            return GetSerializedFields(a_Type).Find(f => f.Name == a_Name);
        }

        internal static bool IsSerializable(Type a_Type)
        {
            if (a_Type.IsPrimitive || a_Type.IsEnum || a_Type == typeof(string) || typeof(Object).IsAssignableFrom(a_Type))
                return true;
            if (a_Type.IsArray)
                return a_Type.GetArrayRank() == 1 && IsSerializable(a_Type.GetElementType()) && !a_Type.GetElementType().IsArray;
            if (a_Type.IsGenericType && a_Type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(a_Type.GetGenericArguments()[0]);
            if (a_Type.IsGenericType || a_Type.IsAbstract || a_Type.IsInterface || typeof(Delegate).IsAssignableFrom(a_Type))
                return false;
            if (a_Type.Namespace != null && a_Type.Namespace.StartsWith("System"))
                return false;
            return a_Type.IsSerializable || (a_Type.IsValueType && a_Type.Namespace == "UnityEngine");
        }

        internal static void CopyFields(object a_Source, object a_Target, Dictionary<object, object> a_Map)
        {
            foreach (FieldInfo f in GetSerializedFields(a_Source.GetType()))
                f.SetValue(a_Target, CloneValue(f.GetValue(a_Source), a_Map));
        }

        static object CloneValue(object a_Value, Dictionary<object, object> a_Map)
        {
            // A null value stays null in the copy here, while Unity's serializer gives a null
            // array, List or plain serializable class field a new, empty value in the instantiated
            // copy.
            if (a_Value == null)
                return null;
            Type type = a_Value.GetType();
            if (a_Value is Object)
            {
                object mapped;
                return a_Map.TryGetValue(a_Value, out mapped) ? mapped : a_Value;
            }
            if (type.IsPrimitive || type.IsEnum || a_Value is string)
                return a_Value;
            if (type.IsArray)
            {
                Array source = (Array)a_Value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(CloneValue(source.GetValue(i), a_Map), i);
                return copy;
            }
            if (a_Value is IList)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)a_Value)
                    copy.Add(CloneValue(item, a_Map));
                return copy;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine")
                return a_Value;
            // The clone takes the value's runtime type, while Unity's serializer stores a plain
            // class field (one without [SerializeReference]) by its declared type, so a derived
            // value comes back as the base type.
            object clone = NewInstance(type);
            CopyFields(a_Value, clone, a_Map);
            return clone;
        }

        /// <summary>A new instance with its field initializers run, or a blank one when it has no parameterless constructor.</summary>
        internal static object NewInstance(Type a_Type)
        {
            if (a_Type.IsValueType || a_Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(a_Type, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(a_Type);
        }
    }
}
