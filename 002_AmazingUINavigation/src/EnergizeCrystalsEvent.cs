/*
 * Runs a timed event in which crystals spawned at configured positions must each finish charging
 * before time runs out. InternalPlay resets its counters and waits for the base setup and the
 * event UI. It then spawns one crystal per position, and each crystal's onFinish raises a shared
 * points counter. The timer advances only while no crystal has players on it. Defeat or victory is
 * chosen from the count, then all crystals are despawned and the event UI is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class EnergizeCrystalsEvent : BaseEvent
{
    public EventCrystal eventCrystalPrefab;
    public List<Vector2> positions = new List<Vector2>();
    public int quantity = 5;
    public int points;
    private List<EventCrystal> eventCrystals = new();
    public override IEnumerator InternalPlay()
    {
        elapsedTime = 0;
        points = 0;
        // quantity is overwritten with the number of positions, so its serialized value has no
        // effect and every position gets one crystal.
        quantity = positions.Count;
        eventCrystals.Clear();

        yield return base.InternalPlay();
        yield return InitializeEventUI(true, 0, "0s");

        UnityAction a = new UnityAction(() =>
        {
            points++;
        });

        for (int i = 0; i < quantity; i++)
        {
            EventCrystal e = Object.Instantiate(eventCrystalPrefab, (Vector3)positions[i], Quaternion.identity);
            e.onFinish.AddListener(a);
            eventCrystals.Add(e);
        }

        while (elapsedTime < eventTime)
        {
            // While any player stands on any crystal, the timer is paused and the status text is
            // not refreshed.
            if (eventCrystals.Any(x => x.playerList.Count > 0))
            {
                yield return null;
                continue;
            }

            elapsedTime += Time.deltaTime;
            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            if (points >= quantity)
            {
                // Setting elapsedTime to eventTime ends the loop at the next check, so a win does
                // not wait for the full timer.
                elapsedTime = eventTime;
            }

            yield return null;
        }

        if (points < quantity)
        {
            HandleDefeat();
        }
        else
        {
            yield return VictoryFeedback(2f);
            HandleVictory();
        }

        foreach (var item in eventCrystals)
        {
            item.Despawn();
        }

        uiManager.eventUi.gameObject.SetActive(false);
    }

    public override string GetEventStatusText()
    {
        return GetEventHeaderText() + " \n" + HighlightText(string.Format("{0}/{1}", points, quantity));
    }
}
