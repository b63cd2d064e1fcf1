using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Wave event: kill quantity enemies of the event's kind before the time runs out. A burst spawns
/// at the start, then spawnQuantity more every spawnRate seconds.
/// </summary>
[System.Serializable]
public class KillEnemiesEvent : BaseEvent
{
    public PokemonScriptable enemy;
    public int quantity = 30;
    public int initalBurst = 10;
    public int spawnQuantity = 2;
    public float spawnRate = 1f;
    public int killedEnemies;

    public override IEnumerator InternalPlay()
    {
        elapsedTime = 0;
        killedEnemies = 0;

        yield return base.InternalPlay();
        yield return InitializeEventUI();

        // Any kill of the event's kind counts, whether or not the event spawned it.
        UnityAction<Enemy> onKilledEnemy = killed =>
        {
            if (killed.actorInfo == enemy) killedEnemies++;
        };
        Singleton<GameManager>.Instance.onKilledEnemy.AddListener(onKilledEnemy);

        Singleton<GameManager>.Instance.BurstEnemies(initalBurst, enemy);
        float spawnTimer = 0;

        while (elapsedTime < eventTime)
        {
            elapsedTime += Time.deltaTime;
            spawnTimer += Time.deltaTime;
            if (spawnTimer >= spawnRate)
            {
                spawnTimer -= spawnRate;
                Singleton<GameManager>.Instance.BurstEnemies(spawnQuantity, enemy);
            }

            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            if (killedEnemies >= quantity)
            {
                elapsedTime = eventTime;
            }
            yield return null;
        }

        Singleton<GameManager>.Instance.onKilledEnemy.RemoveListener(onKilledEnemy);

        if (killedEnemies < quantity)
        {
            HandleDefeat();
        }
        else
        {
            yield return VictoryFeedback();

            HandleVictory();
        }

        uiManager.eventUi.gameObject.SetActive(false);
    }

    public override string GetEventHeaderText()
    {
        // Format arguments are the goal count and the translated enemy name.
        return string.Format(I2.Loc.LocalizationManager.GetTranslation(eventText), quantity, I2.Loc.LocalizationManager.GetTranslation(enemy.NameKey));
    }

    public override string GetEventStatusText()
    {
        return $"{GetEventHeaderText()} \n{HighlightText($"{killedEnemies}/{quantity}")}";
    }
}
