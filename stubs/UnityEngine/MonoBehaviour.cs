// Stand-in for Unity's MonoBehaviour: the base of the game's scripts. Messages are found by name
// (see Engine); coroutines and Invoke run on the engine's frames.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines and Invoke are handed to Engine, which runs them on its frames. A coroutine named
    /// by string is looked up by name with no parameter, or with one when a value is given, and it
    /// gets the value only when the value is not null.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine_Internal(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, value == null ? new object[0] : new object[] { value });
            return StartCoroutine_Internal(routine, methodName);
        }

        Coroutine StartCoroutine_Internal(IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(routine, this, methodName);
            coroutine.Start();
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.ScheduleInvoke(this, methodName, time);
        }
    }
}
