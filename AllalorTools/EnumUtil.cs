// EnumUtil: reads the attribute put on an enum member (ScreenLayer, ERData).
using System;
using System.Reflection;

namespace AllalorTools
{
    public static class EnumUtil
    {
        /// <summary>
        /// The T attribute on the field of the enum member a_Value, or null when the member has
        /// none or a_Value names no single member (an undefined value or a combination of flags).
        /// </summary>
        public static T GetAttribute<T>(this Enum a_Value) where T : Attribute
        {
            if (a_Value == null)
            {
                throw new ArgumentNullException("a_Value");
            }

            Type enumType = a_Value.GetType();
            string memberName = Enum.GetName(enumType, a_Value);
            if (memberName == null)
            {
                return null;
            }

            FieldInfo field = enumType.GetField(memberName, BindingFlags.Public | BindingFlags.Static);
            object[] attributes = field.GetCustomAttributes(typeof(T), false);

            return attributes.Length > 0 ? (T)attributes[0] : null;
        }
    }
}
