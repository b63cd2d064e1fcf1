/*
 * Keeps a minimum number of smoke clouds alive. Every minSpawnDelay seconds it spawns one from the
 * pool if fewer than minSmokeCount are registered. Each spawn picks a horizontal band of the Y
 * range that was not used by the last three spawns and places the cloud at a random point inside
 * it. The spawner subscribes to OnDespawn so that UnregisterSmoke removes the cloud from the
 * count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using Unity.VisualScripting;

public class SwampSmokeGenerator : Singleton<SwampSmokeGenerator>
{
    public SilenceSmoke SmokePrefab;
    /// <summary>
    /// Only one cloud spawns per interval, so a shortfall of three takes three intervals to fill.
    /// </summary>
    public float minSpawnDelay = 8;
    [Min(1)]
    public int minSmokeCount = 5;
    [Min(1)]
    public int sectionsCount = 6;
    public Vector2 spawnXRange;
    public Vector2 spawnYRange;

    public Vector2 waitTime;

    List<SilenceSmoke> activeSmokes = new();
    List<int> sectionOptions = new();
    /// <summary>
    /// Holds the most recently chosen sections, oldest first, capped at three.
    /// </summary>
    List<int> previousSections = new();

    IEnumerator Start()
    {
        previousSections = new();
        sectionOptions = new();

        // The candidate sections 0 to sectionsCount-1 are built once, before the loop starts.
        for (int i = 0; i < sectionsCount; i++) sectionOptions.Add(i);
        while (true)
        {
            if(activeSmokes.Count < minSmokeCount)
            {
                SpawnSmoke();
            }

            yield return new WaitForSeconds(minSpawnDelay);
        }
    }


    void SpawnSmoke()
    {
        Vector2 position = GetSectionPosition();
        SilenceSmoke smoke = SimplePool.Spawn(SmokePrefab.gameObject, position).GetComponent<SilenceSmoke>();
        activeSmokes.Add(smoke);
        smoke.OnDespawn.AddListener((smoke) => UnregisterSmoke(smoke));
    }

    Vector2 GetSectionPosition()
    {
        List<int> options = new();
        foreach (int i in sectionOptions)
        {
            if (!previousSections.Contains(i)) options.Add(i);
        }

        // Options holds section numbers, so index is a section number rather than a position in
        // the list.
        int index = options.GetRandomElement();
        previousSections.Add(index);
        // For example, after sections 4, 1, 5 and 2 the list keeps 1, 5 and 2, which makes section
        // 4 available again.
        if (previousSections.Count > 3) previousSections.RemoveAt(0);

        float sectionHeight = (spawnYRange.y - spawnYRange.x) / sectionsCount;

        // Sections stack upward from spawnYRange.x. With range 0..12 and 6 sections,
        // section 2 covers y 4 to 6.
        float y = spawnYRange.x + sectionHeight * index;
        y += Random.Range(0, sectionHeight);


        return new Vector2(RandomUtils.RandomBetween(spawnXRange), y);
    }

    public void UnregisterSmoke(SilenceSmoke smoke)
    {
        // If a cloud is already gone from the list, a second notification for it changes nothing.
        if (activeSmokes.Contains(smoke)) activeSmokes.Remove(smoke);
    }
}
