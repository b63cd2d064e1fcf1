/*
 * A pick-one event: it spawns each GiftItems prefab near a random player. Picking up the first
 * item leads to victory and picking up the second leads to defeat. A pickup sets a flag that stops
 * the timer loop and starts End on the GameManager, which hides the remaining items and then
 * resolves the outcome. If time runs out with nothing picked, every spawned item is destroyed and
 * neither victory nor defeat is handled.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class GiftEvent : BaseEvent
{
    public override IEnumerator InternalPlay()
    {
        bool eventFired = false;

        elapsedTime = 0;
        InstantiatedGiftItems.Clear();
        yield return base.InternalPlay();

        yield return InitializeEventUI();

        UnityAction firstEventAction = () =>
        {
            eventFired = true;
            Singleton<GameManager>.Instance.StartCoroutine(End(true));
        };

        UnityAction secondEventAction = () =>
        {
            eventFired = true;
            Singleton<GameManager>.Instance.StartCoroutine(End(false));
        };

        for (int i = 0; i < GiftItems.Count; i++)
        {
            GiftItem itemInGame = GameObject.Instantiate(GiftItems[i], Singleton<GameManager>.Instance.GetRandomGroundPosition(Singleton<PlayersManager>.Instance.playerList.GetRandomElement().center.position, 3.5f), Quaternion.identity);

            InstantiatedGiftItems.Add(itemInGame);

            // Only indices 0 and 1 get a listener; any further items in GiftItems spawn with no
            // outcome attached.
            if (i == 0)
            {
                itemInGame.onGetItem.AddListener(firstEventAction);
            }

            if (i == 1)
            {
                itemInGame.onGetItem.AddListener(secondEventAction);
            }
        }

        while (elapsedTime < eventTime)
        {
            elapsedTime += Time.deltaTime;


            UpdateTimerDisplay();

            if (eventFired)
            {
                elapsedTime = eventTime;
            }

            yield return null;
        }


        if (!eventFired)
        {
            foreach(GiftItem item in InstantiatedGiftItems)
            {
                if (item != null)
                {
                    item.Destroyz();
                }
            }
        }

        InstantiatedGiftItems.Clear();

        uiManager.eventUi.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on GameManager, outside InternalPlay. StartCoroutine runs it up to its first yield
    /// immediately, so the copy of InstantiatedGiftItems is taken before InternalPlay clears that
    /// list.
    /// </summary>
    public IEnumerator End(bool win)
    {
        List<GiftItem> itemsToHide = new List<GiftItem>(InstantiatedGiftItems);

        foreach (GiftItem item in itemsToHide)
        {
            // Items already marked activated are skipped. The others shrink one after another, 0.3
            // s each, before being destroyed.
            if (!item.activated)
            {
                item.activated = true;
                yield return item.transform.DOScale(0, 0.3f).WaitForCompletion();
                item.Destroyz();
            }
        }

        yield return new WaitForSeconds(2f);

        if (win)
        {
            yield return VictoryFeedback();
            HandleVictory();
        }
        else
        {
            HandleDefeat();
        }
    }

    public List<GiftItem> GiftItems = new List<GiftItem>();
    public List<GiftItem> InstantiatedGiftItems = new List<GiftItem>();
}
