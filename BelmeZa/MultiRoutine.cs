using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Joins several routines into one Coroutine that ends when all of them have ended. Null entries
	/// are skipped, and an empty set ends at once.
	/// </summary>
	public static class MultiRoutine
	{
		public static Coroutine StartCoroutines(MonoBehaviour a_Host, Coroutine[] a_Running)
		{
			return a_Host.StartCoroutine(WaitAll(a_Running));
		}

		public static Coroutine StartCoroutines(MonoBehaviour a_Host, IEnumerator[] a_Routines)
		{
			Coroutine[] running = new Coroutine[a_Routines.Length];
			for (int i = 0; i < a_Routines.Length; i++)
				if (a_Routines[i] != null)
					running[i] = a_Host.StartCoroutine(a_Routines[i]);
			return StartCoroutines(a_Host, running);
		}

		static IEnumerator WaitAll(Coroutine[] a_Running)
		{
			foreach (Coroutine routine in a_Running)
				if (routine != null)
					yield return routine;
		}
	}
}
