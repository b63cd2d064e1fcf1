/*
 * Serializable wave data with events, bosses and enemy lists, plus a weighted enemy picker and a
 * spawn rate scaled by the stage.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Wave
{
    [SerializeReference] public ClimaticEvent climaticEvent;
    [SerializeReference] public List<BaseEvent> waveEvents = new();
    public List<BossEnemy> bossList = new();
    public List<WaveEnemy> burstInicialEnemies = new();
    public List<WaveEnemy> enemies = new();
    public float spawnRate = 1f;
    public WavePassType wavePassType;
    public int killedMonstersInWave;
    public int killedMonstersRequisite;

    public WaveEnemy GetEnemy()
    {
        // Weighted pick: with probabilities 0.2 and 0.5, a roll of 0.6 returns the second enemy,
        // and a roll at or above the total of 0.7 returns null.
        float randomValue = Random.value;
        float sum = 0f;

        for (int i = 0; i < enemies.Count; i++)
        {
            sum += enemies[i].probability;
            if (randomValue < sum)
                return enemies[i];
        }
        return null;
    }

    public float GetSpawnRate()
    {
        float stageMultiplier = 1f;

        if (Singleton<GameManager>.Instance)
        {
            // The multiplier applies only when a GameManager instance exists; otherwise the base
            // rate is returned.
            stageMultiplier = Singleton<GameManager>.Instance.stage.stageStatus.SpawnRateMultiplier.Value;
        }

        return spawnRate * stageMultiplier;
    }
}
