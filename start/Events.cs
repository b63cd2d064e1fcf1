/*
 * Builds the events stage, with one wave per wave event ahead of the stage's own waves, and the
 * event reward pool. It also builds the prop prefabs those events spawn and wires the run's event
 * screens on UI objects built elsewhere. Prefabs come from Asset, so they live under the inactive
 * template root; their children come from Part. EventScreens also creates an EventLog, which polls
 * the event screen and the statistics each frame and prints each event as it opens and each reward
 * as it is chosen.
 */
using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The events stage, after the Storm: a wave a wave event (the rescue shard last, as its
    // defeat ends the run), then the stage's own waves; and the event reward pool.
    static void Events(CharacterInfo info)
    {
        // Three reward entries, each with a single tier whose name, description and reward text
        // share the key "Events/reward_<id>".
        info.EventRewards.rewards.Add(RewardEntry("Coins", new CoinReward { coinQuantity = 100 }));
        info.EventRewards.rewards.Add(RewardEntry("Item", new ItemUpgradeReward()));
        info.EventRewards.rewards.Add(RewardEntry("ItemOrSupp", new ItemOrSuppUpgradeReward()));
        // The index is the current stage count, so the new stage follows the last one: with four
        // stages its stageId is "005". NewStage also gives it Stage's two waves plus the movement
        // wave. This must run before the Add below changes the count.
        StageSO stage = NewStage(info.stages.Count, "Events");
        stage.map.radius = 25;
        // Three path points: P1 and P2 get world positions (2,1) and (4,0); P0 keeps the position
        // Part gave it.
        var path = Part("NPCPath", stage.map.transform).AddComponent<NPCPath>();
        path.pathways = new List<Transform> { Part("P0", path.transform).transform, Part("P1", path.transform).transform, Part("P2", path.transform).transform };
        path.pathways[1].position = new Vector3(2, 1, 0);
        path.pathways[2].position = new Vector3(4, 0, 0);
        var waves = new List<Wave>();
        // Each event takes its id from its type name and its title key from that id. Its text key
        // is kept if preset, else built. Each waits 1 s and lasts 30 s unless a time was set, so
        // SawBlades and Blind keep 8. Each gets its own wave at spawn rate 3, with the enemy list
        // of the stage's first wave.
        foreach (BaseEvent e in WaveEvents())
        {
            e.eventID = e.GetType().Name;
            e.eventTitleText = "Events/" + e.eventID;
            e.eventText = e.eventText ?? "Events/" + e.eventID + "_text";
            e.initialWaitTime = 1;
            if (e.eventTime == 0) e.eventTime = 30;
            var wave = new Wave { spawnRate = 3 };
            wave.enemies.AddRange(stage.waves[0].enemies);
            wave.waveEvents.Add(e);
            waves.Add(wave);
        }
        // Inserting at 0 keeps WaveEvents' order and puts all event waves before the stage's own
        // three, so the rescue shard wave is the last event wave.
        stage.waves.InsertRange(0, waves);
        info.stages.Add(stage);
    }

    /// <summary>
    /// Wraps a reward in an EventReward with one tier; the id builds every localisation key.
    /// </summary>
    static EventReward RewardEntry(string id, BaseReward reward)
    {
        reward.rewardText = "Events/reward_" + id;
        var tier = new RewardTier { rewardID = id, RewardName = "Events/reward_" + id, RewardDescription = "Events/reward_" + id, Reward = reward };
        return new EventReward { tiers = { tier } };
    }

    // Every wave event of the game but the stage ones (climatic, final), with its prefabs.
    static List<BaseEvent> WaveEvents()
    {
        // The same Trash prefab serves as quest item for three events.
        QuestItem trash = EventProp<QuestItem>("Trash", 0.5f);
        var gifts = new List<GiftItem> { Gift("Gift"), Gift("GiftEmpty") };
        // The list's order is the order of the event waves; RescueShardEvent stays last.
        return new List<BaseEvent>
        {
            new KillEnemiesEvent { eventText = "Events/kill", enemy = Enemy("Ghost", 5, 1, 2), quantity = 5, initalBurst = 5, spawnQuantity = 1, spawnRate = 2 },
            new CollectItemEvent { eventText = "Events/collect", questItem = trash, quantity = 3, maxQuantity = 6 },
            new CollectItemSequentialEvent { questItem = trash, quantity = 3, radius = 3 },
            new CollectCorrectItemEvent { eventText = "Events/collect", questItem = Leaves(), quantityToWin = 2, maxQuantity = 4, correctQuantity = 2 },
            new GiftEvent { GiftItems = gifts },
            new GiftFindEvent { rotationAnchorPrefab = Asset("RotationAnchor"), eventGiftPrefab = GiftBox(), anchorSpawnPosition = new Vector2(0, 3), maxRounds = 2, rotationCurve = AnimationCurve.Linear(0, 0, 1, 1) },
            new BasketEvent { basketHopPrefab = Hoop(), basketballPrefab = Ball(), quantity = 2 },
            new JugglingEvent { soccerBallPrefab = SoccerBall(), quantity = 3 },
            new EnergizeCrystalsEvent { eventCrystalPrefab = EnergyCrystal(), positions = { new Vector2(3, 0), new Vector2(-3, 0) } },
            new ItemQueueEvent { eventText = "Events/collect", itemQueueBasketPrefab = QueueBasket(), basketSpawnPositions = { new Vector2(0, -4) }, itemQueuePrefab = Queue(), questItem = Follower(), itemMinSpawnRadius = 2, itemMaxSpawnRadius = 3, quantity = 3, maxQuantity = 3 },
            new SurfEvent { eventText = "Events/collect", questItem = trash, quantity = 3, maxQuantity = 6, eventStarterArchetype = EventProp<SurfEventStarter>("SurfStarter", 0.5f), surf = Asset("Surfboard"), moveWithForceParams = new MoveWithForceParams(), statusUpgrade = new StatusUpgrade() },
            new FrogEvent { frogPrefab = Frog() },
            new SawBladesEvent { sawPrefab = Saw(), spawnAmount = 3, eventTime = 8 },
            new BlindEvent { eventTime = 8 },
            new RescueShardEvent { shardToRescue = CharacterEnum.Akari, eventCrystalPrefab = ShardCrystal(), position = new Vector2(2, 2) },
        };
    }

    // A prefab with a sprite and a trigger of the given radius.
    static T EventProp<T>(string name, float radius) where T : Component
    {
        // The prop is a template under the inactive Assets root. T is added last and returned, so
        // callers reach the GameObject through it.
        GameObject go = Asset(name);
        go.AddComponent<SpriteRenderer>();
        var collider = go.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = radius;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A child part with a sprite. For T of SpriteRenderer or Transform, GetComponent finds the
    /// component already there; for other types, such as BaseShadow, T is added.
    /// </summary>
    static T EventSprite<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Part(name, parent);
        go.AddComponent<SpriteRenderer>();
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static ParticleSystem EventParticles(string name, Transform parent)
    {
        // A child holding only a particle system, used for event feedback effects.
        return Part(name, parent).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// Lid and box are children of the Full transform, so they move as one; shadow and particle
    /// hang on the root. The gift holds one item prefab, Candy, with quantity 3. Both gifts in
    /// WaveEvents are built alike and differ only by name.
    /// </summary>
    static GiftItem Gift(string name)
    {
        GiftItem gift = EventProp<GiftItem>(name, 0.6f);
        gift.presenteFull = Part("Full", gift.transform).transform;
        gift.presenteTampa = EventSprite<Transform>("Lid", gift.presenteFull);
        gift.presenteBox = EventSprite<Transform>("Box", gift.presenteFull);
        gift.shadow = EventSprite<SpriteRenderer>("Shadow", gift.transform);
        gift.particle = EventParticles("Particle", gift.transform);
        gift.Items.Add(Asset("Candy"));
        gift.quantity = 3;
        return gift;
    }

    /// <summary>
    /// Built by hand, not by EventProp: the component needs references to its own collider and
    /// renderer, plus a shadow and three particle children.
    /// </summary>
    static EventLeaves Leaves()
    {
        GameObject go = Asset("Leaves");
        var leaves = go.AddComponent<EventLeaves>();
        leaves.circleCollider = go.AddComponent<CircleCollider2D>();
        leaves.circleCollider.isTrigger = true;
        leaves.spriteRenderer = go.AddComponent<SpriteRenderer>();
        leaves.shadowRenderer = EventSprite<SpriteRenderer>("Shadow", go.transform);
        leaves.leavesParticle = EventParticles("Leaves", go.transform);
        leaves.correctParticles = EventParticles("Correct", go.transform);
        leaves.incorrectParticles = EventParticles("Incorrect", go.transform);
        return leaves;
    }

    /// <summary>
    /// Set fills the box's named fields; the particle children are named after the fields they
    /// fill.
    /// </summary>
    static EventGiftBox GiftBox()
    {
        EventGiftBox box = EventProp<EventGiftBox>("GiftBox", 0.5f);
        box.gameObject.AddComponent<Animator>();
        Set(box, "rewardRenderer", EventSprite<SpriteRenderer>("Reward", box.transform));
        foreach (var ps in new[] { "highlightPS", "winPS", "losePS", "interactablePS" })
        {
            Set(box, ps, EventParticles(ps, box.transform));
        }
        return box;
    }

    static BasketHop Hoop()
    {
        // The hoop is its own target, and its root trigger has radius 1.
        BasketHop hoop = EventProp<BasketHop>("Hoop", 1f);
        hoop.target = hoop.transform;
        hoop.visuals = EventSprite<SpriteRenderer>("Visuals", hoop.transform);
        hoop.winParticleSystem = EventParticles("Win", hoop.transform);
        hoop.onPoint = new UnityEvent();
        return hoop;
    }

    /// <summary>
    /// Not made by EventProp, as the ball also needs the QuestItem tag and a kinematic Rigidbody2D;
    /// its sprite sits on the Visual child, not on the root.
    /// </summary>
    static Basketball Ball()
    {
        GameObject go = Asset("Basketball");
        go.tag = "QuestItem";
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        var ball = go.AddComponent<Basketball>();
        ball.visual = EventSprite<SpriteRenderer>("Visual", go.transform);
        ball.interactablePS = EventParticles("Interactable", go.transform);
        ball.shootCurve = AnimationCurve.Linear(0, 0, 1, 1);
        ball.raio = 0.5f;
        ball.onThrow = new UnityEvent();
        return ball;
    }

    static SoccerBall SoccerBall()
    {
        // The shadow child gets a BaseShadow beside its SpriteRenderer through EventSprite.
        SoccerBall ball = EventProp<SoccerBall>("SoccerBall", 0.5f);
        ball.visual = EventSprite<SpriteRenderer>("Visual", ball.transform);
        ball.interactablePS = EventParticles("Interactable", ball.transform);
        ball.baseShadow = EventSprite<BaseShadow>("Shadow", ball.transform);
        ball.onJuggling = new UnityEvent();
        ball.onDrop = new UnityEvent();
        return ball;
    }

    /// <summary>
    /// The crystal completes after 2 s; onFinish starts empty.
    /// </summary>
    static EventCrystal EnergyCrystal()
    {
        EventCrystal crystal = EventProp<EventCrystal>("Crystal", 1f);
        crystal.cristal = EventSprite<Transform>("Crystal", crystal.transform);
        crystal.ParticleSystem = EventParticles("Particles", crystal.transform);
        crystal.cooldownImage = EventSprite<SpriteRenderer>("Cooldown", crystal.transform);
        crystal.timeToComplete = 2;
        crystal.onFinish = new UnityEvent();
        return crystal;
    }

    static ItemQueueBasket QueueBasket()
    {
        // The decorations list is set empty through Set, so the basket starts with no decorations.
        ItemQueueBasket basket = EventProp<ItemQueueBasket>("QueueBasket", 1f);
        Set(basket, "decorations", new List<EventXmasDecoration>());
        return basket;
    }

    static ItemQueue Queue()
    {
        // A small trigger of radius 0.3 with a kinematic body, so it moves by script rather than
        // by physics.
        ItemQueue queue = EventProp<ItemQueue>("ItemQueue", 0.3f);
        queue.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return queue;
    }

    static ItemQueueFollower Follower()
    {
        // The shadow field takes a GameObject, so the child's Transform is passed on as its
        // gameObject.
        ItemQueueFollower follower = EventProp<ItemQueueFollower>("Ornament", 0.5f);
        Set(follower, "shadow", EventSprite<Transform>("Shadow", follower.transform).gameObject);
        return follower;
    }

    static FrogNPCBehaviour Frog()
    {
        // The frog has a trigger, a PathFollower and its own Animator on the root; its visuals,
        // arrow and range display are child sprites.
        GameObject go = Asset("Frog");
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        go.AddComponent<PathFollower>();
        var frog = go.AddComponent<FrogNPCBehaviour>();
        frog.mainAnimator = go.AddComponent<Animator>();
        frog.mainVisuals = EventSprite<SpriteRenderer>("Visuals", go.transform);
        frog.stateArrow = EventSprite<SpriteRenderer>("Arrow", go.transform);
        frog.rangeDisplay = EventSprite<SpriteRenderer>("Range", go.transform);
        frog.forcedMovementTime = 1;
        // Both jump points are set directly: (5,1) then (6,0).
        frog.jumpPoint1 = new Vector2(5, 1);
        frog.jumpPoint2 = new Vector2(6, 0);
        return frog;
    }

    static GameObject Saw()
    {
        // Returned as a GameObject, not a component, since SawBladesEvent takes the object; each
        // blade does 1 damage.
        GameObject go = Asset("Saw");
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Saw>().damage = 1;
        return go;
    }

    static ShardEventCrystal ShardCrystal()
    {
        ShardEventCrystal crystal = EventProp<ShardEventCrystal>("ShardCrystal", 1f);
        // Seven sprite slots are added, all null.
        crystal.cristalSprites.AddRange(new Sprite[7]);
        crystal.cristal = EventSprite<Transform>("Crystal", crystal.transform);
        crystal.cristalDeFora = EventSprite<SpriteRenderer>("Outer", crystal.transform);
        crystal.ParticleSystem = EventParticles("Particles", crystal.transform);
        // circlesAnchor and circlesTransform are one transform, and the cooldown image hangs under
        // it. The shard completes in 3 s.
        crystal.circlesAnchor = Part("Circles", crystal.transform).transform;
        crystal.circlesTransform = crystal.circlesAnchor;
        crystal.cooldownImage = EventSprite<SpriteRenderer>("Cooldown", crystal.circlesAnchor);
        crystal.timeToComplete = 3;
        crystal.onFinish = new UnityEvent();
        crystal.onEndAnimation = new UnityEvent();
        crystal.onStartCharge = new UnityEvent();
        crystal.onEndCharge = new UnityEvent();
        return crystal;
    }

    // The run's event screens: the event intro (EventScreen), the reward card menu, the event's
    // status box with its clock and the result header; the player prefab's tag, which event props
    // check.
    static void EventScreens(UIManager ui, NewUIManager hud, GameManager game, Player player)
    {
        // Tags the player prefab "Player".
        player.gameObject.tag = "Player";
        // Get reads the named field of the UI manager; the cast throws if that object is not an
        // EventScreen.
        var screen = (EventScreen)Get(ui, "eventsMenu");
        screen.cg = screen.gameObject.AddComponent<CanvasGroup>();
        screen.box = Child("Box", screen.transform, 0, 0).transform;
        screen.headerText = Text("Header", screen.box);
        screen.text = Text("Text", screen.box);
        screen.init = screen.gameObject.AddComponent<StudioEventEmitter>();
        // The skip button's action is empty.
        screen.skipButton = NewButton("Skip", screen.box, 0, -200, () => { });

        var menu = (NewRewardCardMenu)Get(ui, "rewardsMenu");
        menu.navigation = menu.GetComponent<AmazingUINavigation>();
        menu.playerNumberImage = Child("PlayerNumber", menu.transform, 0, 0).AddComponent<Image>();
        menu.playerCharacterVisual = Child("PlayerVisual", menu.transform, 0, 0).AddComponent<Image>();
        // Four sprite slots, all null.
        menu.playerTextImages.AddRange(new Sprite[4]);
        menu.menuTitle = Text("Title", menu.transform);
        menu.cardThrowSfx = menu.gameObject.AddComponent<StudioEventEmitter>();
        menu.rerollButton = NewButton("Reroll", menu.transform, 0, -300, () => menu.Reroll());
        menu.rerollText = Text("RerollText", menu.rerollButton.transform);
        menu.extraReroll = Child("ExtraReroll", menu.transform, 0, 0).AddComponent<CanvasGroup>();
        // Three cards at x 0, 220 and 440, each an Image with a Button, a border, three texts and
        // a sprite image.
        for (int i = 0; i < 3; i++)
        {
            var card = Child("RewardCard" + i, menu.transform, i * 220, 0).AddComponent<RewardSelectionCard>();
            card.gameObject.AddComponent<Image>();
            card.cardButton = card.gameObject.AddComponent<Button>();
            card.cardBorder = Child("Border", card.transform, 0, 0).AddComponent<Image>();
            card.YellowName = Text("Name", card.transform);
            card.TopName = Text("Top", card.transform);
            card.Description = Text("Description", card.transform);
            card.rewardSprite = Child("Sprite", card.transform, 0, 0).AddComponent<Image>();
            menu.cards.Add(card);
        }

        hud.eventUi.description = Text("Description", hud.eventUi.transform);
        // Components added to an inactive object get Awake and OnEnable only when it turns active.
        // So the clock is switched off while its fields are filled and switched on afterwards.
        GameObject clock = Child("Clock", hud.eventUi.transform, 0, 0);
        clock.SetActive(false);
        hud.eventUi.clockTimerUI = clock.AddComponent<ClockTimerUI>();
        Set(hud.eventUi.clockTimerUI, "fillImage", clock.AddComponent<Image>());
        Set(hud.eventUi.clockTimerUI, "valueDisplay", Text("Seconds", clock.transform));
        Set(hud.eventUi.clockTimerUI, "canvasGroup", clock.AddComponent<CanvasGroup>());
        Set(hud.eventUi.clockTimerUI, "colorGradient", new Gradient());
        clock.SetActive(true);

        EventHeaderUI header = hud.eventHeaderUI;
        header.headerText = Text("Header", header.transform);
        header.text = Text("Text", header.transform);
        header.group = header.gameObject.AddComponent<CanvasGroup>();
        // The header starts fully transparent.
        header.group.alpha = 0;
        header.init = header.gameObject.AddComponent<StudioEventEmitter>();
        header.win = header.gameObject.AddComponent<StudioEventEmitter>();
        header.loss = header.gameObject.AddComponent<StudioEventEmitter>();
        // The log is a root object of its own. The win and fail listeners print to the console.
        var log = new GameObject("EventLog").AddComponent<EventLog>();
        game.onEventSucess.AddListener(() => System.Console.WriteLine("  Event won"));
        game.onEventFail.AddListener(() => System.Console.WriteLine("  Event failed"));
        // Set after AddComponent; EventLog reads screen only in Update, which runs in a later
        // frame.
        log.screen = screen;
    }
}

/// <summary>
/// The host's log of the wave events: each event as its screen opens, and the reward card chosen.
/// </summary>
public class EventLog : MonoBehaviour
{
    /// <summary>
    /// The event screen whose active state is watched.
    /// </summary>
    public EventScreen screen;
    /// <summary>
    /// The screen's active state as last seen, so a message is printed only on a change.
    /// </summary>
    bool open;
    /// <summary>
    /// How many chosen rewards have been printed.
    /// </summary>
    int rewards;

    /// <summary>
    /// Polls every frame. When the screen turns active, it prints the current wave's first event
    /// id, or an empty id if the wave has none. When the count of selected rewards changes, it
    /// prints the newest one with the current coins.
    /// </summary>
    private void Update()
    {
        if (screen.gameObject.activeSelf != open)
        {
            open = screen.gameObject.activeSelf;
            Wave wave = GameManager.Instance.stage.waves[GameManager.Instance.currentWave];
            if (open) System.Console.WriteLine("  Event: " + (wave.waveEvents.Count > 0 ? wave.waveEvents[0].eventID : "") + " (j skips)");
        }
        var chosen = StatisticsManager.Instance.statisticsData.selected_rewards;
        if (chosen.Count != rewards)
        {
            rewards = chosen.Count;
            System.Console.WriteLine("  Reward: " + chosen[rewards - 1] + ", coins " + DataCarrier.Instance.GetCoins());
        }
    }
}
