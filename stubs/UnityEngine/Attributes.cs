// Stand-in for Unity's script attributes the game uses: SerializeField (a private field the
// serializer keeps), HideInInspector (kept but not shown; the game puts it on a property too) and
// ExecuteInEditMode (no editor here: it only marks the class).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : System.Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : System.Attribute
    {
    }
}
