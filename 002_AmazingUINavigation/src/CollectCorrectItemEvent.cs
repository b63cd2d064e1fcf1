/*
 * Spawns maxQuantity leaves at random spots around (2,0,0) and flags the first correctQuantity of
 * them as correct. Each leaf's onGetCorrect adds to collectedItens. The countdown ends early once
 * quantityToWin is reached. The outcome is then handled, all leaves are despawned and the UI is
 * hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CollectCorrectItemEvent : BaseEvent
{
    public int quantityToWin = 3;
    public EventLeaves questItem;
    public int collectedItens;

    public int maxQuantity = 30;
    public int correctQuantity = 6;



    List<EventLeaves> items = new List<EventLeaves>();
    public override IEnumerator InternalPlay()
    {
        elapsedTime = 0;
        collectedItens = 0;

        yield return base.InternalPlay();
        yield return InitializeEventUI();

        var onEventComplete = new UnityEngine.Events.UnityAction(() => { collectedItens++; });
        items.Clear();
        for (int i = 0; i < maxQuantity; i++)
        {
            var item = GameObject.Instantiate(questItem, GameManager.Instance.GetRandomPosition(Vector3.right * 2,20,false), Quaternion.identity);
            items.Add(item);
            item.onGetCorrect.AddListener(onEventComplete);
        }
        // Positions are random, so flagging the first ones still scatters the correct leaves. This
        // requires correctQuantity <= maxQuantity, or else items[i] is out of range.
        for (int i = 0; i < correctQuantity; i++)
        {
            items[i].correct = true;
        }


        while (elapsedTime < eventTime)
        {
            elapsedTime += Time.deltaTime;
            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            if (collectedItens >= quantityToWin)
            {
                elapsedTime = eventTime;
            }
            yield return null;
        }


        if (collectedItens < quantityToWin)
        {
            HandleDefeat();
        }
        else
        {
            yield return VictoryFeedback();

            HandleVictory();
        }

        // Leftover leaves stay on the map during victory feedback and are despawned only
        // afterwards.
        foreach (var item in items)
        {
            if (item != null) { item.DespawnFunc(); }
        }
        items.Clear();

        uiManager.eventUi.gameObject.SetActive(false);


    }

    public override string GetEventHeaderText()
    {
        // The translation of eventText is filled with {0} = quantityToWin and {1} = the item name,
        // which is localized under the key "Events/" plus the prefab name.
        var eventHeaderTrashText = string.Format(I2.Loc.LocalizationManager.GetTranslation(eventText), quantityToWin, I2.Loc.LocalizationManager.GetTranslation("Events/" + questItem.name));
        return eventHeaderTrashText;
    }
    public override string GetEventStatusText()
    {
        string specDescription = $"{GetEventHeaderText()} \n{HighlightText($"{collectedItens}/{quantityToWin}")}";

        return specDescription;
    }
}
