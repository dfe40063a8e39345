/*
 * Groups the game's enums with static lookups that turn a customization part, element or hero
 * element into name strings and give the highest map level per element. The lookups switch on enum
 * members, not their int values, so reordering members leaves their results unchanged. The
 * per-element level ids are bit flags that can be combined and counted with FlagsCount.
 */
using BelmeZa;
using UnityEngine;

public class GameEnums{

    /// <summary>
    /// Holds 4, the int value of FXIntensity.DASH_TRAIL; being an instance field it needs a
    /// GameEnums object to read.
    /// </summary>
    public int MAX_WATER_LEVEL = (int)GameEnums.FXIntensity.DASH_TRAIL;

    /// <summary>
    /// Unlisted values, COUNT included, reach the default, which appends the enum name: COUNT gives
    /// "ERROR_GetCustomizationPartNameCOUNT". FOOT has no left counterpart in the enum and maps to
    /// a single name.
    /// </summary>
    public static string GetCustomizationPartName(CUSTOMIZATION_PART aPartId)
    {
        switch (aPartId)
        {
            case CUSTOMIZATION_PART.LEFT_FOREARM:
                return "LowArm_L";
            case CUSTOMIZATION_PART.LEFT_LEG:
                return "LowLeg_L";
            case CUSTOMIZATION_PART.LEFT_THIGH:
                return "HighLeg_L";
            case CUSTOMIZATION_PART.LEFT_UPPER_ARM:
                return "HighArm_L";
            case CUSTOMIZATION_PART.RIGHT_FOREARM:
                return "LowArm_R";
            case CUSTOMIZATION_PART.RIGHT_LEG:
                return "LowLeg_R";
            case CUSTOMIZATION_PART.RIGHT_THIGH:
                return "HighLeg_R";
            case CUSTOMIZATION_PART.RIGHT_UPPER_ARM:
                return "HighArm_R";
            case CUSTOMIZATION_PART.FOOT:
                return "Foot_R";
            default:
                return "ERROR_GetCustomizationPartName" + aPartId.ToString();
        }
    }

    /// <summary>
    /// BLACKSMITH and RUINED_CITY have no case and fall to the default, which returns the same
    /// string as FIRE.
    /// </summary>
    public static string GetHeroNameByElement(ELEMENTS aElement)
    {
        switch (aElement)
        {
            case ELEMENTS.FIRE:
                return "Master_Fire";
            case ELEMENTS.WATER:
                return "Master_Water";
            case ELEMENTS.JUNGLE:
                return "Master_Jungle";
            case ELEMENTS.ICE:
                return "Master_Ice";
            case ELEMENTS.EARTH:
                return "Master_Earth";
            case ELEMENTS.STONE:
                return "Master_Stone";
            default:
                return "Master_Fire";
        }
    }

	/// <summary>
	/// Covers the six main elements; BLACKSMITH and RUINED_CITY reach the final "ERROR" return.
	/// </summary>
	public static string GetLevelName(ELEMENTS m_RegionElementId) 
	{
		switch(m_RegionElementId)
		{
		case ELEMENTS.EARTH:
			return "Earth";	
		case ELEMENTS.FIRE:
			return "Fire";	
		case ELEMENTS.ICE:
			return "Ice";	
		case ELEMENTS.JUNGLE:
			return "Jungle";	
		case ELEMENTS.STONE:
			return "Stone";	
		case ELEMENTS.WATER:
			return "Water";	
		}			

		return "ERROR";
	}

	/// <summary>
	/// RUINED_CITY returns 5, matching the five numbered entries of RUINED_CITY_LEVEL_ID; the other
	/// region elements return 4, matching their four numbered level ids, and BLACKSMITH or any
	/// unlisted value returns 0.
	/// </summary>
	internal static int GetHighestMapLevel(ELEMENTS aElementId)
	{
		switch(aElementId)
		{
		case ELEMENTS.EARTH:
			return 4;		
		case ELEMENTS.FIRE:
			return 4;		
		case ELEMENTS.ICE:
			return 4;		
		case ELEMENTS.JUNGLE:
			return 4;		
		case ELEMENTS.RUINED_CITY:
			return 5;		
		case ELEMENTS.STONE:
			return 4;		
		case ELEMENTS.WATER:
			return 4;		
		}	
		return 0;
	}

    public enum AUDIO
    {
        MUSIC,
        SON
    }

    public enum ATTACK_TYPES
    {
        Normal,
        PowerAttack,
    }

    /// <summary>
    /// Values are explicit, so None stays 0 and each boss keeps its number if members are
    /// reordered.
    /// </summary>
    public enum Boss
    {
        None = 0,
        SkullSpider = 1,
        SkullSlicer = 2,
        SkullScorpio = 3,
        SkullBasher = 4,
        SkullGrinder = 5,
    }

