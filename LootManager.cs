/// <summary>
/// The loot's drop tables: entries sorted by value, the index window a drop picks in, and how the
/// combo widens that window.
/// </summary>
public class LootManager
{
	[System.Serializable]
	public class DropTableEntry
	{
	}

	[System.Serializable]
	public class DropTableRange
	{
		public int Min;
		public int Max;
	}

	[System.Serializable]
	public class ComboBonus
	{
		public int ComboCountPerStage;
		public float MinRangeIncrementPerStage;
		public float MaxRangeIncrementPerStage;
	}
}
