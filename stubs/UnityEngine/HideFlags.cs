// Stand-in for Unity's HideFlags: editor visibility/saving flags on an Object. Unity 4 values;
// DontSaveInEditor (a later name) gets its own bit here. Nothing acts on them in the stand-in.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        NotEditable = 8,
        DontSaveInEditor = 16,
    }
}
