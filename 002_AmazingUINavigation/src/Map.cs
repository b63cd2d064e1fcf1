using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of a stage map: the play radius and the trees and special points where enemies can perch.
/// </summary>
public class Map : MonoBehaviour
{
    public float radius = 10f;
    public List<GameObject> trees = new List<GameObject>();
    public List<GameObject> specialPoints = new List<GameObject>();

    /// <summary>
    /// Trees with no active enemy perched on them, in random order.
    /// </summary>
    public List<GameObject> GetRandomTreesWithoutEnemyBehaviour()
    {
        return GetFreePoints(trees);
    }

    public List<GameObject> GetRandomSpecialPointsWithoutEnemyBehaviour()
    {
        return GetFreePoints(specialPoints);
    }

    List<GameObject> GetFreePoints(List<GameObject> points)
    {
        // Perched enemies are parented to their point, and pooled ones are inactive once gone.
        List<GameObject> free = points.FindAll(p => p != null && p.GetComponentInChildren<Enemy>() == null);
        free.Shuffle();
        return free;
    }
}
