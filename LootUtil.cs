/*
 * Drop-table helpers: ApplyComboBonus shifts an index range by combo stage, and GetOneInRange
 * picks a random entry within it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LootUtil
{
    public static LootManager.DropTableEntry GetOneInRange(this List<LootManager.DropTableEntry> aDropTable, LootManager.DropTableRange aRange)
    {
        if (aDropTable.Count <= 0)
        {
            return null;
        }

        // Max + 1 makes Max inclusive for integer Random.Range; indices past the table clamp, so
        // range 3..9 on five entries gives index 4 for high rolls.
        int lLootIndex = Mathf.Clamp(Random.Range(aRange.Min, aRange.Max + 1), 0, aDropTable.Count - 1);

        return aDropTable[lLootIndex];
    }

    public static LootManager.DropTableRange ApplyComboBonus(this LootManager.DropTableRange aRange, LootManager.ComboBonus aBonus, int mComboCount)
    {
        LootManager.DropTableRange lRange = new LootManager.DropTableRange();
        lRange.Min = aRange.Min;
        lRange.Max = aRange.Max;

        // Integer division counts whole stages, so 7 combos at 3 per stage gives 2.
        int lCombo = mComboCount / aBonus.ComboCountPerStage;

        lRange.Min += (int)(aBonus.MinRangeIncrementPerStage * lCombo);
        lRange.Max += (int)(aBonus.MaxRangeIncrementPerStage * lCombo);

        return lRange;
    }
}
