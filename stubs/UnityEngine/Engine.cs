// Stand-in for the Unity engine's player loop: the scene's objects, messages found by name (private
// ones of base classes included), activation, deferred destruction, Instantiate, Invoke, level loads
// and the frame (Start, Update, Invoke, coroutines, LateUpdate, level load, destroys).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// GameObjects register in s_Scene and leave it once destroyed, while messages are found by
    /// reflection and cached per type, name and argument count, misses included as null, with any
    /// exception they throw logged. Destroys are queued until the end of the frame, and a level
    /// request waits for a later frame before it loads and marks its AsyncOperation done. Reset
    /// clears these lists and the other stub classes' state between runs.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        internal static readonly Dictionary<string, Action> s_LevelBuilders = new Dictionary<string, Action>();
        static string s_PendingLevel;
        static AsyncOperation s_PendingLevelOperation;
        static int s_PendingLevelFrame;

        class InvokeEntry
        {
            public MonoBehaviour m_Target;
            public string m_Method;
            public float m_Time;
        }

        internal static void Register(GameObject a_Go)
        {
            s_Scene.Add(a_Go);
        }

        internal static GameObject[] SceneObjects()
        {
            s_Scene.RemoveAll(go => go.m_Destroyed);
            return s_Scene.ToArray();
        }

        #region Messages
        internal static MethodInfo FindMethod(Type a_Type, string a_Name, int a_ParameterCount)
        {
            string key = a_Type.FullName + "." + a_Name + "/" + a_ParameterCount;
            MethodInfo method;
            if (s_Methods.TryGetValue(key, out method))
                return method;
            for (Type t = a_Type; t != null && method == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == a_Name && m.GetParameters().Length == a_ParameterCount)
                    {
                        method = m;
                        break;
                    }
            s_Methods[key] = method;
            return method;
        }

        /// <summary>Calls the named method on the object if it has one (one without the parameter takes a message with one); an exception is logged, as Unity does.</summary>
        internal static void SendMessage(Object a_Target, string a_Name, params object[] a_Args)
        {
            MethodInfo method = FindMethod(a_Target.GetType(), a_Name, a_Args.Length);
            if (method == null && a_Args.Length == 1 && (method = FindMethod(a_Target.GetType(), a_Name, 0)) != null)
                a_Args = new object[0];
            if (method == null)
                return;
            try
            {
                method.Invoke(a_Target, a_Args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
        #endregion

        #region Components and activation
        internal static Component CreateComponent(Type a_Type, GameObject a_Go)
        {
            Component c = (Component)Activator.CreateInstance(a_Type, true);
            c.m_GameObject = a_Go;
            a_Go.m_Components.Add(c);
            return c;
        }

        /// <summary>Awake (once) then OnEnable, for a component whose GameObject is active.</summary>
        internal static void Wake(Component a_Component)
        {
            if (!a_Component.m_Awoken)
            {
                a_Component.m_Awoken = true;
                if (a_Component is MonoBehaviour)
                    SendMessage(a_Component, "Awake");
            }
            Behaviour behaviour = a_Component as Behaviour;
            if (behaviour != null && behaviour.enabled && !a_Component.m_Destroyed && a_Component.m_GameObject.activeInHierarchy)
                SendMessage(a_Component, "OnEnable");
        }

        internal static void Activate(GameObject a_Go)
        {
            if (!a_Go.activeInHierarchy)
                return;
            foreach (Component c in a_Go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !a_Go.activeInHierarchy)
                    return;
                Wake(c);
            }
            foreach (Transform child in a_Go.transform)
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject);
        }

        /// <summary>OnDisable and coroutines stopped, for a tree that was active.</summary>
        internal static void Deactivate(GameObject a_Go)
        {
            foreach (Component c in a_Go.m_Components.ToArray())
                Disable(c);
            foreach (Transform child in a_Go.transform)
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        static void Disable(Component a_Component)
        {
            MonoBehaviour mono = a_Component as MonoBehaviour;
            if (mono != null)
                StopCoroutines(mono, null);
            Behaviour behaviour = a_Component as Behaviour;
            if (behaviour != null && behaviour.enabled && a_Component.m_Awoken)
                SendMessage(a_Component, "OnDisable");
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object a_Object)
        {
            s_PendingDestroy.Add(a_Object);
        }

        internal static void DestroyNow(Object a_Object)
        {
            if (a_Object.m_Destroyed)
                return;
            GameObject go = a_Object as GameObject;
            Component component = a_Object as Component;
            if (go != null)
            {
                if (go.m_BeingDestroyed)
                    return;
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                List<bool> wasActive = tree.ConvertAll(g => g.activeInHierarchy);
                foreach (GameObject g in tree)
                    g.m_BeingDestroyed = true;
                for (int i = 0; i < tree.Count; i++)
                    foreach (Component c in tree[i].m_Components.ToArray())
                    {
                        if (wasActive[i])
                            Disable(c);
                        else if (c is MonoBehaviour)
                            StopCoroutines((MonoBehaviour)c, null);
                    }
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c.m_Awoken && c is MonoBehaviour)
                            SendMessage(c, "OnDestroy");
                        c.m_Destroyed = true;
                    }
                foreach (GameObject g in tree)
                    g.m_Destroyed = true;
                if (go.transform.parent != null)
                    go.transform.parent.m_Children.Remove(go.transform);
                s_Scene.RemoveAll(g => g.m_Destroyed);
            }
            else if (component != null)
            {
                if (component.m_GameObject.activeInHierarchy)
                    Disable(component);
                if (component.m_Awoken && component is MonoBehaviour)
                    SendMessage(component, "OnDestroy");
                component.m_Destroyed = true;
                component.m_GameObject.m_Components.Remove(component);
            }
            else
                a_Object.m_Destroyed = true;
        }

        static void CollectTree(GameObject a_Go, List<GameObject> a_Tree)
        {
            a_Tree.Add(a_Go);
            foreach (Transform child in a_Go.transform)
                CollectTree(child.gameObject, a_Tree);
        }
        #endregion

        #region Coroutines and Invoke
        internal static void StopCoroutines(MonoBehaviour a_Host, string a_MethodName)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.m_Host == a_Host && (a_MethodName == null || c.m_MethodName == a_MethodName))
                    c.Stop();
        }

        internal static void ScheduleInvoke(MonoBehaviour a_Target, string a_Method, float a_Delay)
        {
            s_Invokes.Add(new InvokeEntry { m_Target = a_Target, m_Method = a_Method, m_Time = Time.time + a_Delay });
        }
        #endregion

        #region Instantiate
        internal static Object Instantiate(Object a_Original, Vector3? a_Position, Quaternion? a_Rotation)
        {
            if (a_Original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject can be cloned here: a component original fails this cast, whereas
            // Unity clones that component's GameObject and returns the copied component.
            GameObject sourceGo = (GameObject)a_Original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(sourceGo, null, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform))
                    Serialization.CopyFields(pair.Key, pair.Value, map);
            clone.name = sourceGo.name + "(Clone)";
            if (a_Position.HasValue)
                clone.transform.position = a_Position.Value;
            if (a_Rotation.HasValue)
                clone.transform.rotation = a_Rotation.Value;
            Activate(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject a_Source, Transform a_Parent, Dictionary<object, object> a_Map)
        {
            GameObject clone = new GameObject(a_Source.name, false);
            a_Map[a_Source] = clone;
            a_Map[a_Source.transform] = clone.transform;
            clone.layer = a_Source.layer;
            clone.tag = a_Source.tag;
            if (!a_Source.activeSelf)
                clone.SetActive(false);
            Transform t = clone.transform;
            t.localPosition = a_Source.transform.localPosition;
            t.localRotation = a_Source.transform.localRotation;
            t.localScale = a_Source.transform.localScale;
            if (a_Parent != null)
                t.SetParent(a_Parent, false);
            foreach (Component c in a_Source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = CreateComponent(c.GetType(), clone);
                if (c is Behaviour && !((Behaviour)c).enabled)
                    ((Behaviour)copy).enabled = false;
                a_Map[c] = copy;
            }
            foreach (Transform child in a_Source.transform)
                CloneTree(child.gameObject, t, a_Map);
            return clone;
        }
        #endregion

        #region Levels
        internal static AsyncOperation RequestLevel(string a_Name)
        {
            s_PendingLevel = a_Name;
            s_PendingLevelOperation = new AsyncOperation();
            s_PendingLevelFrame = Time.frameCount;
            return s_PendingLevelOperation;
        }

        static void LoadPendingLevel()
        {
            if (s_PendingLevelOperation == null || Time.frameCount <= s_PendingLevelFrame)
                return;
            string level = s_PendingLevel;
            AsyncOperation operation = s_PendingLevelOperation;
            s_PendingLevel = null;
            s_PendingLevelOperation = null;
            foreach (GameObject go in SceneObjects())
                if (go.transform.parent == null && !go.m_DontDestroyOnLoad && !go.m_Destroyed)
                    DestroyNow(go);
            BuildLevel(level);
            operation.m_IsDone = true;
        }

        /// <summary>The level is the loaded one; the builder registered for it, if any, builds its scene.</summary>
        internal static void BuildLevel(string a_Name)
        {
            Application.loadedLevelName = a_Name;
            Action builder;
            if (s_LevelBuilders.TryGetValue(a_Name, out builder))
                builder();
        }
        #endregion

        #region Types
        /// <summary>A type by full or simple name, in any loaded assembly (the game's, the engine's, the plug-ins').</summary>
        internal static Type FindType(string a_Name)
        {
            Type found;
            if (s_Types.TryGetValue(a_Name, out found) && found != null)
                return found;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = assembly.GetType(a_Name);
                if (found != null)
                    break;
            }
            if (found == null)
                LoadReferencedAssemblies();
            if (found == null)
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.IsDynamic)
                        continue;
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                    found = Array.Find(types, t => t.Name == a_Name && !t.IsNested);
                    if (found != null)
                        break;
                }
            if (found != null)
                s_Types[a_Name] = found;
            return found;
        }

        /// <summary>Loads what the loaded assemblies reference: the plug-ins' types load lazily.</summary>
        static void LoadReferencedAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                    try { Assembly.Load(reference); } catch (Exception) { }
        }
        #endregion

        #region Frame
        /// <summary>
        /// The frame has no FixedUpdate, physics, OnGUI or rendering step, unlike Unity's.
        /// </summary>
        internal static void RunFrame(float a_Step)
        {
            Time.Advance(a_Step);
            StartPending();
            foreach (MonoBehaviour mono in LiveBehaviours())
                if (mono.m_Started && mono.isActiveAndEnabled && !mono.m_Destroyed)
                    SendMessage(mono, "Update");
            foreach (InvokeEntry entry in s_Invokes.ToArray())
                if (entry.m_Time <= Time.time && s_Invokes.Remove(entry) && !entry.m_Target.m_Destroyed)
                    SendMessage(entry.m_Target, entry.m_Method);
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && c.IsReady)
                    c.Step();
            Animation.Sample(Time.deltaTime);
            foreach (MonoBehaviour mono in LiveBehaviours())
                if (mono.m_Started && mono.isActiveAndEnabled && !mono.m_Destroyed)
                    SendMessage(mono, "LateUpdate");
            LoadPendingLevel();
            Object[] pending = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (Object o in pending)
                DestroyNow(o);
            Input.EndFrame();
        }

        static void StartPending()
        {
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour mono in LiveBehaviours())
                    if (!mono.m_Started && mono.m_Awoken && mono.isActiveAndEnabled && !mono.m_Destroyed)
                    {
                        mono.m_Started = true;
                        started = true;
                        SendMessage(mono, "Start");
                    }
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour)
                            result.Add((MonoBehaviour)c);
            return result;
        }

        /// <summary>Marks an object (and a GameObject's components) destroyed, with no message: a reset.</summary>
        internal static void Forget(Object a_Object)
        {
            GameObject go = a_Object as GameObject;
            if (go != null)
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
            a_Object.m_Destroyed = true;
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Scene)
                Forget(go);
            s_Scene.Clear();
            foreach (Coroutine c in s_Coroutines.ToArray())
                c.m_Done = true;
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_Invokes.Clear();
            s_LevelBuilders.Clear();
            s_PendingLevel = null;
            s_PendingLevelOperation = null;
            Resources.UnloadAll();
            Application.loadedLevelName = "";
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            SystemInfo.Reset();
        }
        #endregion
    }
}
