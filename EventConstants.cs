/// <summary>
/// The names of the events the game sends through Messenger.
/// </summary>
public static class EventConstants
{
	public const string HERO_SELECTOR_HERO_CHANGED = "HERO_SELECTOR_HERO_CHANGED";
	public const string LOCALIZED_CHANGED = "LOCALIZED_CHANGED";
	public const string SWIPE_LEFT = "SWIPE_LEFT";
	public const string SWIPE_RIGHT = "SWIPE_RIGHT";
	public const string BOSS_SHIELD_UP = "BOSS_SHIELD_UP";
	public const string BOSS_SHIELD_DOWN = "BOSS_SHIELD_DOWN";
	public const string KILL_COMPASS = "KILL_COMPASS";
}
