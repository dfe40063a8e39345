// Stand-in for Unity's GameObject: a named object with a Transform and components, a layer, a tag and
// an active state; components get their messages (Awake, OnEnable, OnDisable) as it changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its Transform first among its components and registers with the engine unless it is an
    /// asset; SetActive and AddComponent hand activation to the engine, which sends Awake, OnEnable
    /// and OnDisable, and the lookups skip destroyed components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_IsAsset;
        internal bool m_BeingDestroyed;
        internal bool m_DontDestroyOnLoad;
        bool m_ActiveSelf = true;
        readonly Transform m_Transform;

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string a_Name, bool a_IsAsset)
        {
            this.name = a_Name;
            m_IsAsset = a_IsAsset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!a_IsAsset)
                Engine.Register(this);
        }

        public Transform transform { get { return m_Transform; } }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_BeingDestroyed || m_Destroyed || !m_ActiveSelf)
                    return false;
                Transform parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string a_Tag)
        {
            return tag == a_Tag;
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
                return;
            if (value)
            {
                m_ActiveSelf = true;
                if (activeInHierarchy)
                    Engine.Activate(this);
            }
            else
            {
                bool wasActive = activeInHierarchy;
                m_ActiveSelf = false;
                if (wasActive)
                    Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = Engine.CreateComponent(componentType, this);
            if (activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c.GetType().Name == type)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T)
                    result.Add((T)(object)c);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        static void CollectInChildren<T>(GameObject a_Go, bool a_IncludeInactive, List<T> a_Result)
        {
            if (!a_IncludeInactive && !a_Go.m_IsAsset && !a_Go.activeInHierarchy)
                return;
            a_Result.AddRange(a_Go.GetComponents<T>());
            foreach (Transform child in a_Go.transform)
                CollectInChildren(child.gameObject, a_IncludeInactive, a_Result);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !c.Equals(null))
                    return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            // A message that no component handles is ignored silently, while Unity's default
            // SendMessage logs an error for a missing receiver.
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour)
                    Engine.SendMessage(c, methodName, value == null ? new object[0] : new object[] { value });
        }

        /// <summary>Finds an active scene object by name.</summary>
        public static GameObject Find(string name)
        {
            // Matches the name alone, so a path such as "Parent/Child" finds only an object with
            // that literal name, whereas Unity's Find also walks such hierarchy paths.
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy && go.name == name)
                    return go;
            return null;
        }
    }
}
