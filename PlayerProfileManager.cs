using System.Collections.Generic;
using System.IO;
using BelmeZa;
using OptimizedSerialization;
using UnityEngine;

/// <summary>
/// The player's game data the screens read and write. It is kept per profile, in the user file
/// "PlayerProfile" of the save system, and saved when a screen changes it.
/// </summary>
public class PlayerProfileManager : MonoSingleton<PlayerProfileManager>
{
	public const string m_NameFile = "PlayerProfile";
	/// <summary>
	/// The seven heroes come in the order of the elements; a special edition is its base hero + 7.
	/// </summary>
	private const int HERO_COUNT = (int)GameEnums.HEROES.TAHU_FIRE_SPECIAL;
	private const int PART_COUNT = (int)GameEnums.CUSTOMIZATION_PART.COUNT;
	public int m_SaveVersion = 0;

	/// <summary>
	/// The element whose map screen opens; not saved.
	/// </summary>
	[HideInInspector]
	public GameEnums.ELEMENTS m_CurrentMapElement;

	private GameEnums.HEROES m_CurrentHero;
	/// <summary>
	/// The element of the part worn, at [hero element * COUNT + part]; a hero starts with its own.
	/// </summary>
	public List<int> m_EquippedParts;
	/// <summary>
	/// The pieces unlocked, each as part element * COUNT + part.
	/// </summary>
	public List<int> m_UnlockedPieces;
	/// <summary>
	/// Per hero element: parts unlocked that its customization has not shown yet.
	/// </summary>
	public List<bool> m_UnseenParts;
	/// <summary>
	/// Per element: the levels completed, as the bits of its *_LEVEL_ID enum.
	/// </summary>
	public List<int> m_CompletedLevels;
	/// <summary>
	/// Per hero, special editions included.
	/// </summary>
	public List<BossKillHeroInfo> m_BossKills;

	protected override void Init()
	{
		ProfileManager.InstanceAdvanced.Register(new SaveMethodGlobal.RegisteredDataFile(m_NameFile, "/", "PlayerProfileManager", Load, Save, Reset, m_SaveVersion, true));
		if (!ProfileManager.InstanceAdvanced.LoadDataFromFile("/", m_NameFile, true))
		{
			ProfileManager.InstanceAdvanced.ResetDataFile("/", m_NameFile, true);
		}
	}

	public GameEnums.HEROES GetCurrentHero()
	{
		return m_CurrentHero;
	}

	public void SetCurrentHero(GameEnums.HEROES a_Hero)
	{
		m_CurrentHero = a_Hero;
		SaveData();
	}

	public bool IsCurrentHeroSpecialEdition()
	{
		return (int)m_CurrentHero >= HERO_COUNT;
	}

	/// <summary>
	/// A special edition has its base hero's element; EKIMU_BLACKSMITH's is BLACKSMITH.
	/// </summary>
	public GameEnums.ELEMENTS GetHeroElement(GameEnums.HEROES a_Hero)
	{
		return (GameEnums.ELEMENTS)((int)a_Hero % HERO_COUNT);
	}

	/// <summary>
	/// The folder of the hero's element in the parts' names, as "Fire".
	/// </summary>
	public string GetHeroElementFolderName(GameEnums.HEROES a_Hero)
	{
		return GetHeroElement(a_Hero).ToRData().name;
	}

	/// <summary>
	/// The element of the part a_Part worn by the hero of a_HeroElement.
	/// </summary>
	public int GetEquippedPart(GameEnums.ELEMENTS a_HeroElement, GameEnums.CUSTOMIZATION_PART a_Part)
	{
		return m_EquippedParts[(int)a_HeroElement * PART_COUNT + (int)a_Part];
	}

	public int GetAmountOfUnlockedPiece()
	{
		return m_UnlockedPieces.Count;
	}

	/// <summary>
	/// Every part of the six masters, the elements before BLACKSMITH.
	/// </summary>
	public int GetTotalAmountOfPieceToUnlock()
	{
		return (int)GameEnums.ELEMENTS.BLACKSMITH * PART_COUNT;
	}

	public bool HasUnseenPartsForHero(GameEnums.HEROES a_Hero)
	{
		return m_UnseenParts[(int)GetHeroElement(a_Hero)];
	}

	/// <summary>
	/// Level 4 of the current hero's region: the *_04 bit of its *_LEVEL_ID enum.
	/// </summary>
	public bool IsMyLevel4Complete()
	{
		return (m_CompletedLevels[(int)GetHeroElement(m_CurrentHero)] & (1 << 4)) != 0;
	}

	public BossKillHeroInfo GetBossKillInfo(GameEnums.HEROES a_Hero)
	{
		return m_BossKills[(int)a_Hero];
	}

	public bool IsBossBeaten(GameEnums.Boss a_Boss, GameEnums.HEROES a_Hero)
	{
		return m_BossKills[(int)a_Hero].HasKill(a_Boss);
	}

