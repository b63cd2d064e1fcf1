/*
 * Timed event in two phases. First, a starter is spawned near a random character, and the event
 * waits until a player touches it or time runs out. Without a starter archetype or managers,
 * surfing begins at once. In the surfing phase, every player gets a board and surf movement plus
 * their own copy of statusUpgrade, and maxQuantity quest items are scattered. Each pickup counts
 * toward quantity and gives back a second. The outcome depends only on whether collectedItens
 * reached quantity. Boards, items and upgrades are cleaned up before victory or defeat is handled.
 */
using System.Collections;
using System.Collections.Generic;
using Entidades.BeforeRefactor;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class SurfEvent : BaseEvent
{
    /// <summary>
    /// quantity is the number of pickups needed to win, and maxQuantity is how many items are
    /// spawned.
    /// </summary>
    public int quantity = 15;
    public int maxQuantity = 40;
    public QuestItem questItem;

    private List<QuestItem> items = new List<QuestItem>();
    private List<GameObject> pranchas = new List<GameObject>();
    /// <summary>
    /// Holds the exact clone applied to each player, so CleanUpEvent can remove that same instance.
    /// </summary>
    [SerializeField] public Dictionary<Actor, StatusUpgrade> statusUpgrades = new Dictionary<Actor, StatusUpgrade>();
    public int collectedItens = 0;

    //new mechanics
    public SurfEventStarter eventStarterArchetype;
    public GameObject surf;
    public MoveWithForceParams moveWithForceParams;
    SurfEventStarter surfEventStarter;
    /// <summary>
    /// Set through the starter's callback, which ends the waiting loop.
    /// </summary>
    bool surfing = false;
    public StatusUpgrade statusUpgrade;

    public override IEnumerator InternalPlay()
    {
        // Initialize the timer
        elapsedTime = 0f;

        // Reset on each play so a previous run's count doesn't carry over.
        collectedItens = 0;

        yield return base.InternalPlay();

        yield return InitializeEventUI(true, 0f, "0s");

        //surf
        surfing = false;

        var gameManager = GameManager.Instance;
        PlayersManager playersManager = PlayersManager.Instance;
        if (eventStarterArchetype != null && gameManager && playersManager)
        {
            Vector3 position = gameManager.GetRandomPosition(playersManager.GetRandomCharacter().center.position, 4f, true, true, .1f);
            surfEventStarter = Object.Instantiate(eventStarterArchetype, position, Quaternion.identity);
            // Touching the starter only flips surfing to true. The waiting loop below notices it
            // on its next frame.
            surfEventStarter.Setup( () => { SetSurfingState(true); } );
        }
        else
        {
            surfing = true;
        }

        // Wait until a player reaches the surf starter
        while (!surfing && elapsedTime < eventTime)
        {
            TimeLogic();
            yield return null;
        }
        //---surf event

        //items event
        if (surfing)
        {
            if (surfEventStarter)
                Object.Destroy(surfEventStarter.gameObject);

            // Gives back up to 5 seconds. Example: a starter reached at 12 seconds continues the
            // countdown from 7, and one reached at 3 seconds resets it to 0.
            elapsedTime -= 5f;
            if (elapsedTime < 0) elapsedTime = 0f;

            statusUpgrades.Clear();

            //spawn things
            foreach (Player player in PlayersManager.Instance.playerList)
            {
                GameObject prancha = Object.Instantiate(surf);
                prancha.transform.SetParent(player.centerRot);
                prancha.transform.localPosition = Vector3.zero;
                prancha.transform.localRotation = Quaternion.identity;
                pranchas.Add(prancha);

                player.StartSurfing(moveWithForceParams);

                // The nested loop runs over all players for each player, but ContainsKey ensures
                // each player receives only one clone.
                foreach (Player p in PlayersManager.Instance.playerList)
                {
                    if (!statusUpgrades.ContainsKey(p))
                    {
                        // Cloning gives each player a separate upgrade instance, so removing one
                        // player's copy leaves the others' untouched.
                        StatusUpgrade u = (StatusUpgrade)statusUpgrade.Clone();
                        u.Apply(p);
                        statusUpgrades.Add(p, u);
                    }
                }
            }

            var collect = new UnityEngine.Events.UnityAction(() =>
            {
                collectedItens += 1;
                // Each pickup also rewinds the timer by one second, never below zero.
                elapsedTime -= 1;
                if (elapsedTime < 0) elapsedTime = 0f;
            });

            for (int i = 0; i < maxQuantity; i++)
            {
                QuestItem itemInstantiated = Object.Instantiate(questItem, GameManager.Instance.GetRandomMapGroundPosition(), Quaternion.identity);
                itemInstantiated.Initialize(eventTime + 15);
                itemInstantiated.onGetItem.AddListener(collect);
                items.Add(itemInstantiated);
            }

            // Run the event for the specified time
            while (elapsedTime < eventTime)
            {
                TimeLogic();

                // Reaching quantity ends the loop by jumping the timer to eventTime.
                if (collectedItens >= quantity) //win the event
                {
                    elapsedTime = eventTime;
                }
                yield return null; // Wait until the next frame
            }
        }
        //---items event

        foreach (Player player in PlayersManager.Instance.playerList)
        {
            // EndSurfing is called on every player, including when the surfing phase never
            // started.
            player.EndSurfing();
        }

        foreach (var item in pranchas)
        {
            Object.Destroy(item.gameObject);
        }

        CleanUpEvent();

        if(collectedItens < quantity)
        {
            HandleDefeat();
        }
        else
        {
            yield return VictoryFeedback(2f);
            HandleVictory();
        }

        this.uiManager.eventUi.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes whatever the event left behind: the starter if it still exists, any items not yet
    /// destroyed, and each player's upgrade clone. The clone's Remove runs only while it is still
    /// active. Lists are emptied so the next play starts fresh.
    /// </summary>
    void CleanUpEvent()
    {
        if (surfEventStarter)
        {
            Object.Destroy(surfEventStarter.gameObject);
        }

        foreach (var item in items)
        {
            if (item != null)
                item.DespawnFunc();
        }

        foreach (Player player in PlayersManager.Instance.playerList)
        {
            if (statusUpgrades.ContainsKey(player))
            {
                if (statusUpgrades[player].Active())
                {
                    statusUpgrades[player].Remove(player);
                }
                statusUpgrades.Remove(player);
            }
        }

        items.Clear();
        pranchas.Clear();
    }

    /// <summary>
    /// Advances the event timer by one frame and refreshes the status text and timer display.
    /// </summary>
    void TimeLogic()
    {
        elapsedTime += Time.deltaTime;
        uiManager.eventUi.description.text = GetEventStatusText();
        UpdateTimerDisplay();
    }

    public void SetSurfingState(bool value)
    {
        surfing = value;
    }

    public override string GetEventHeaderText()
    {
        // Fills the translated eventText with quantity and the translated name of the quest item,
        // looked up under "Events/".
        return string.Format(I2.Loc.LocalizationManager.GetTranslation(eventText), quantity, I2.Loc.LocalizationManager.GetTranslation("Events/" + questItem.name));
    }

    public override string GetEventStatusText()
    {
        // Appends the highlighted progress, for example "3/15", under the header.
        return GetEventHeaderText() + " \n" + HighlightText($"{collectedItens}/{quantity}");
    }
}
