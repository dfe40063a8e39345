using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Coroutine helpers for every MonoBehaviour. The routine starts inside the call and runs up to
	/// its first yield; the returned Coroutine may be awaited by several routines at once.
	/// </summary>
	public static class MonoBehaviourExt
	{
		public static Coroutine StartCoroutineAdvanced(this MonoBehaviour a_Host, IEnumerator a_Routine)
		{
			return a_Host.StartCoroutine(a_Routine);
		}

		/// <summary>
		/// Runs the routine to its end and keeps the last value it yielded that is a T.
		/// </summary>
		public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour a_Host, IEnumerator a_Routine)
		{
			Coroutine<T> result = new Coroutine<T>();
			result.coroutine = a_Host.StartCoroutine(result.Run(a_Routine));
			return result;
		}
	}

	/// <summary>
	/// A running routine and the value it hands back. Value is read once coroutine has ended.
	/// </summary>
	public class Coroutine<T>
	{
		public Coroutine coroutine;

		T m_Value;

		public T Value { get { return m_Value; } }

		/// <summary>
		/// Other yields (waits, coroutines, null) pass through to the engine; a T value is kept and
		/// waits a frame, as an unknown yield does.
		/// </summary>
		internal IEnumerator Run(IEnumerator a_Routine)
		{
			while (a_Routine.MoveNext())
			{
				object current = a_Routine.Current;
				if (current is T)
					m_Value = (T)current;
				yield return current;
			}
		}
	}
}