	public bool IsBossBeatenByAnyHero(GameEnums.Boss a_Boss)
	{
		return m_BossKills.Exists(lInfo => lInfo.HasKill(a_Boss));
	}

	/// <summary>
	/// Every one of the seven heroes has beaten every boss.
	/// </summary>
	public bool IsAllBossBeatenByAllHeroes()
	{
		return m_BossKills.GetRange(0, HERO_COUNT).TrueForAll(lInfo => lInfo.HasKillEveryone());
	}

	public void TagAllBossTokenSeen(GameEnums.HEROES a_Hero)
	{
		m_BossKills[(int)a_Hero].SetEveryoneTokenAsSeen();
		SaveData();
	}

	/// <summary>
	/// EKIMU_BLACKSMITH unlocks once every boss is beaten, by any hero.
	/// </summary>
	public bool IsEkimuUnlocked()
	{
		for (GameEnums.Boss lBoss = GameEnums.Boss.SkullSpider; lBoss <= GameEnums.Boss.SkullGrinder; lBoss++)
		{
			if (!IsBossBeatenByAnyHero(lBoss))
				return false;
		}
		return true;
	}

	public void SaveData()
	{
		ProfileManager.InstanceAdvanced.SaveDataToFile("/", m_NameFile, true);
	}

	public void Load(BinaryReader a_Binread, int a_Version)
	{
		int lVersion = 0;
		int lHero = 0;
		OptzSerializer<int>.Read(a_Binread, ref lVersion);
		OptzSerializer<int>.Read(a_Binread, ref lHero);
		m_CurrentHero = (GameEnums.HEROES)lHero;
		OptzSerializer<List<int>, int>.Read(a_Binread, ref m_EquippedParts);
		OptzSerializer<List<int>, int>.Read(a_Binread, ref m_UnlockedPieces);
		OptzSerializer<List<bool>, bool>.Read(a_Binread, ref m_UnseenParts);
		OptzSerializer<List<int>, int>.Read(a_Binread, ref m_CompletedLevels);
		m_BossKills = new List<BossKillHeroInfo>();
		for (int i = 0; i < (int)GameEnums.HEROES.COUNT; i++)
		{
			BossKillHeroInfo lInfo = new BossKillHeroInfo();
			bool lValue = false;
			for (GameEnums.Boss lBoss = GameEnums.Boss.SkullSpider; lBoss <= GameEnums.Boss.SkullGrinder; lBoss++)
			{
				OptzSerializer<bool>.Read(a_Binread, ref lValue);
				if (lValue)
					lInfo.SetKill(lBoss);
			}
			// The tokens are only ever tagged seen all together.
			OptzSerializer<bool>.Read(a_Binread, ref lValue);
			if (lValue)
				lInfo.SetEveryoneTokenAsSeen();
			m_BossKills.Add(lInfo);
		}
	}

	public void Save(BinaryWriter a_Binwrite)
	{
		OptzSerializer<int>.Write(a_Binwrite, m_SaveVersion);
		OptzSerializer<int>.Write(a_Binwrite, (int)m_CurrentHero);
		OptzSerializer<List<int>, int>.Write(a_Binwrite, m_EquippedParts);
		OptzSerializer<List<int>, int>.Write(a_Binwrite, m_UnlockedPieces);
		OptzSerializer<List<bool>, bool>.Write(a_Binwrite, m_UnseenParts);
		OptzSerializer<List<int>, int>.Write(a_Binwrite, m_CompletedLevels);
		foreach (BossKillHeroInfo lInfo in m_BossKills)
		{
			for (GameEnums.Boss lBoss = GameEnums.Boss.SkullSpider; lBoss <= GameEnums.Boss.SkullGrinder; lBoss++)
				OptzSerializer<bool>.Write(a_Binwrite, lInfo.HasKill(lBoss));
			OptzSerializer<bool>.Write(a_Binwrite, lInfo.HasSeenEveryoneToken());
		}
	}

	public void Reset()
	{
		int lElementCount = System.Enum.GetValues(typeof(GameEnums.ELEMENTS)).Length;
		m_CurrentHero = GameEnums.HEROES.TAHU_FIRE;
		m_EquippedParts = new List<int>();
		for (int i = 0; i < lElementCount * PART_COUNT; i++)
			m_EquippedParts.Add(i / PART_COUNT);
		m_UnlockedPieces = new List<int>();
		m_UnseenParts = new List<bool>(new bool[lElementCount]);
		m_CompletedLevels = new List<int>(new int[lElementCount]);
		m_BossKills = new List<BossKillHeroInfo>();
		for (int i = 0; i < (int)GameEnums.HEROES.COUNT; i++)
			m_BossKills.Add(new BossKillHeroInfo());
	}
}
