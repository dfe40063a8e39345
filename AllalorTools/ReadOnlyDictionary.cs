// ReadOnlyDictionary: a live read-only view of a Dictionary (RDataDictionary hands it out).
using System.Collections.Generic;

namespace AllalorTools
{
    /// <summary>
    /// Nothing is copied: the view shows the wrapped dictionary as it is at each call.
    /// </summary>
    public class ReadOnlyDictionary<K, V>
    {
        private readonly Dictionary<K, V> m_Dictionary;

        public ReadOnlyDictionary(Dictionary<K, V> a_Dictionary)
        {
            m_Dictionary = a_Dictionary;
        }

        public int Count
        {
            get
            {
                return m_Dictionary.Count;
            }
        }

        public Dictionary<K, V>.Enumerator GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }
    }
}
