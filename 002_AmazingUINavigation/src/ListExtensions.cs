/*
 * Shuffles a list in place by Fisher–Yates. Each slot, working back from the end, is swapped with
 * a random index at or before it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    public static void ZShuffle<T>(this IList<T> list)
    {
        var count = list.Count;
        while (count > 1) {
            count--;
            var k = Random.Range(0, count + 1);
            (list[k], list[count]) = (list[count], list[k]);
        }
    }
}
