// Stand-in for Unity's AnimationEvent: at its time in the clip, the clip's Animation calls the named
// method with the int on its GameObject's scripts.
using System;

namespace UnityEngine
{
    [Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }
}