    /// <summary>
    /// Parts take 0 to 8 in order and COUNT is pinned to 9, the part count; adding a part means
    /// raising COUNT by hand.
    /// </summary>
    public enum CUSTOMIZATION_PART
    {
        LEFT_UPPER_ARM = 0,
        LEFT_FOREARM,
        LEFT_THIGH,
        LEFT_LEG,
        FOOT,
        RIGHT_UPPER_ARM,
        RIGHT_FOREARM,
        RIGHT_THIGH,
        RIGHT_LEG,
        COUNT = 9,
    }

    /// <summary>
    /// Bit flags starting at 1 &lt;&lt; 1, so bit 0 is never used: EARTH_01 is 2, EARTH_04 is 16
    /// and EARTH_ENDLESS is 32. EARTH_01 | EARTH_03 gives 10, which FlagsCount counts as 2.
    /// </summary>
    public enum EARTH_LEVEL_ID
    {
        EARTH_01 = 1 << 1,
        EARTH_02 = 1 << 2,
        EARTH_03 = 1 << 3,
        EARTH_04 = 1 << 4,
        EARTH_ENDLESS = 1 << 5
    }

    /// <summary>
    /// FIRE is pinned to 0 and the rest follow in order, so BLACKSMITH is 6 and RUINED_CITY 7; any
    /// int stored for an element depends on this order.
    /// </summary>
    public enum ELEMENTS
    {
        [ERData("", "Fire", typeof(GameObject))] FIRE = 0,
        [ERData("", "Ice", typeof(GameObject))] ICE,
        [ERData("", "Earth", typeof(GameObject))] EARTH,
        [ERData("", "Water", typeof(GameObject))] WATER,
        [ERData("", "Stone", typeof(GameObject))] STONE,
        [ERData("", "Jungle", typeof(GameObject))] JUNGLE,
        [ERData("", "Ekimu", typeof(GameObject))] BLACKSMITH,
        [ERData("", "RuinedCity", typeof(GameObject))] RUINED_CITY,
    }

    /// <summary>
    /// Same bit layout as EARTH_LEVEL_ID.
    /// </summary>
    public enum FIRE_LEVEL_ID
    {
        FIRE_01 = 1 << 1,
        FIRE_02 = 1 << 2,
        FIRE_03 = 1 << 3,
        FIRE_04 = 1 << 4,
        FIRE_ENDLESS = 1 << 5
    }

    /// <summary>
    /// Ordered from 0 to 4, so levels can be compared as ints; MAX_WATER_LEVEL reads DASH_TRAIL's
    /// 4.
    /// </summary>
    public enum FXIntensity
    {
        NONE = 0,
        NORMAL,
        SIGNATURE_ONE_READY,
        SIGANTURE_TWO_READY,
        DASH_TRAIL
    }

    /// <summary>
    /// The three _SPECIAL members carry the same ERData arguments as their base heroes, so only the
    /// enum value tells them apart; LegoExtension.Prepend gives them separate strings. COUNT is 10.
    /// </summary>
    public enum HEROES
    {
        [ERData("Prefabs/Toas", "Tahu", typeof(GameObject))] TAHU_FIRE,
        [ERData("Prefabs/Toas", "Kopaka", typeof(GameObject))] KOPAKA_ICE,
        [ERData("Prefabs/Toas", "Onua", typeof(GameObject))] ONUA_EARTH,
        [ERData("Prefabs/Toas", "Gali", typeof(GameObject))] GALI_WATER,
        [ERData("Prefabs/Toas", "Pohatu", typeof(GameObject))] POHATU_STONE,
        [ERData("Prefabs/Toas", "Lewa", typeof(GameObject))] LEWA_JUNGLE,
        [ERData("Prefabs/Toas", "Ekimu", typeof(GameObject))] EKIMU_BLACKSMITH,
        [ERData("Prefabs/Toas", "Tahu", typeof(GameObject))] TAHU_FIRE_SPECIAL,
        [ERData("Prefabs/Toas", "Kopaka", typeof(GameObject))] KOPAKA_ICE_SPECIAL,
        [ERData("Prefabs/Toas", "Onua", typeof(GameObject))] ONUA_EARTH_SPECIAL,
        COUNT,
    }

    public enum ICE_LEVEL_ID
    {
        ICE_01 = 1 << 1,
        ICE_02 = 1 << 2,
        ICE_03 = 1 << 3,
        ICE_04 = 1 << 4,
        ICE_ENDLESS = 1 << 5
    }

