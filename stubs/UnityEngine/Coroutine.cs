// Stand-in for Unity's coroutines: Coroutine, WaitForSeconds and AsyncOperation.
// The first step runs inside StartCoroutine; null or an unknown object waits a frame; WaitForSeconds
// waits scaled time; a Coroutine waits until that routine ends (many may wait on one, an ended one
// resumes at once); AsyncOperation (and WWW) wait until done. An exception is logged and ends the
// routine; a stopped routine releases its waiters.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>What a coroutine can wait on until it is done (AsyncOperation, WWW).</summary>
    internal interface IAsyncWait
    {
        bool IsDoneForYield { get; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation : IAsyncWait
    {
        internal bool m_IsDone;

        bool IAsyncWait.IsDoneForYield { get { return m_IsDone; } }
    }

    public sealed class Coroutine
    {
        enum Wait { None, Frame, Seconds, Routine, Async }

        readonly IEnumerator m_Routine;
        internal readonly MonoBehaviour m_Host;
        internal readonly string m_MethodName;
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        Wait m_Wait;
        int m_WaitFrame;
        float m_WaitUntil;
        object m_WaitOn;

        internal Coroutine(IEnumerator a_Routine, MonoBehaviour a_Host, string a_MethodName)
        {
            m_Routine = a_Routine;
            m_Host = a_Host;
            m_MethodName = a_MethodName;
        }

        internal void Start()
        {
            Engine.s_Coroutines.Add(this);
            Step();
        }

        internal bool IsReady
        {
            get
            {
                switch (m_Wait)
                {
                    case Wait.Frame: return Time.frameCount > m_WaitFrame;
                    case Wait.Seconds: return Time.time >= m_WaitUntil;
                    case Wait.Async: return ((IAsyncWait)m_WaitOn).IsDoneForYield;
                    default: return false;
                }
            }
        }

        internal void Step()
        {
            while (!m_Done)
            {
                m_Wait = Wait.None;
                m_WaitOn = null;
                bool more;
                try
                {
                    more = m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                    return;
                if (!more)
                {
                    Stop();
                    return;
                }
                object current = m_Routine.Current;
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (other.m_Done)
                        continue;
                    m_Wait = Wait.Routine;
                    m_WaitOn = other;
                    other.m_Waiters.Add(this);
                    return;
                }
                if (current is WaitForSeconds)
                {
                    m_Wait = Wait.Seconds;
                    m_WaitUntil = Time.time + ((WaitForSeconds)current).m_Seconds;
                    return;
                }
                if (current is IAsyncWait)
                {
                    m_Wait = Wait.Async;
                    m_WaitOn = current;
                    return;
                }
                m_Wait = Wait.Frame;
                m_WaitFrame = Time.frameCount;
                return;
            }
        }

        /// <summary>Ends the routine (finished, failed or stopped) and resumes the routines waiting on it.</summary>
        internal void Stop()
        {
            if (m_Done)
                return;
            m_Done = true;
            Engine.s_Coroutines.Remove(this);
            Coroutine[] waiters = m_Waiters.ToArray();
            m_Waiters.Clear();
            foreach (Coroutine waiter in waiters)
                if (!waiter.m_Done && waiter.m_WaitOn == this)
                    waiter.Step();
        }
    }
}
