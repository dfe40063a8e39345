using System;

namespace BelmeZa
{
    /// <summary>
    /// Marks a manager class ([AllalorManager], [AllalorManager(true)]). Nothing reads it: the
    /// scene holds the managers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AllalorManagerAttribute : Attribute
    {
        public AllalorManagerAttribute()
        {
        }

        public AllalorManagerAttribute(bool a_Value)
        {
        }
    }
}
