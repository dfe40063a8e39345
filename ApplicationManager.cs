/*
 * Keeps app-wide settings and state that must outlive scene changes, such as the cursor, the
 * scenes to load, the last UI selections and the final popup text, on one singleton. It also sorts
 * devices into tiers by model name. Init keeps the object alive across scene loads and turns
 * console alerts on or off. Changing the in-game flag starts music through the audio manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BelmeZa;

[AllalorManager (true)]
public class ApplicationManager : MonoSingleton<ApplicationManager>
{
  public Texture2D m_MouseCursor;
	public Vector2   m_MouseCursorHotSpot;
  public List<RData> m_SceneToLoad;

	[HideInInspector]
	public bool m_StartedEndlessWithDailyLoot;

	[HideInInspector]
	public RData m_UIToShowInHeroSelector;

	[HideInInspector]
	public RData m_LastUIRData;

	[Flags]
	public enum DEVICE_TYPE
	{
		OTHERS		   = 0x00,
		GENERIC_LOWEND = 0x01,
		/// <summary>
		/// Because this enum is marked Flags, 0x03 includes the GENERIC_LOWEND bit 0x01, so a
		/// HasFlag(GENERIC_LOWEND) test is also true for this value.
		/// </summary>
		IPHONE4_LIKE   = 0x03
	}

	public static bool FoooFoooDone
	{
		get;
		set;
	}

	[HideInInspector]
	private bool mIsFromHeroSelector = true;

	public bool IsFromHeroSelector
	{
		get
		{
			return mIsFromHeroSelector;
		}
		set
		{
			mIsFromHeroSelector = value;
		}
	}

	static private List<string> mAndroidLowhandDevices = new List<string>()
	{
		"SGH-I748",
		"SHV-E210K",
		"SHV-E210L",
		"SHV-E210S",
		"SAMSUNG-SGH-I747",
		"SGH-I747M",
		"SGH-T999V",
		"SCH-R530C",
		"Gravity",
		"SC-06D",
		"SGH-T999N",
		"SGH-T999L",
		"SCH-R530M",
		"SCH-L710",
		"SPH-L710",
		"SCH-S968C",
		"SGH-T999",
		"SCH-R530U",
		"SPH-L710",
		"SCH-I535",
		"SCH-R530X",
    "GT-I9300",
		"GT-I9300T",
		"SCH-I939",
		"GT-I9300",
		"GT-I9308",
		"SCH-I939",
		"SCH-I939D",
		"SHW-M440S",
		"GT-I9305",
		"GT-I9305N",
		"GT-I9305T",
		"GravityQuad",
		"SC-03E",
		"SC-03E",
		"GT-I8262B",
		"GT-I8190",
    "GT-I8190L",
		"GT-I8190N",
		"GT-I8190T",
		"SAMSUNG-SM-G730A",
		"SM-G730W8",
		"SM-G730V",
		"GT-I8200L",
		"GT-I8200N",
		"GT-I8200",
		"GT-I8200Q",
		"GT-I9300I",
		"GT-I9301I",
		"GT-I9301Q",
		"GT-I9300I",
		"GT-I9300I",
		"GT-I9300I",
		"GT-I9308I",
		"SCL21",
		"SM-G3812B",
		"SAMSUNG-SGH-I497",
		"SGH-I497",
		"GT-P5100",
		"SPH-P500",
		"SGH-T779",
		"SCH-I915",
		"GT-P5110",
		"GT-P5113",
		"GT-P3100",
		"GT-P3100B",
		"GT-P3105",
		"SCH-i705",
		"SCH-I705",
		"GT-P3110",
		"GT-P3113",
		"TF700T"
	};

	static public DEVICE_TYPE GetDeviceType()
	{
		var deviceModel = SystemInfo.deviceModel;
		// Matching is by substring, so an entry such as "GT-I9300" also matches models like
		// "GT-I9300I". The first hit returns at once, and a model matching no entry falls through
		// to OTHERS.
		foreach(var devicemModel in mAndroidLowhandDevices)
		{
			if(deviceModel.Contains(devicemModel))
				return DEVICE_TYPE.GENERIC_LOWEND;
		}
		return DEVICE_TYPE.OTHERS;
	}

	[HideInInspector]
	private bool IsInGame = false;

	[HideInInspector]
	public bool m_IsInGame {
		get{
			return IsInGame;
		}
		set{
			// Music restarts only when the value actually changes, so setting the same value twice
			// does not replay it.
			if(value != IsInGame){
				IsInGame = value;
				MonoSingleton<CustomAudioManager>.Instance.PlayMusic();
			}
		}
	}

	[HideInInspector]
	public string m_FinalPopupTitle;

	[HideInInspector]
	public string m_FinalPopupDescription;

  public bool m_UseConsolePlusAlert = true;
	protected override void Init()
	{
		// Without this, the singleton and its state would be destroyed on the next scene load.
		GameObject.DontDestroyOnLoad(gameObject);
		ConsolePlusAlert.ActivateAlertError(m_UseConsolePlusAlert);
	}
}
