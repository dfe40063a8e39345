// Stand-in for Unity's AndroidJavaObject: a Java object of the Android player, reached through JNI.
// There is no Java VM here: the stand-in is the few Android objects the game calls (the Unity
// activity, its application context and package manager, the package's application info, label
// and package info, a StatFs over a folder) and answers from the application the host sets
// (Host.AndroidPackageName, AndroidApplicationLabel, AndroidVersionName) and from the real file
// system. Any other method or field throws, as a missing Java member does.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal string m_ClassName;
        internal object m_Value;

        internal AndroidJavaObject()
        {
        }

        /// <summary>The one object the game makes: a StatFs over a folder.</summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Value = args[0];
        }

        static AndroidJavaObject New(string a_ClassName, object a_Value)
        {
            return new AndroidJavaObject { m_ClassName = a_ClassName, m_Value = a_Value };
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Answer(methodName, args);
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            return (FieldType)Answer(fieldName, new object[0]);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)Answer(fieldName, new object[0]);
        }

        /// <summary>The member of this object's class: a method called with a_Args, or a field.</summary>
        object Answer(string a_Member, object[] a_Args)
        {
            switch (m_ClassName + "." + a_Member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return New("android.app.Activity", null);
                case "android.app.Activity.getApplicationContext":
                    return New("android.app.Application", null);
                case "android.app.Activity.getPackageManager":
                    return New("android.content.pm.PackageManager", null);
                case "android.app.Application.getPackageName":
                    return Host.AndroidPackageName;
                case "android.content.pm.PackageManager.getApplicationInfo":
                case "android.content.pm.PackageManager.getPackageInfo":
                    if ((string)a_Args[0] != Host.AndroidPackageName)
                        throw new Exception("android.content.pm.PackageManager$NameNotFoundException: " + a_Args[0]);
                    return New(a_Member == "getPackageInfo" ? "android.content.pm.PackageInfo" : "android.content.pm.ApplicationInfo", null);
                case "android.content.pm.PackageManager.getApplicationLabel":
                    return New("java.lang.String", Host.AndroidApplicationLabel);
                case "java.lang.String.toString":
                    return m_Value;
                case "android.content.pm.PackageInfo.versionName":
                    return Host.AndroidVersionName;
                case "android.os.StatFs.getAvailableBytes":
                    return new DriveInfo(Path.GetFullPath((string)m_Value)).AvailableFreeSpace;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + m_ClassName + "." + a_Member);
        }

        public void Dispose()
        {
        }
    }
}
