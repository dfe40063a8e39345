// Stand-in for Unity's AndroidJavaClass: a Java class of the Android player, for its static
// members. The one class known here is the Unity player's, with its currentActivity (see
// AndroidJavaObject).
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            if (className != "com.unity3d.player.UnityPlayer")
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            m_ClassName = className;
        }
    }
}
