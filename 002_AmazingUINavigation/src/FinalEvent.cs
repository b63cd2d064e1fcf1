/*
 * Runs the timed final event around one crystal spawned at a fixed position, whose onFinish sets a
 * local flag. The timer is frozen while players stand on the unfinished crystal, and the loop
 * exits early once the flag is set. Victory records save counters and starts the final battle.
 * Defeat also ends the game as lost.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class FinalEvent : BaseEvent
{
    public FinalEventCrystal eventCrystalPrefab;
    public Vector2 position;
    public override IEnumerator InternalPlay()
    {
        bool eventComplete = false;
        elapsedTime = 0;
        
        yield return base.InternalPlay();
        yield return InitializeEventUI(true, 0, "0s");

        UnityAction a = new UnityAction(() =>
        {
            eventComplete = true;
        });

        FinalEventCrystal e = UnityEngine.Object.Instantiate(eventCrystalPrefab, (Vector3)position, Quaternion.identity);
        e.onFinish.AddListener(a);

        while (elapsedTime < eventTime)
        {
            // Once the crystal has finished, the pause is skipped so the loop reaches its early
            // exit.
            if (e.playerList.Count > 0 && !eventComplete)
            {
                yield return null;
                continue;
            }

            elapsedTime += Time.deltaTime;
            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            if (eventComplete)
            {
                elapsedTime = eventTime;
            }

            yield return null;
        }

        if (!eventComplete)
        {
            HandleDefeat();
        }
        else
        {
            HandleVictory();
            Singleton<FinalStageMap>.Instance.StartFinalBattle();
        }

        e.Despawn();
        uiManager.eventUi.gameObject.SetActive(false);
    }

    public override void HandleDefeat()
    {
        Singleton<GameManager>.Instance.FinishGame(false);
        base.HandleDefeat();
    }

    public override void HandleVictory()
    {
        completed = true;
        // The per-event value is read before it is incremented, so UniqueEvents grows only on the
        // first win for this eventID.
        int a = SaveManager.LoadInt("event_" + eventID, 0);
        SaveManager.AddInt("event_" + eventID, 1);
        if (a == 0)
            SaveManager.AddInt("UniqueEvents", 1);

        SaveManager.AddInt("EventWinCount", 1);
    }
}
