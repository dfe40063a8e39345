// Reflection: type tests used by the managers (AudioManager).
using System;

namespace AllalorTools
{
    public static class Reflection
    {
        /// <summary>
        /// True when a_Type derives, directly or not, from the class a_BaseType; false for
        /// a_BaseType itself.
        /// </summary>
        public static bool TypeIsSubclassOf(Type a_Type, Type a_BaseType)
        {
            return a_Type.IsSubclassOf(a_BaseType);
        }
    }
}
