/*
 * Random-pick helpers built on UnityEngine.Random. The integer overload of Random.Range excludes
 * its maximum, so the returned index always lies between 0 and Count-1. An empty collection gives
 * Random.Range(0, 0), which returns 0, and indexing it then throws.
 */
using System.Collections.Generic;
using UnityEngine;


public static class RandomUtils
{
    public static T FromArray<T>(T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }
    
    public static T FromArray<T>(List<T> array)
    {
        return array[Random.Range(0, array.Count)];
    }
    
    public static int ArrayIndex<T>(T[] array)
    {
        return Random.Range(0, array.Length);
    }
    
    public static int ArrayIndex<T>(List<T> array)
    {
        return Random.Range(0, array.Count);
    }

    public static bool ExBool(float chanceOfTrue = 0.5f)
    {
        // Uses <=, so a chanceOfTrue of 1 always returns true.
        return Random.Range(0f, 1f) <= chanceOfTrue;
    }

    public static float RandomBetween(this Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }
}
