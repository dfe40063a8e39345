// Stand-in for Unity's Animator: it keeps the parameters it is given (bools, triggers, floats, ints),
// by the hash of their name, so a bool can be read back; it plays nothing. A trigger reads as a bool
// that stays set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

        /// <summary>A stable hash of the name (FNV-1a), the same on every run.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
                hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Parameters[id] = value; }
        public bool GetBool(string name) { object value; return m_Parameters.TryGetValue(StringToHash(name), out value) && value is true; }

        public void SetTrigger(string name) { m_Parameters[StringToHash(name)] = true; }

        public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Parameters[id] = value; }

        public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Parameters[id] = value; }
    }
}