    public enum JUNGLE_LEVEL_ID
    {
        JUNGLE_01 = 1 << 1,
        JUNGLE_02 = 1 << 2,
        JUNGLE_03 = 1 << 3,
        JUNGLE_04 = 1 << 4,
        JUNGLE_ENDLESS = 1 << 5
    }

    /// <summary>
    /// One more numbered level than the other regions, so ENDLESS moves up to 1 &lt;&lt; 6, which
    /// is 64.
    /// </summary>
    public enum RUINED_CITY_LEVEL_ID
    {
        RUINED_CITY_01 = 1 << 1,
        RUINED_CITY_02 = 1 << 2,
        RUINED_CITY_03 = 1 << 3,
        RUINED_CITY_04 = 1 << 4,
        RUINED_CITY_05 = 1 << 5,
        RUINED_CITY_ENDLESS = 1 << 6
    }

    /// <summary>
    /// Every member carries both attributes; the layer string is MainMenu for most, Background for
    /// HERO_SELECTOR_BACKGROUND and PopUp for POP_UP and TERMS_OF_USE.
    /// </summary>
    public enum SCREEN
    {
        [ERData("Screens", "HeroSelector2", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] HERO_SELECTOR,
        [ERData("Screens", "HeroSelector_BG", typeof(GameObject))][EScreenLayerAttribute("Background")] HERO_SELECTOR_BACKGROUND,
        [ERData("Screens", "Hud", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] HUD,
        [ERData("Screens", "LoadingCOMIC", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] LOADING_COMIC,
        [ERData("Screens", "LoadingGENERIC", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] LOADING_GENERIC,
        [ERData("Screens", "LoadingPREGAME", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] LOADING_PREGAME,
        [ERData("Screens", "MapDetailViewEarth", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] MAP_EARTH,
        [ERData("Screens", "MapDetailViewFire", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] MAP_FIRE,
        [ERData("Screens", "MapDetailViewIce", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] MAP_ICE,
        [ERData("Screens", "MapDetailViewJungle", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] MAP_JUNGLE,
        [ERData("Screens", "MapDetailViewStone", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] MAP_STONE,
        [ERData("Screens", "MapDetailViewWater", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] MAP_WATER,
        [ERData("Screens", "MapDetailViewRuinedCity", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] MAP_RUINED_CITY,
        [ERData("Screens", "MapRegion", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] MAP_REGION,
        [ERData("Screens", "ResultScreen", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] RESULT_SCREEN,
        [ERData("Screens", "SettingPage", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] SETTING,
        [ERData("Screens", "HowToPlay", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] HOW_TO_PLAY,
        [ERData("Screens", "Tutorial", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] TUTORIAL,
        [ERData("Screens", "Customization", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] CUSTOMIZATION,
        [ERData("Screens", "PauseMenu", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] PAUSE,
        [ERData("Screens", "WhiteFade", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] WHITE_FADE,
        [ERData("Screens", "TitleScreen", typeof(GameObject))][EScreenLayerAttribute("MainMenu")] TITLE_SCREEN,
        [ERData("Screens", "PopUp", typeof(GameObject))][EScreenLayerAttribute("PopUp")] POP_UP,
        [ERData("Screens", "TermsOfUse", typeof(GameObject))][EScreenLayerAttribute("PopUp")] TERMS_OF_USE,
    }

    public enum STONE_LEVEL_ID
    {
        STONE_01 = 1 << 1,
        STONE_02 = 1 << 2,
        STONE_03 = 1 << 3,
        STONE_04 = 1 << 4,
        STONE_ENDLESS = 1 << 5
    }

    /// <summary>
    /// NONE is 0, the default for an unset field of this type.
    /// </summary>
    public enum TIME_SCALE_SETTER
    {
        NONE = 0,
        GAMEPLAY,       // combat / dancing
        TUTORIAL,
        PAUSE_MENU,
        START_LEVEL,    // indicates it's the start of level, which is the first comic cutscene
    }

    /// <summary>
    /// COUNT follows the seven steps and so equals 7.
    /// </summary>
    public enum TUTORIAL
    {
        BASIC_MOVE = 0,
        BASIC_ATTACK,
        COMBO_STREAK,
        SIGNATURE_MOVE,
        PROTECTOR,
        MASK,
        ORBS,
        COUNT,
    }

    /// <summary>
    /// Same bit layout as EARTH_LEVEL_ID.
    /// </summary>
    public enum WATER_LEVEL_ID
    {
        WATER_01 = 1 << 1,
        WATER_02 = 1 << 2,
        WATER_03 = 1 << 3,
        WATER_04 = 1 << 4,
        WATER_ENDLESS = 1 << 5
    }
}
