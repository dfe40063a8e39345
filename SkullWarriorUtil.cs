using UnityEngine;
using System.Collections.Generic;

public static class SkullWarriorUtil
{
    public static List<SkullWarriorBase> SkullWarriors = new List<SkullWarriorBase>();

    /// <summary>
    /// The enum is keyed by its ToString name, so an enum value and a string with the same text
    /// refer to the same entry.
    /// </summary>
    public static void AddFX(this Dictionary<string, PlayingFX> aDictionary, System.Enum aId, PlayingFX aFX)
    {
        AddFX(aDictionary, aId.ToString(), aFX);
    }

    public static void AddFX(this Dictionary<string, PlayingFX> aDictionary, string aId, PlayingFX aFX)
    {
        // An existing entry is returned to the pool before adding, because Add would throw on a
        // duplicate key and the old effect would be left outside the pool.
        if (aDictionary.ContainsKey(aId))
        {
            DisposeFX(aDictionary, aId);
        }

        aDictionary.Add(aId, aFX);
    }

    public static void DisposeFX(this Dictionary<string, PlayingFX> aDictionary, System.Enum aId)
    {
        DisposeFX(aDictionary, aId.ToString());
    }

    public static void DisposeFX(this Dictionary<string, PlayingFX> aDictionary, string aId)
    {
        // A missing key does nothing.
        if (aDictionary.ContainsKey(aId))
        {
            FXManager.Instance.AddToPool(aDictionary[aId].gameObject);
            aDictionary.Remove(aId);
        }
    }

    public static void DisposeAllFX(this Dictionary<string, PlayingFX> aDictionary)
    {
        foreach (var _fx in aDictionary.Values)
        {
            FXManager.Instance.AddToPool(_fx.gameObject);
        }

        // Clearing waits until after the loop because changing the dictionary while enumerating it
        // throws.
        aDictionary.Clear();
    }
}
