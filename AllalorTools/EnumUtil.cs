// EnumUtil: reads the attribute put on an enum member (ScreenLayer, ERData).
using System;
using System.Reflection;

namespace AllalorTools
{
    public static class EnumUtil
    {
        /// <summary>
        /// The T attribute on the field of the enum member a_Value, or null when the member has none.
        /// </summary>
        public static T GetAttribute<T>(this Enum a_Value) where T : Attribute
        {
            FieldInfo field = a_Value.GetType().GetField(a_Value.ToString(), BindingFlags.Public | BindingFlags.Static);
            return (T)field.GetCustomAttribute(typeof(T), false);
        }
    }
}
