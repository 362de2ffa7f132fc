/*
 * Fixed table of daily bonus rewards, built by initialize and read by index.
 */
using System.Collections.Generic;

public class DailyBonusItem
{
    public int cost;
    public string prizeType;
    public int prizeValue;
}

public static class DailyBonusInventory
{
    static List<DailyBonusItem> items;

    public static void initialize()
    {
        items = new List<DailyBonusItem>
        {
            new DailyBonusItem { cost = 3, prizeType = "coins", prizeValue = 500 },
            new DailyBonusItem { cost = 5, prizeType = "coins", prizeValue = 1000 },
            new DailyBonusItem { cost = 7, prizeType = "coins", prizeValue = 2500 },
            new DailyBonusItem { cost = 4, prizeType = "cosmicBox", prizeValue = 1 }
        };
    }

    public static DailyBonusItem getDailyBonus(int index)
    {
        // Call initialize first. Indexes past the end clamp to the last entry: index 9 gives
        // Min(9, 3) = 3, the cosmic box.
        return items[System.Math.Min(index, items.Count - 1)];
    }
}
