/*
 * Extension helpers for inclusive range tests, random picks inside a FloatRange, int-based enum
 * flag checks and dropping a vector's height.
 */
using UnityEngine;

public static class FunctionUtil
{
    private static Vector3 VectorZeroY = Vector3.zero;

    /// <summary>
    /// Both bounds are inclusive, so 5 is in range for Min 5 and Max 10.
    /// </summary>
    public static bool IsInRange(this float aValue, FloatRange aRange)
    {
        return aValue >= aRange.Min && aValue <= aRange.Max;
    }

    public static float GetOneInRange(this FloatRange aRange)
    {
        return Random.Range(aRange.Min, aRange.Max);
    }

    public static bool HasFlag(this System.Enum aEnumValue, System.Enum aFlagValue)
    {
        // Both enums go through Convert.ToInt32, so a zero flag always matches.
        int lValueValue = System.Convert.ToInt32(aEnumValue);
        int lFlagValue = System.Convert.ToInt32(aFlagValue);
        return (lValueValue & lFlagValue) == lFlagValue;
    }

    public static int FlagsCount(this System.Enum aEnumValue)
    {
        int lValue = System.Convert.ToInt32(aEnumValue);
        int lCount = 0;
        for (int i = 0; i < 32; ++i)
        {
            if ((lValue & (1 << i)) > 0)
            {
                ++lCount;
            }
        }
        return lCount;
    }

    /// <summary>
    /// Fills a shared static vector whose y is never assigned and so stays 0; returning the struct
    /// hands back a copy.
    /// </summary>
    public static Vector3 ToZeroY(this Vector3 aVector)
    {
        VectorZeroY.x = aVector.x;
        VectorZeroY.z = aVector.z;
        return VectorZeroY;
    }
}
