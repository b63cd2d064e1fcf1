using System.Collections.Generic;

/// <summary>
/// List helpers used across the game. The shuffle, the random pick and the id come from
/// ListExtensions, RandomUtils and UniqueIDsManager, so each rule lives in one place.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Returns a random element, or the default value (null for objects) when the list is empty.
    /// </summary>
    public static T GetRandomElement<T>(this List<T> list)
    {
        if (list == null || list.Count == 0) return default;
        return RandomUtils.FromArray(list);
    }

    public static void Shuffle<T>(this List<T> list)
    {
        list.ZShuffle();
    }

    public static string GetRandomID()
    {
        return UniqueIDsManager.GetUniqueID();
    }
}
