/*
 * Drives a hero-selection screen. It keeps the chosen hero in m_CurrentHeroSelected and lets the
 * player step through heroes with buttons or swipes, switch some heroes between a normal and a
 * special edition, open an element description panel, and confirm to move on to a map screen.
 * Every change of hero goes through ShowCurrentHero, which saves the choice to
 * PlayerProfileManager, broadcasts change events and refreshes the confirm, trophy, unlock-path,
 * unseen-parts and customization widgets. Three flags remember whether the Tahu, Kopaka and Onua
 * special editions were last chosen, so stepping back onto those heroes restores that edition.
 * Swipe listeners are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using BelmeZa;
using System.Collections.Generic;
using System.Diagnostics;

public class HeroSelector2 : UIScreen
{
	/// <summary>
	/// IncrementHero and DecrementHero treat this as an int and wrap it modulo HERO_COUNT, while
	/// SwapSuperHero and SetProperCurrentSpecialHero may replace it with a special edition.
	/// </summary>
	private GameEnums.HEROES m_CurrentHeroSelected;

    public GameObject mDescriptionGroup;
    public GameObject mFullScreenGroup;
    public Camera m_ScreenCamera;
    
	public GameObject m_HeroContainer;
	public UIButton m_SwapHeroButton;
    public UIButton m_CustomizationButton;
	public UIButton m_ConfirmButton;
    public UIButton m_DescConfirmButton;
	public List<UISprite> m_HeroName;
	public UISprite m_HeroIcon;
	
	private GameObject m_CurrentHero3d;
	private Vector3 m_Vector3Temp;

    public UILabel m_TitleDescription;
    public UILabel m_DescriptionDescription;
    public List<UISprite> m_DescriptionBorder;

	public List<BossToken> m_Trophies;
	
	public List<BossToken> m_UnlockPathBosses;
	
	public GameObject m_UnseenPartsIcon;

	public UILabel m_TxtTotalPieces;
	
	public GameObject m_EkimuUnlockPathGroup;
	public GameObject m_TrophiesGroup;
	
	/// <summary>
	/// Set in Start from the saved hero, flipped by SwapSuperHero and read by
	/// SetProperCurrentSpecialHero.
	/// </summary>
	private bool mIsTahuSpecial;
	private bool mIsKopakaSpecial;
	private bool mIsOnuaSpecial;

    /// <summary>
    /// While true, hero stepping is blocked, and OnHeroSelected undoes the main camera shift.
    /// </summary>
    private bool m_IsDescriptionOpen;

    private int PODIUM_COUNT = 6;
    /// <summary>
    /// Modulus for hero stepping, so indices wrap between 0 and 6.
    /// </summary>
    private int HERO_COUNT = 7;

    /// <summary>
    /// Serializable, so lists of tokens can be filled in from the Unity inspector.
    /// </summary>
    [System.Serializable]
	public class BossToken
	{
		public GameEnums.Boss BossId;
		public GameObject Locked;
		public GameObject Unlocked;
		
		/// <summary>
		/// Shows exactly one of the two objects: Unlocked when true, Locked when false.
		/// </summary>
		public void SetIsUnlocked(bool aValue)
		{
			Unlocked.SetActive(aValue);
			Locked.SetActive(!aValue);
		}
	}

    public override void InitInfos(object a_Infos)
    {
        base.InitInfos(a_Infos);
    }

    private void Start()
    {
		// Shows progress as "unlocked / total". For example, 12 of 40 gives "12 / 40".
		m_TxtTotalPieces.text = PlayerProfileManager.Instance.GetAmountOfUnlockedPiece().ToString() + " / " + PlayerProfileManager.Instance.GetTotalAmountOfPieceToUnlock().ToString();
		m_CurrentHeroSelected = PlayerProfileManager.Instance.GetCurrentHero();
		// The flags come from the saved hero, so a special edition chosen earlier survives
		// stepping away and back.
		mIsTahuSpecial = (m_CurrentHeroSelected == GameEnums.HEROES.TAHU_FIRE_SPECIAL);
		mIsKopakaSpecial = (m_CurrentHeroSelected == GameEnums.HEROES.KOPAKA_ICE_SPECIAL);
		mIsOnuaSpecial = (m_CurrentHeroSelected == GameEnums.HEROES.ONUA_EARTH_SPECIAL);
		ShowCurrentHero();
		
		HandleSwapHeroButton();
        HandleCustomizationButton();
		
		// A swipe left moves to the next hero and a swipe right to the previous one.
		Messenger.AddListener(EventConstants.SWIPE_LEFT, OnSwipeLeft);
		Messenger.AddListener(EventConstants.SWIPE_RIGHT, OnSwipeRight);
		
		AnalycticManager.Instance.LogPageView("HeroSelector");
    }
	
	private void Update() 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape ends the whole process at once instead of going back a screen.
			Process.GetCurrentProcess().Kill();
		}
	}

	private void ReloadCustomization()
	{
		ReapplyCustomization("Tahu");
		ReapplyCustomization("Kopaka");
		ReapplyCustomization("Onua");
		ReapplyCustomization("Gali");
		ReapplyCustomization("Pohatu");
		ReapplyCustomization("Lewa");
	}

	/// <summary>
	/// Needs an object in the scene with exactly this name that carries a CustomizationHandler.
	/// GameObject.Find returns null otherwise, and the next line would then throw.
	/// </summary>
	private void ReapplyCustomization(string aHeroName)
	{
		GameObject lHero = GameObject.Find(aHeroName);
		lHero.GetComponent<CustomizationHandler>().LoadAndSetCustomization();
	}

    private void HandleCustomizationButton()
    {
        // Disabled for special editions and for Ekimu. It reads the profile's current hero, which
        // ShowCurrentHero keeps equal to the selection.
        m_CustomizationButton.isEnabled = (!PlayerProfileManager.Instance.IsCurrentHeroSpecialEdition() && (PlayerProfileManager.Instance.GetCurrentHero() != GameEnums.HEROES.EKIMU_BLACKSMITH));
    }
    
	private void OnSwipeRight()
	{
		OnLeftButtonClicked();
	}
	
	private void OnSwipeLeft()
	{
		OnRightButtonClicked();
	}
	
	private void OnDestroy() 
	{
		Messenger.RemoveListener(EventConstants.SWIPE_LEFT, OnSwipeLeft);
		Messenger.RemoveListener(EventConstants.SWIPE_RIGHT, OnSwipeRight);
	}

    public void OnLeftButtonClicked()
    {
        // Stepping is ignored while the description is open, so the panel text always matches the
        // shown hero.
        if (!m_IsDescriptionOpen)
        {
            DecrementHero();
            ShowCurrentHero();
            HandleSwapHeroButton();
        }
    }
	
	private void HandleSwapHeroButton()
	{
		// Both checks must hold, so only Kopaka and its special edition enable the swap button.
		m_SwapHeroButton.isEnabled = (CurrentHeroHasSuperHero() && IsHeroAvailableOnPLatform());
	}
	
	private bool IsHeroAvailableOnPLatform()
	{
		return ((m_CurrentHeroSelected == GameEnums.HEROES.KOPAKA_ICE_SPECIAL) || (m_CurrentHeroSelected == GameEnums.HEROES.KOPAKA_ICE));
	}
	
	/// <summary>
	/// The swap button is not refreshed here, because a swap stays within the same hero pair and
	/// keeps its enabled state.
	/// </summary>
	public void OnSwapSuperHeroButtonClicked()
	{
		SwapSuperHero();
		ShowCurrentHero();
        HandleCustomizationButton();
	}
	
	public void SwapSuperHero()
	{
		switch(m_CurrentHeroSelected)
		{
		case GameEnums.HEROES.TAHU_FIRE:
			m_CurrentHeroSelected = GameEnums.HEROES.TAHU_FIRE_SPECIAL;
			mIsTahuSpecial = true;
			break;

		case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
			m_CurrentHeroSelected = GameEnums.HEROES.TAHU_FIRE;
			mIsTahuSpecial = false;
			break;

		case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
			m_CurrentHeroSelected = GameEnums.HEROES.KOPAKA_ICE;
			mIsKopakaSpecial = false;
			break;

		case GameEnums.HEROES.KOPAKA_ICE:
			m_CurrentHeroSelected = GameEnums.HEROES.KOPAKA_ICE_SPECIAL;
			mIsKopakaSpecial = true;
			break;

		case GameEnums.HEROES.ONUA_EARTH:
			m_CurrentHeroSelected = GameEnums.HEROES.ONUA_EARTH_SPECIAL;
			mIsOnuaSpecial = true;
			break;

		case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
			m_CurrentHeroSelected = GameEnums.HEROES.ONUA_EARTH;
			mIsOnuaSpecial = false;
			break;

		// Heroes without a special edition fall back to TAHU_FIRE and leave the flags alone.
		// ShowCurrentHero may then turn this into TAHU_FIRE_SPECIAL if mIsTahuSpecial is set.
		default:
			m_CurrentHeroSelected = GameEnums.HEROES.TAHU_FIRE;
			break;
		}
	}
	
	private bool CurrentHeroHasSuperHero()
	{
		return ((m_CurrentHeroSelected == GameEnums.HEROES.TAHU_FIRE) || (m_CurrentHeroSelected == GameEnums.HEROES.TAHU_FIRE_SPECIAL) || (m_CurrentHeroSelected == GameEnums.HEROES.KOPAKA_ICE) || (m_CurrentHeroSelected == GameEnums.HEROES.KOPAKA_ICE_SPECIAL) || (m_CurrentHeroSelected == GameEnums.HEROES.ONUA_EARTH) || (m_CurrentHeroSelected == GameEnums.HEROES.ONUA_EARTH_SPECIAL));
	}
	
	private void ShowCurrentHero()
	{
		// Must run before SetCurrentHero so the profile saves the last-picked edition. For
		// example, stepping onto TAHU_FIRE with mIsTahuSpecial true saves TAHU_FIRE_SPECIAL.
		SetProperCurrentSpecialHero();
		PlayerProfileManager.Instance.SetCurrentHero(m_CurrentHeroSelected);
        Messenger.Broadcast(EventConstants.HERO_SELECTOR_HERO_CHANGED);
		Messenger.Broadcast(EventConstants.LOCALIZED_CHANGED);
		// Locked only when the hero is Ekimu and the profile has not unlocked him. Confirm is then
		// disabled, and the unlock path of bosses replaces the trophy group.
		bool lIsUniqueHeroUnlocked = (m_CurrentHeroSelected != GameEnums.HEROES.EKIMU_BLACKSMITH || PlayerProfileManager.Instance.IsEkimuUnlocked());
		m_ConfirmButton.isEnabled =  lIsUniqueHeroUnlocked;
		m_EkimuUnlockPathGroup.SetActive(!lIsUniqueHeroUnlocked);
		m_TrophiesGroup.SetActive(lIsUniqueHeroUnlocked);
		if (!lIsUniqueHeroUnlocked)
		{
			HandleEkimuUnlockPath();
		}
		// The description panel's confirm button mirrors the main one.
		m_DescConfirmButton.isEnabled = m_ConfirmButton.isEnabled;
		HandleBossTrophies();
		HandleUnseenPartsIcon();
        HandleCustomizationButton();
	}

	private void SetProperCurrentSpecialHero()
	{
		if(m_CurrentHeroSelected == GameEnums.HEROES.TAHU_FIRE && mIsTahuSpecial)
		{
			m_CurrentHeroSelected = GameEnums.HEROES.TAHU_FIRE_SPECIAL;
		}
		if(m_CurrentHeroSelected == GameEnums.HEROES.KOPAKA_ICE && mIsKopakaSpecial)
		{
			m_CurrentHeroSelected = GameEnums.HEROES.KOPAKA_ICE_SPECIAL;
		}
		if(m_CurrentHeroSelected == GameEnums.HEROES.ONUA_EARTH && mIsOnuaSpecial)
		{
			m_CurrentHeroSelected = GameEnums.HEROES.ONUA_EARTH_SPECIAL;
		}
	}
	
	private void HandleEkimuUnlockPath()
	{
		foreach(BossToken lBossToken in m_UnlockPathBosses)
		{
			// The unlock path counts a boss as beaten if any hero beat it, unlike the per-hero
			// trophies below.
			lBossToken.SetIsUnlocked(PlayerProfileManager.Instance.IsBossBeatenByAnyHero(lBossToken.BossId));
		}
	}
	
	private void HandleBossTrophies()
	{
		foreach(BossToken lBossToken in m_Trophies)
		{
			lBossToken.SetIsUnlocked(PlayerProfileManager.Instance.IsBossBeaten(lBossToken.BossId, m_CurrentHeroSelected));
		}
		
		BossKillHeroInfo lHeroInfo = PlayerProfileManager.Instance.GetBossKillInfo(m_CurrentHeroSelected);
		// Fires only when this hero has beaten every boss but has not yet seen all tokens. The
		// tokens are tagged as seen before the popup text is chosen, and the text depends on
		// whether every hero has beaten every boss.
		if(lHeroInfo.HasKillEveryone() && !lHeroInfo.HasSeenEveryoneToken())
		{
			PlayerProfileManager.Instance.TagAllBossTokenSeen(m_CurrentHeroSelected);
			if(PlayerProfileManager.Instance.IsAllBossBeatenByAllHeroes())
			{
				ApplicationManager.Instance.m_FinalPopupTitle = "firstend_title";
				ApplicationManager.Instance.m_FinalPopupDescription = "firstend_description";
				ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.POP_UP.ToRData());
			}
			else
			{
				ApplicationManager.Instance.m_FinalPopupTitle = "campaign_title";
				ApplicationManager.Instance.m_FinalPopupDescription = "campaign_description";
				ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.POP_UP.ToRData());
			}
		}
	}
	
	private void HandleUnseenPartsIcon()
	{
		// Ekimu never shows the icon, whatever the unseen parts say.
		if ((PlayerProfileManager.Instance.GetCurrentHero() != GameEnums.HEROES.EKIMU_BLACKSMITH) && PlayerProfileManager.Instance.HasUnseenPartsForHero(m_CurrentHeroSelected))
		{
			m_UnseenPartsIcon.SetActive(true);
		}
		else
		{
			m_UnseenPartsIcon.SetActive(false);
		}
	}
	
	public void OnCustomizationClicked()
	{
        // Records the hero selector as the screen to return to, hides the Hud and MainMenu layers,
        // then opens customization in the Hud layer.
        ApplicationManager.Instance.m_UIToShowInHeroSelector = GameEnums.SCREEN.HERO_SELECTOR.ToRData();
        ScreenManager.Instance.HideScreenLayer(ScreenManager.Instance.GetLayerByName("Hud"));
		ScreenManager.Instance.HideScreenLayer(ScreenManager.Instance.GetLayerByName("MainMenu"));
        ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.CUSTOMIZATION.ToRData(), ScreenManager.Instance.GetLayerByName("Hud"));
    }
    
	private string GetHeroIconSpriteName()
	{
		return "ICO_Character_" + m_CurrentHeroSelected.ToRData().name + "_UI";
	}

	private string GetHeroSpriteName()
	{
		return "Nametag_" + m_CurrentHeroSelected.ToRData().name + "_UI";
	}

    public void OnRightButtonClicked()
    {
        if (!m_IsDescriptionOpen)
        {
            IncrementHero();
            ShowCurrentHero();
            HandleSwapHeroButton();
        }
    }

    public void OnDescriptionClicked()
    {
		GameObject lScript = GameObject.Find("Script");
		HeroSelectorLevel lHeroSelectorScript = lScript.GetComponent<HeroSelectorLevel>();
		// Does nothing during HeroSelectorLevel's transition. Needs a scene object named "Script"
		// that carries that component.
		if (lHeroSelectorScript.m_IsInTransition)
		{
			return;
		}
        // Shifts the main camera left by 2.25 units. OnDescriptionCloseClicked or OnHeroSelected
        // shifts it back by the same amount, so each open must be matched by one of them.
        Vector3 pos = Camera.main.transform.localPosition;
        pos.x -= 4.5f / 2;
        Camera.main.transform.localPosition = pos;

        m_IsDescriptionOpen = true;
        m_Vector3Temp = m_ScreenCamera.transform.localPosition;
        // The UI camera jumps to x 520 to frame the description group. Closing resets it to 0.
        m_Vector3Temp.x = 520;
        m_ScreenCamera.transform.localPosition = m_Vector3Temp;
        mDescriptionGroup.SetActive(true);
        mFullScreenGroup.SetActive(false);
        // Localization keys are built from the lowercased element name, so an element named X
        // gives "title_x" and "info_x".
        string lElement = PlayerProfileManager.Instance.GetHeroElement(m_CurrentHeroSelected).ToString().ToLower();
        m_TitleDescription.text = LocalizationManager.Instance.GetString("title_" + lElement);
        m_DescriptionDescription.text = LocalizationManager.Instance.GetString("info_" + lElement);
    }

    public void OnDescriptionCloseClicked()
    {
        Vector3 pos = Camera.main.transform.localPosition;
        pos.x += 4.5f / 2;
        Camera.main.transform.localPosition = pos;

        m_IsDescriptionOpen = false;
        m_Vector3Temp = m_ScreenCamera.transform.localPosition;
        m_Vector3Temp.x = 0;
        m_ScreenCamera.transform.localPosition = m_Vector3Temp;
        mDescriptionGroup.SetActive(false);
        mFullScreenGroup.SetActive(true);
    }

    public void OnHeroSelected()
    {
        // Only the camera shift is undone here, since GoToMap hides this screen anyway.
        if (m_IsDescriptionOpen)
        {
            Vector3 pos = Camera.main.transform.localPosition;
            pos.x += 4.5f / 2;
            Camera.main.transform.localPosition = pos;
        }

        GoToMap(m_CurrentHeroSelected, GetMapFromCurrentHero().ToRData());
    }
	
	private void GoToMap(GameEnums.HEROES aHero, RData aNextScreen)
	{
		PlayerProfileManager.Instance.SetCurrentHero(aHero);
		ScreenManager.Instance.HideScreen(GameEnums.SCREEN.HERO_SELECTOR.ToRData());
		// Once the profile's level 4 is complete, or for Ekimu, this goes to the region map.
		// Otherwise it stores the hero's element as the current map element and shows the hero's
		// own map.
		if (PlayerProfileManager.Instance.IsMyLevel4Complete() || (aHero == GameEnums.HEROES.EKIMU_BLACKSMITH))
		{
        	ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		}
		else
		{
            PlayerProfileManager.Instance.m_CurrentMapElement = PlayerProfileManager.Instance.GetHeroElement(aHero);
			ScreenManager.Instance.ShowScreen(aNextScreen);
		}
	}

    private GameEnums.SCREEN GetMapFromCurrentHero()
    {
        // Both editions of a hero share one map, Ekimu uses the fire map, and any hero not listed
        // gets TUTORIAL.
        switch (m_CurrentHeroSelected)
        {
            case GameEnums.HEROES.GALI_WATER:
                return GameEnums.SCREEN.MAP_WATER;
            case GameEnums.HEROES.KOPAKA_ICE:
                return GameEnums.SCREEN.MAP_ICE;
			case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
                return GameEnums.SCREEN.MAP_ICE;
            case GameEnums.HEROES.LEWA_JUNGLE:
                return GameEnums.SCREEN.MAP_JUNGLE;
            case GameEnums.HEROES.ONUA_EARTH:
                return GameEnums.SCREEN.MAP_EARTH;
			case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
                return GameEnums.SCREEN.MAP_EARTH;
            case GameEnums.HEROES.POHATU_STONE:
                return GameEnums.SCREEN.MAP_STONE;
            case GameEnums.HEROES.TAHU_FIRE:
                return GameEnums.SCREEN.MAP_FIRE;
			case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
                return GameEnums.SCREEN.MAP_FIRE;
            case GameEnums.HEROES.EKIMU_BLACKSMITH:
                return GameEnums.SCREEN.MAP_FIRE;
        }
        return GameEnums.SCREEN.TUTORIAL;
    }

	private void IncrementHero()
	{
		// Wraps forward. For example, 6 becomes (6 + 1) % 7 = 0.
		m_CurrentHeroSelected = (GameEnums.HEROES)(((int)m_CurrentHeroSelected + 1) % HERO_COUNT);
	}

	private void DecrementHero()
	{
        // Wraps backward. For example, 0 becomes -1, which is replaced by HERO_COUNT - 1 = 6, and
        // 6 % 7 keeps 6. A value of 3 simply becomes 2.
        m_CurrentHeroSelected = ((GameEnums.HEROES)((int)m_CurrentHeroSelected - 1));
        int lHeroNum = (int)m_CurrentHeroSelected;
        if (lHeroNum < 0)
        {
            lHeroNum = HERO_COUNT - 1;
        }
        m_CurrentHeroSelected = (GameEnums.HEROES)(Mathf.Abs(lHeroNum % HERO_COUNT));

	}
}
