/*
 * Runs a timed basketball challenge. It places one hoop near a random character and quantity balls
 * around it, each tied to that hoop. The hoop's onPoint adds to points, and the loop ends at
 * time-out or once points reach quantity. Each spawned object is then shrunk and destroyed in turn
 * before victory or defeat is decided and the event UI is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class BasketEvent : BaseEvent
{
    public int quantity = 5;

    public BasketHop basketHopPrefab;
    public Basketball basketballPrefab;
    List<GameObject> items = new List<GameObject>();
    public int points;
    public override IEnumerator InternalPlay()
    {
        // These are reset at the start so that values from an earlier run do not carry over.
        items.Clear();
        elapsedTime = 0;
        points = 0;

        yield return base.InternalPlay();
        yield return InitializeEventUI();

        UnityEngine.Events.UnityAction pointFunction = () => { points++; };

        var position = GameManager.Instance.GetRandomPosition(PlayersManager.Instance.GetRandomCharacter().center.position, 3f, false);
        var basket = GameObject.Instantiate(basketHopPrefab, position, Quaternion.identity);
        basket.onPoint.AddListener(pointFunction);
        items.Add(basket.gameObject);
        for (int i = 0; i < quantity; i++)
        {
            var entregable = GameObject.Instantiate(basketballPrefab, GameManager.Instance.GetRandomPosition(position, 5f, true), Quaternion.identity);
            entregable.BasketHop = basket;
            items.Add(entregable.gameObject);
        }

        while (elapsedTime < eventTime)
        {
            elapsedTime += Time.deltaTime;
            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            // Setting elapsedTime to eventTime ends the loop at its next check and skips the time
            // that is left.
            if (points >= quantity)
            {
                elapsedTime = eventTime;
            }
            yield return null;
        }


        foreach (var item in items)
        {
            if (item != null)
            {
                // Each shrink is awaited before the next one starts. With the default 5 balls plus
                // the hoop, that is 6 × 0.15 s = 0.9 s before the result.
                yield return item.transform.DOScale(0, 0.15f).WaitForCompletion();

                GameObject.Destroy(item.gameObject);
            }

        }


        if (points < quantity)
        {
            HandleDefeat();
        }
        else
        {
            yield return VictoryFeedback();

            HandleVictory();
        }
        items.Clear();
        uiManager.eventUi.gameObject.SetActive(false);
    }

    public override string GetEventStatusText()
    {
        string specDescription = $"{GetEventHeaderText()} \n{HighlightText($"{points}/{quantity}")}";

        return specDescription;
    }


}
