// Stand-in for Unity's UnityEngine.Object: names, instance ids, fake null for destroyed objects,
// Instantiate (a serialized copy of a GameObject tree), deferred Destroy, DestroyImmediate,
// DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Destroyed objects read as null through ==, != and bool, while ReferenceEquals still sees
    /// them. Instance ids count up from 1 in creation order. Instantiate and Destroy go through
    /// Engine, and Destroy is deferred. FindObjectOfType returns the first match among the active
    /// scene objects, in the order Engine lists them.
    /// </summary>
    public class Object
    {
        static int s_NextInstanceID = 0;

        internal bool m_Destroyed;
        string m_Name;
        readonly int m_InstanceID;

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
        }

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        static bool IsNull(Object a_Object)
        {
            return ReferenceEquals(a_Object, null) || a_Object.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object a_Object)
        {
            return !IsNull(a_Object);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return (name ?? "") + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Instantiate(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            Engine.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go != null)
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    Resources.AddMatching(go, type, result);
            return result.ToArray();
        }
    }
}
