/// <summary>
/// Tracks five bosses with two public flags each: whether the boss has been killed and whether its
/// token has been seen. All flags start false. HasSeenEveryoneToken and HasKillEveryone AND the
/// five flags of one kind together, so any single false flag gives false. HasKill and SetKill map a
/// GameEnums.Boss value to its kill flag, with SkullSpider mapping to the LordSpider flag and
/// SkullScorpio to the Scorpio flag. Any other enum value reads as not killed, and setting it
/// changes nothing. Token flags are set only individually or all at once through
/// SetEveryoneTokenAsSeen.
/// </summary>
public class BossKillHeroInfo
{
	public bool mHasKilledLordSpider = false;
	public bool mHasSeenLordSpiderToken = false;
	
	public bool mHasKilledSkullSlicer = false;
	public bool mHasSeenSkullSlicerToken = false;
	
	public bool mHasKilledScorpio = false;
	public bool mHasSeenScorpioToken = false;
	
	public bool mHasKilledSkullBasher = false;
	public bool mHasSeenSkullBasherToken = false;
	
	public bool mHasKilledSkullGrinder = false;
	public bool mHasSeenSkullGrinderToken = false;
	
	
	public BossKillHeroInfo()
	{
		
	}
	
	public bool HasSeenEveryoneToken()
	{
		bool lReturnValue = true;
		
		lReturnValue = lReturnValue && mHasSeenLordSpiderToken;
		lReturnValue = lReturnValue && mHasSeenSkullSlicerToken;
		lReturnValue = lReturnValue && mHasSeenScorpioToken;
		lReturnValue = lReturnValue && mHasSeenSkullBasherToken;
		lReturnValue = lReturnValue && mHasSeenSkullGrinderToken;
		
		return lReturnValue;
	}
	
	public void SetEveryoneTokenAsSeen()
	{
		mHasSeenLordSpiderToken = true;
		mHasSeenSkullSlicerToken = true;
		mHasSeenScorpioToken = true;
		mHasSeenSkullBasherToken = true;
		mHasSeenSkullGrinderToken = true;
	}
	
	public bool HasKillEveryone()
	{
		bool lReturnValue = true;
		
		lReturnValue = lReturnValue && mHasKilledLordSpider;
		lReturnValue = lReturnValue && mHasKilledSkullSlicer;
		lReturnValue = lReturnValue && mHasKilledScorpio;
		lReturnValue = lReturnValue && mHasKilledSkullBasher;
		lReturnValue = lReturnValue && mHasKilledSkullGrinder;
		
		return lReturnValue;
	}
	
	public bool HasKill(GameEnums.Boss aBoss)
	{
		switch(aBoss)
		{
		case GameEnums.Boss.SkullSpider:
			return mHasKilledLordSpider;
		case GameEnums.Boss.SkullSlicer:
			return mHasKilledSkullSlicer;
		case GameEnums.Boss.SkullScorpio:
			return mHasKilledScorpio;
		case GameEnums.Boss.SkullBasher:
			return mHasKilledSkullBasher;
		case GameEnums.Boss.SkullGrinder:
			return mHasKilledSkullGrinder;
		default:
			return false;
		}
	}
	
	public void SetKill(GameEnums.Boss aBoss)
	{
		switch(aBoss)
		{
		case GameEnums.Boss.SkullSpider:
			mHasKilledLordSpider = true;
			break;
		case GameEnums.Boss.SkullSlicer:
			mHasKilledSkullSlicer = true;
			break;
		case GameEnums.Boss.SkullScorpio:
			mHasKilledScorpio = true;
			break;
		case GameEnums.Boss.SkullBasher:
			mHasKilledSkullBasher = true;
			break;
		case GameEnums.Boss.SkullGrinder:
			mHasKilledSkullGrinder = true;
			break;
		}
	}
}
