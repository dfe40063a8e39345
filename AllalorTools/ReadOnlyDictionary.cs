// ReadOnlyDictionary: a live read-only view of a Dictionary (RDataDictionary hands it out).
using System;
using System.Collections;
using System.Collections.Generic;

namespace AllalorTools
{
    /// <summary>
    /// Nothing is copied: the view shows the wrapped dictionary as it is at each call.
    /// </summary>
    public class ReadOnlyDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        private readonly Dictionary<K, V> m_Dictionary;

        public ReadOnlyDictionary(Dictionary<K, V> a_Dictionary)
        {
            if (a_Dictionary == null)
            {
                throw new ArgumentNullException("a_Dictionary");
            }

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

        IEnumerator<KeyValuePair<K, V>> IEnumerable<KeyValuePair<K, V>>.GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }
    }
}
