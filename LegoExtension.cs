/*
 * Maps each hero to a name string; the _SPECIAL heroes get an _Exclusive suffix, while
 * EKIMU_BLACKSMITH, COUNT and any other unlisted value return the fire hero's string.
 */
using BelmeZa;

public static class LegoExtension {

	public static string Prepend(this GameEnums.HEROES aHero)
	{
		switch(aHero)
		{
		case GameEnums.HEROES.TAHU_FIRE:
			return "Master_Fire";
		case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
			return "Master_Fire_Exclusive";
		case GameEnums.HEROES.GALI_WATER:
			return "Master_Water";
		case GameEnums.HEROES.LEWA_JUNGLE:
			return "Master_Jungle";
		case GameEnums.HEROES.KOPAKA_ICE :
			return "Master_Ice";
		case GameEnums.HEROES.KOPAKA_ICE_SPECIAL :
			return "Master_Ice_Exclusive";
		case GameEnums.HEROES.ONUA_EARTH:
			return "Master_Earth";
		case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
			return "Master_Earth_Exclusive";
		case GameEnums.HEROES.POHATU_STONE:
			return "Master_Stone";
		// EKIMU_BLACKSMITH has its own case yet returns the same string as the default.
		case GameEnums.HEROES.EKIMU_BLACKSMITH:
			return "Master_Fire";
		default:
			return "Master_Fire";
		}
	}
}
