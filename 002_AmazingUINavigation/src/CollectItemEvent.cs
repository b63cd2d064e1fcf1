/*
 * Scatters maxQuantity quest items at random map ground positions. Each item is initialized with
 * eventTime and wired so that its onGetItem adds to collectedItens. The countdown runs until
 * eventTime or until quantity items are collected. Defeat or victory follows, then remaining items
 * are despawned and the UI is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CollectItemEvent : BaseEvent
{
    public int quantity = 15;
    public int maxQuantity = 40;
    public QuestItem questItem;
    public int collectedItens;
    List<QuestItem> items = new List<QuestItem>();
    public override IEnumerator InternalPlay()
    {
        elapsedTime = 0;
        collectedItens = 0;

        yield return base.InternalPlay();
        yield return InitializeEventUI();

        var onEventComplete = new UnityEngine.Events.UnityAction(() => { collectedItens++; });
        // Spawning more than needed gives slack: with the defaults, 15 of the 40 items win.
        for (int i = 0; i < maxQuantity; i++)
        {
            var item = GameObject.Instantiate(questItem, GameManager.Instance.GetRandomMapGroundPosition(), Quaternion.identity);
            // Each item gets the event's full duration as its initialization value.
            item.Initialize(eventTime);
            item.onGetItem.AddListener(onEventComplete);
            items.Add(item);
        }


        while (elapsedTime < eventTime)
        {
            elapsedTime += Time.deltaTime;
            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            if (collectedItens >= quantity)
            {
                elapsedTime = eventTime;
            }
            yield return null;
        }


        if (collectedItens < quantity)
        {
            HandleDefeat();
        }
        else
        {
            yield return VictoryFeedback();

            HandleVictory();
        }

        foreach (var item in items)
        {
            if (item != null) { item.DespawnFunc(); }
        }
        items.Clear();

        uiManager.eventUi.gameObject.SetActive(false);


    }

    public override string GetEventHeaderText()
    {
        // The translation of eventText is filled with {0} = quantity and {1} = the item name,
        // which is localized under the key "Events/" plus the prefab name.
        var eventHeaderTrashText = string.Format(I2.Loc.LocalizationManager.GetTranslation(eventText), quantity, I2.Loc.LocalizationManager.GetTranslation("Events/" + questItem.name));
        return eventHeaderTrashText;
    }
    public override string GetEventStatusText()
    {
        string specDescription = $"{GetEventHeaderText()} \n{HighlightText($"{collectedItens}/{quantity}")}";

        return specDescription;
    }
}
