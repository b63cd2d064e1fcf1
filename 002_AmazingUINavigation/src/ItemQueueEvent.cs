/*
 * A collect-and-deliver event. It places a basket at a random entry of basketSpawnPositions,
 * creates one ItemQueue per player and scatters maxQuantity collectible items around the basket.
 * The basket's OnScoreQueue adds each delivered amount to collectedItens, and the event is won
 * once that total reaches quantity before the timer ends. In either outcome it then despawns
 * leftover items, destroys the queues and despawns the basket.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class ItemQueueEvent : BaseEvent
{
    [Header("ItemQueueEvent")]

    public ItemQueueBasket itemQueueBasketPrefab;
    public Vector2 basketSpawnPosition;

    public List<Vector2> basketSpawnPositions = new List<Vector2>();
  

    [Space(5)]
    public ItemQueue itemQueuePrefab;


    public ItemQueueFollower questItem;
    public float itemMinSpawnRadius = 4;
    public float itemMaxSpawnRadius = 10;

    public int quantity = 15;
    public int maxQuantity = 40;
    public int collectedItens = 0;

    ItemQueueBasket itemBasket;
    List<QuestItem> items = new List<QuestItem>();



    List<ItemQueue> itemQueues;

    public override IEnumerator InternalPlay()
    {
        // basketSpawnPosition is overwritten with a random list entry on every run.
        basketSpawnPosition = basketSpawnPositions.GetRandomElement();

        elapsedTime = 0;
        collectedItens = 0;
        yield return base.InternalPlay();

        yield return InitializeEventUI();

        UnityAction<int> scoreAction = (int value) =>
        {
            collectedItens += value;
        };

        itemBasket = GameObject.Instantiate(itemQueueBasketPrefab, basketSpawnPosition, Quaternion.identity);
            // A new UnityEvent replaces the prefab's, so scoreAction is its only listener.
            itemBasket.OnScoreQueue = new UnityEvent<int>();
            itemBasket.OnScoreQueue.AddListener(scoreAction);

        


        itemQueues = new List<ItemQueue>();

        if (Singleton<PlayersManager>.Instance)
        {
            foreach(Player player in Singleton<PlayersManager>.Instance.playerList)
            {
                ItemQueue item = GameObject.Instantiate(itemQueuePrefab, player.transform.position, Quaternion.identity);
                item.Setup(player);
                itemQueues.Add(item);

            }
        }



        // Spawns maxQuantity items, which exceeds what is needed (40 against 15 by default). Each
        // is placed between itemMinSpawnRadius and itemMaxSpawnRadius from the basket, is handed
        // every player's queue and receives eventTime through Initialize.
        for (int i = 0; i < maxQuantity; i++)
        {


            Vector3 itemSpawnPosition = Singleton<GameManager>.Instance.GetRandomGroundPosition(basketSpawnPosition, itemMaxSpawnRadius, itemMinSpawnRadius);

            ItemQueueFollower questItemInGame = GameObject.Instantiate(questItem, itemSpawnPosition, Quaternion.identity);

            questItemInGame.SetupReference(itemQueues);

            questItemInGame.Initialize(eventTime);
            items.Add(questItemInGame);
        }

        while (elapsedTime < eventTime)
        {
            elapsedTime += Time.deltaTime;

            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            // The loop ends on the frame the total reaches quantity. A delivery worth more than
            // one can push collectedItens past quantity.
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



        foreach (QuestItem item in items)
        {

            if(item != null)
                item.DespawnFunc();
            
        }

        items.Clear();

        // The queues were created per player in this run and are destroyed here, then the list is
        // dropped.
        if (itemQueues != null && itemQueues.Count > 0)
        {
            foreach(ItemQueue itemQueue in itemQueues)
            {
                GameObject.Destroy(itemQueue.gameObject);
                
            }
        }

        itemQueues = null;

        if (itemBasket)
        {
            itemBasket.Despawn();
        }

        uiManager.eventUi.gameObject.SetActive(false);
    }

    public override string GetEventHeaderText()
    {
        // eventText is localized as a format string that receives the target quantity and the
        // localized name stored under "Events/" plus the questItem prefab's name.
        return string.Format(LocalizationManager.GetTranslation(eventText), quantity, LocalizationManager.GetTranslation("Events/" + questItem.name));
    }

    public override string GetEventStatusText()
    {
        return $"{GetEventHeaderText()} \n" + HighlightText(string.Format("{0}/{1}", collectedItens, quantity));
    }
}
