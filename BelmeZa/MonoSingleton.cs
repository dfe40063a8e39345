using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// A manager's single instance. Instance is the live T of the scene, found on first use and kept
	/// until it is destroyed; Init runs once, when that instance wakes. T need not derive from
	/// MonoSingleton, so any manager (an AudioManager subclass too) is reached through it.
	/// </summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T m_Instance;

		public static T Instance
		{
			get
			{
				if (!IsInstantiate)
					Debug.LogError(string.Format("The MonoSingleton '{0}' was not found in the scene.", typeof(T).Name));
				return m_Instance;
			}
		}

		public static bool IsInstantiate
		{
			get
			{
				if (m_Instance == null)
					m_Instance = FindObjectOfType(typeof(T)) as T;
				return m_Instance != null;
			}
		}

		private void Awake()
		{
			if (m_Instance == null)
				m_Instance = this as T;
			if (m_Instance == this)
				Init();
		}

		protected virtual void Init()
		{
		}
	}
}
