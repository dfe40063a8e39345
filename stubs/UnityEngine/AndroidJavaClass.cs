// Stand-in for Unity's AndroidJavaClass: a Java class of the Android player, for its static
// members. The one class known here is the Unity player's, with its currentActivity (see
// AndroidJavaObject).

namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            m_ClassName = className;
        }
    }
}
