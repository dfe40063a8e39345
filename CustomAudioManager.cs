using UnityEngine;
using BelmeZa;

/// <summary>
/// The game's audio manager. A bank is a prefab of AudioSources, one per clip, and the bank's
/// GameObject is its controller; a category's volume goes to every source of its banks. Sounds are
/// found by clip name in the loaded banks; the music follows ApplicationManager.m_IsInGame.
/// </summary>
public class CustomAudioManager : AudioManager
{
	public string m_MenuMusic = "music_menu";
	public string m_GameMusic = "music_game";

	/// <summary>
	/// Plays the clip of that name after a_Delay seconds, at a_Position (from a_Parent's position
	/// when one is given).
	/// </summary>
	public void PlaySFX(string a_Name, GameObject a_Parent = null, Vector3 a_Position = default(Vector3), float a_Delay = 0f)
	{
		AudioSource l_Source = FindSource(a_Name);
		if (l_Source == null)
		{
			Debug.LogWarning("[CustomAudioManager] No sound '" + a_Name + "' in the loaded banks");
			return;
		}
		l_Source.transform.position = a_Parent != null ? a_Parent.transform.position + a_Position : a_Position;
		l_Source.PlayDelayed(a_Delay);
	}

	/// <summary>
	/// Plays the menu or the game music, as the game's state says, and stops the other one; the
	/// music already playing goes on.
	/// </summary>
	public void PlayMusic()
	{
		bool l_InGame = ApplicationManager.Instance.m_IsInGame;
		AudioSource l_Other = FindSource(l_InGame ? m_MenuMusic : m_GameMusic);
		AudioSource l_Music = FindSource(l_InGame ? m_GameMusic : m_MenuMusic);
		if (l_Other != null)
			l_Other.Stop();
		if (l_Music != null && !l_Music.isPlaying)
			l_Music.Play();
	}

	private AudioSource FindSource(string a_Name)
	{
		foreach (Object l_Bank in m_DicAudioController.Values)
			foreach (AudioSource l_Source in ((GameObject)l_Bank).GetComponentsInChildren<AudioSource>())
				if (l_Source.clip != null && l_Source.clip.name == a_Name)
					return l_Source;
		return null;
	}

	protected override Object GetController(RData a_Name, GameObject a_InstanceBank)
	{
		return a_InstanceBank;
	}

	protected override void SpecifyVolumeObject(Object a_Object, float a_ValueVolume)
	{
		foreach (AudioSource l_Source in ((GameObject)a_Object).GetComponentsInChildren<AudioSource>())
			l_Source.volume = a_ValueVolume;
	}

	protected override void UnloadController(Object a_Object)
	{
		foreach (AudioSource l_Source in ((GameObject)a_Object).GetComponentsInChildren<AudioSource>())
			l_Source.Stop();
	}
}
