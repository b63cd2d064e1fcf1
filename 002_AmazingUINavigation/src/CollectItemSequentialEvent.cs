/*
 * Keeps quest items appearing one after another near the first player. SpawnItem places one within
 * radius and hooks up both actions. A pickup adds to collectedItens and spawns the next item until
 * quantity is reached. An item that despawns without being picked up is replaced. After the timer
 * or the target, items are despawned and the result is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CollectItemSequentialEvent : BaseEvent
{
    public int quantity = 15;
    public QuestItem questItem;
    public int collectedItens;
    public float radius = 4;
    List<QuestItem> items = new List<QuestItem>();
    public float customDespawnTime;
    private UnityEngine.Events.UnityAction onEventAction;
    private UnityEngine.Events.UnityAction onDespawnAction;

    public override IEnumerator InternalPlay()
    {
        elapsedTime = 0;
        collectedItens = 0;

        yield return base.InternalPlay();
        yield return InitializeEventUI();



        onEventAction = new UnityEngine.Events.UnityAction(() =>
        {
            collectedItens++;
            // This guard stops an item from appearing after the final pickup. With quantity 15,
            // the 15th pickup spawns nothing.
            if (collectedItens < quantity)
            { SpawnItem(); }

        });

        // A despawned item is replaced at once, so there is an item to chase while the event runs.
        onDespawnAction = new UnityEngine.Events.UnityAction(() =>
        {
            SpawnItem();
        });

        SpawnItem();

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




        // Items are despawned before the result; the despawn listener is removed first so SpawnItem
        // does not spawn a new item.
        foreach (var item in items)
        {
            if (item != null) { item.onDespawn.RemoveListener(onDespawnAction); item.DespawnFunc(); }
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
        items.Clear();

        uiManager.eventUi.gameObject.SetActive(false);


    }
    public override string GetEventStatusText()
    {
        string specDescription = $"{GetEventHeaderText()} \n{HighlightText($"{collectedItens}/{quantity}")}";

        return specDescription;
    }


    private void SpawnItem()
    {
        // Always centred on playerList[0], so items appear around the first player only.
        var item = GameObject.Instantiate(questItem, GameManager.Instance.GetRandomGroundPosition(PlayersManager.Instance.playerList[0].center.position, radius, true), Quaternion.identity);
        // A zero customDespawnTime falls back to twice eventTime. For example, a 30 s event gives
        // 60.
        item.Initialize(customDespawnTime == 0 ? eventTime * 2 : customDespawnTime);
        item.onGetItem.AddListener(onEventAction);
        item.onDespawn.AddListener(onDespawnAction);
        items.Add(item);
    }
}
