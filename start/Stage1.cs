/*
 * Builds the run scene in code. Stage1 first makes an inactive "Prefabs" holder whose children
 * serve as templates: the xp drop, the enemy, the player, the floating text and the HUD pieces. It
 * then adds the managers, the camera, the event system and the player-joining objects, followed by
 * the canvas with its HUD and menus. Fields are set directly, or through the reflection helpers
 * Set and Get. The players object stays inactive until everything it refers to exists, and it is
 * switched on only after StageMapsScene. PlayerControls binds each spawned player's actions in
 * Awake, and RunLog polls the managers every frame, printing a console line whenever a watched
 * value changes.
 */
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.U2D;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The run: managers, the player prefab joined by the PlayerInputManager, the camera, the HUD
    // (skills, life bars, timer) and the run's menus (upgrade cards, pause/settings with surrender,
    // the end-of-run stats screen).
    public static void Stage1()
    {
        // Unity runs no Awake on components of an inactive object, so every template built under
        // this holder keeps its scripts asleep while fields are filled in.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var xp = Template<EffectItem>("xp 1", prefabs.transform);
        xp.gameObject.layer = 8;
        // A trigger collider reports overlaps without physically pushing the players that walk
        // into it.
        xp.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        xp.effects.Add(new XpEffect { XpValue = 2 });
        xp.despawnTime = 0;
        // The resource is registered under the same "xp 1" name the template object carries.
        Engine.RegisterResource("xp 1", xp.gameObject);

        var game = new GameObject("GameManager").AddComponent<GameManager>();
        game.gameStarted = true;
        Ground(game);
        // The xp template is the one entry this code puts in the manager's drops list.
        game.drops.Add(xp);
        game.enemyPrefab = EnemyPrefab(prefabs.transform);
        // A linear curve from (0,0) to (1,1) returns its input unchanged, so 0.25 maps to 0.25.
        game.timeRewardCurve = AnimationCurve.Linear(0, 0, 1, 1);
        // The co-op players' rope: a line between them and a joint that keeps them close.
        new GameObject("MultiplayerRope", typeof(LineRenderer)).AddComponent<MultiplayerRope>();

        var cameraGo = new GameObject("Main Camera");
        // The "MainCamera" tag is what Camera.main looks up.
        cameraGo.tag = "MainCamera";
        cameraGo.AddComponent<Camera>();
        cameraGo.AddComponent<PixelPerfectCamera>();
        var virtualCamera = new GameObject("CM vcam").AddComponent<CinemachineVirtualCamera>();
        virtualCamera.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
        virtualCamera.gameObject.AddComponent<GameCameraManager>();
        var statistics = new GameObject("StatisticsManager").AddComponent<StatisticsManager>();
        // The statistics start with each run because its OnStartGame is a runtime listener of
        // onStartGame.
        game.onStartGame.AddListener(statistics.OnStartGame);
        // What a run's end can unlock: each stage's unlocks (its win opens the next stage, and more).
        var unlocks = new GameObject("StageUnlockManager").AddComponent<StageUnlockManager>();
        // StageUnlocks is called once per stage index, so an empty stages list leaves Unlocks
        // empty.
        for (int i = 0; i < DataCarrier.Instance.characterInfo.stages.Count; i++)
        {
            unlocks.Unlocks.AddRange(StageUnlocks(i));
        }
        var effects = new GameObject("ScreenEffectsManager").AddComponent<ScreenEffectsManager>();
        foreach (var volume in new[] { "postProcess", "postProcessProtect", "postProcessBlind" })
        {
            // Each string names both the child object and the ScreenEffectsManager field it fills;
            // a string with no matching field makes GetField return null and the SetValue call
            // throw.
            Set(effects, volume, Part(volume, effects.transform).AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>());
        }

        var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        var damageText = new GameObject("DamageTextManager").AddComponent<DamageTextManager>();
        var floating = Template<FloatingText>("FloatingText", prefabs.transform);
        floating.combatText = floating.gameObject.AddComponent<TextMeshProUGUI>();
        // The floating text template lives under the inactive holder, while the canvas is the
        // container its copies go under.
        Set(damageText, "floatingTextPrefab", floating);
        Set(damageText, "floatingTextContainer", canvas);
        Text("Timer", canvas).gameObject.AddComponent<TimerText>();

        InputSystemUIInputModule module = NewEventSystem(null).GetComponent<InputSystemUIInputModule>();
        var selector = new GameObject("MultiplayerUISelector").AddComponent<MultiplayerUISelector>();
        selector.inputActions = Controls.asset;
        selector.inputSystemUIInputModule = module;

        var players = new GameObject("PlayersManager");
        players.SetActive(false);
        var join = players.AddComponent<PlayerInputManager>();
        var manager = players.AddComponent<PlayersManager>();
        manager.playerPrefab = PlayerPrefab(prefabs.transform);
        // Both managers point at the same player template, so every joined player is a copy of it.
        join.playerPrefab = manager.playerPrefab.gameObject;
        // UnityEvent runs runtime listeners in the order they were added, so the selector hears
        // each join before the PlayersManager does.
        join.playerJoinedEvent.AddListener(selector.OnNewPlayerJoin);
        join.playerJoinedEvent.AddListener(manager.OnNewPlayerJoin);
        // Six ascending values are stored in this order.
        manager.tabelaExperiencia.AddRange(new float[] { 6, 16, 30, 50, 80, 120 });
        manager.targetGroup = new GameObject("TargetGroup").AddComponent<CinemachineTargetGroup>();
        // Two life bars are made, for player indexes 0 and 1, which matches the two slots of
        // RunLog's dead array.
        for (int i = 0; i < 2; i++)
        {
            manager.playerLifeBars.Add(LifeBar(canvas, i));
        }

        NewUIManager hud = new GameObject("NewUIManager").AddComponent<NewUIManager>();
        hud.blackScreen = Child("BlackScreen", canvas, 0, 0).AddComponent<CanvasGroup>();
        // Six bottom skill panels are built, the same count as the end screen's character rows.
        for (int i = 0; i < 6; i++)
        {
            hud.CharacterBottomSkills.Add(BottomUI(canvas, i));
        }
        hud.newThingBox = Child("NewThing", canvas, 0, 0).AddComponent<NewThingBox>();
        hud.eventUi = Child("EventUI", canvas, 0, 0).AddComponent<EventUI>();
        hud.eventHeaderUI = Child("EventHeader", canvas, 0, 0).AddComponent<EventHeaderUI>();
        hud.traitContainer = Child("Traits", canvas, 0, 0).transform;
        hud.traitUIPrefab = Template<TraitUI>("TraitUI", prefabs.transform);
        // The trait template gets its badge Image and a "Level" text before any copy of it is
        // made.
        hud.traitUIPrefab.badgeImage = hud.traitUIPrefab.gameObject.AddComponent<Image>();
        hud.traitUIPrefab.traitLevel = Text("Level", hud.traitUIPrefab.transform);
        TraitHud(hud);

        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        ui.traitInfoMenu = Child("TraitInfo", canvas, 0, 0);
        // The legacy pieces nothing in a run opens (RestartEnd, the level-up and capture rerolls and cards):
        // active (their texts are set at the start), under a group that keeps navigation and clicks off them.
        var legacy = Child("Legacy", canvas, 0, 0).AddComponent<CanvasGroup>();
        legacy.interactable = false;
        // Restart is wired even though the button sits under the non-interactable group.
        ui.restartEnd = NewButton("RestartEnd", legacy.transform, 0, 0, ui.Restart);
        RunTutorial(canvas, ui);
        Set(ui, "victory", Child("Victory", canvas, 0, 0));
        Set(ui, "defeat", Child("Defeat", canvas, 0, 0));
        // The pause menu is stored under the field name "settings"; its Back button is also stored
        // separately inside PauseMenu.
        Set(ui, "settings", PauseMenu(canvas, ui));
        Set(ui, "rewardsMenu", Menu<NewRewardCardMenu>(canvas, "RewardsMenu"));
        Set(ui, "eventsMenu", Menu<EventScreen>(canvas, "EventsMenu"));
        Set(ui, "captureMenu", CaptureMenu(canvas));
        Set(ui, "upgradesMenu", UpgradesMenu(canvas));
        // Each call makes a distinct Reroll button, both with a no-op click.
        Set(ui, "rerollCapture", Reroll(legacy.transform));
        Set(ui, "rerollUpg", Reroll(legacy.transform));
        var legacyCards = new List<UpgradePrefab>();
        for (int i = 0; i < 4; i++)
        {
            var card = Child("UpgradePrefab" + i, legacy.transform, 0, 0).AddComponent<UpgradePrefab>();
            card.upgradeButton = card.gameObject.AddComponent<Button>();
            legacyCards.Add(card);
        }
        // The list is handed over whole, so its four entries are the only cards in the field.
        Set(ui, "upgradesPrefabs", legacyCards);
        // EndScreen returns the screen already inactive, so it is not in the closing list below.
        ui.endgameStatsScreen = EndScreen(canvas, ui);
        EventScreens(ui, hud, game, manager.playerPrefab);
        foreach (var menu in new[] { "victory", "defeat", "rewardsMenu", "eventsMenu", "captureMenu", "upgradesMenu" })
        {
            // Some fields hold a GameObject and others a component. "victory" was set from Child,
            // so the as-cast succeeds; "rewardsMenu" holds a NewRewardCardMenu, so the as-cast
            // gives null and the Component cast supplies its object.
            GameObject go = Get(ui, menu) as GameObject ?? ((Component)Get(ui, menu)).gameObject;
            // These menus are closed only now, after their components have run Awake on active
            // objects and all wiring is done.
            go.SetActive(false);
        }
        ui.traitInfoMenu.SetActive(false);
        RelicUI(game, hud, ui, canvas);
        StageMapsScene(canvas, prefabs.transform, hud, ui);
        // Activating last means PlayerInputManager and PlayersManager wake with every field and
        // listener already in place.
        players.SetActive(true);
        // RunLog is added last because its Update reads UIManager.Instance.endgameStatsScreen and
        // the managers' instances from its first frame.
        new GameObject("RunLog").AddComponent<RunLog>();
    }

    /// <summary>
    /// Creates a named child under the given holder and returns the new component, so callers can
    /// keep wiring through it.
    /// </summary>
    static T Template<T>(string name, Transform prefabs) where T : Component
    {
        GameObject go = Child(name, prefabs, 0, 0);
        return go.AddComponent<T>();
    }

    static TextMeshProUGUI Text(string name, Transform parent)
    {
        return Child(name, parent, 0, 0).AddComponent<TextMeshProUGUI>();
    }

    // A private field the scene file sets ([SerializeField]).
    static void Set(object target, string field, object value)
    {
        // GetField with these flags finds public and private instance fields declared on the
        // target's own type, but not private ones declared on a base class.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }

    static object Get(object target, string field)
    {
        // Value-type fields come back boxed, which is why callers cast the result.
        return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    // A creature's body: sprite with animator and shadow, the center and the rotating aim anchor.
    static T Body<T>(string name, Transform prefabs) where T : Actor
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(prefabs, false);
        // A gravity scale of 0 keeps the body from falling in the 2D physics world.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        T actor = go.AddComponent<T>();
        // The renderer and animator sit on a "Sprite" child, so they can move separately from the
        // physics root.
        GameObject sprite = new GameObject("Sprite");
        sprite.transform.SetParent(go.transform, false);
        actor.rend = sprite.AddComponent<SpriteRenderer>();
        actor.anim = sprite.AddComponent<Animator>();
        actor.shadow = new GameObject("Shadow").transform;
        actor.shadow.SetParent(go.transform, false);
        actor.shadow.gameObject.AddComponent<SpriteRenderer>();
        // Every part is attached with worldPositionStays false, so each starts at its parent's
        // origin.
        actor.center = new GameObject("Center").transform;
        actor.center.SetParent(go.transform, false);
        actor.centerRot = new GameObject("CenterRot").transform;
        // CenterRot is a child of Center, so turning it swings its own children around Center; the
        // enemy's aim line and the player's seta hang here.
        actor.centerRot.SetParent(actor.center, false);
        return actor;
    }

    static GameObject Part(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static Enemy EnemyPrefab(Transform prefabs)
    {
        Enemy enemy = Body<Enemy>("Enemy", prefabs);
        // Putting the aim line under centerRot makes it turn with the creature's aim.
        enemy.aimLineSprite = Part("AimLine", enemy.centerRot).AddComponent<SpriteRenderer>();
        enemy.alvo = Part("Alvo", enemy.transform);
        enemy.killBoss = Part("KillBoss", enemy.transform).AddComponent<ParticleSystem>();
        enemy.skillParticle = Part("SkillParticle", enemy.transform).AddComponent<ParticleSystem>();
        enemy.materialNormal = enemy.rend.material;
        enemy.materialBoss = enemy.rend.material;
        return enemy;
    }

    // The player: its PlayerInput on the game's actions (the "Player" map) wired to its handlers,
    // the aim arrow, dash bar, death marker (children 2 and 3 are the partner-revive hints) and the
    // item upgrades its level-up cards offer.
    static Player PlayerPrefab(Transform prefabs)
    {
        Player player = Body<Player>("Player", prefabs);
        GameObject go = player.gameObject;
        // PlayerControls' Awake needs PlayerInput and Player on the same object; this template is
        // inactive, so that Awake first runs on a spawned copy, where both already exist.
        go.AddComponent<PlayerControls>();
        player.playerInput = go.AddComponent<PlayerInput>();
        player.playerInput.actions = Controls.asset;
        player.playerInput.defaultActionMap = "Player";
        player.xpLayer = 1 << 8;
        player.seta = Part("Seta", player.centerRot).transform;
        player.seta.gameObject.AddComponent<SpriteRenderer>();
        player.setaMini = Part("SetaMini", go.transform).AddComponent<SpriteRenderer>();
        player.healParticle = Part("Heal", go.transform).AddComponent<ParticleSystem>();
        player.ParticleSystem = Part("Revive", go.transform).AddComponent<ParticleSystem>();
        player.CompleteParticleSystem = Part("Revived", go.transform).AddComponent<ParticleSystem>();
        player.deathObject = Part("Death", go.transform);
        // Four children, Death0 to Death3, are added under the death marker.
        for (int i = 0; i < 4; i++)
        {
            Part("Death" + i, player.deathObject.transform);
        }
        // GetChild(3) counts from zero, so the timer is the "Death3" child.
        player.deathObjectTimer = player.deathObject.transform.GetChild(3).gameObject;
        player.deathObject.SetActive(false);
        player.dashCdBar = Part("DashBar", go.transform).AddComponent<CooldownBar>();
        player.dashCdBar.cooldownBar = player.dashCdBar.gameObject.AddComponent<Image>();
        player.eventCanvasGroup = Part("Event", go.transform).AddComponent<CanvasGroup>();
        player.eventProgressDisplay = Text("EventText", player.eventCanvasGroup.transform);
        player.spriteTrailGenerator = go.AddComponent<SpriteTrailGenerator>();
        // The trail template sits under the inactive holder rather than inside the player, so
        // copies of the player don't carry it.
        player.spriteTrailGenerator.trailPrefab = Part("Trail", prefabs).AddComponent<SpriteRenderer>();
        player.passiveUpgrades = Upgrades();
        return player;
    }

    // One child image a character, in CharacterEnum order.
    static CharacterVisualSelector Visual(Transform parent)
    {
        var visual = Child("Characters", parent, 0, 0).AddComponent<CharacterVisualSelector>();
        // The loop walks the enum from Sid up to LiuKong, adding 1 each time, so it covers exactly
        // the values between them, named by ToString.
        for (var c = CharacterEnum.Sid; c <= CharacterEnum.LiuKong; c++)
        {
            Child(c.ToString(), visual.transform, 0, 0).AddComponent<Image>();
        }
        return visual;
    }

    static PlayerLifeBar LifeBar(Transform canvas, int i)
    {
        var bar = Child("LifeBar" + i, canvas, 0, 0).AddComponent<PlayerLifeBar>();
        bar.hpBar = Child("Hp", bar.transform, 0, 0).AddComponent<Image>();
        bar.hpBarBack = Child("HpBack", bar.transform, 0, 0).AddComponent<Image>();
        bar.xpBar = Child("Xp", bar.transform, 0, 0).AddComponent<Image>();
        bar.hpText = Text("HpText", bar.transform);
        bar.lvlText = Text("Level", bar.transform);
        bar.diceText = Text("Rerolls", bar.transform);
        bar.enemiesText = Text("Enemies", bar.transform);
        bar.charactersVisual = Visual(bar.transform);
        bar.levelIcons = Pips(bar.transform);
        // A list of two null entries gives the bar two sprite slots before any sprite is assigned.
        bar.levelIconsSprites = new List<Sprite>(new Sprite[2]);
        // Each bar starts hidden.
        bar.gameObject.SetActive(false);
        return bar;
    }

    // Ten skill level pips, each with its fill image.
    static List<GameObject> Pips(Transform parent)
    {
        var pips = new List<GameObject>();
        // Each pip is a "Level" child with its own "Fill" image, named Level0 to Level9.
        for (int l = 0; l < 10; l++)
        {
            GameObject pip = Child("Level" + l, parent, 0, 0);
            Child("Fill", pip.transform, 0, 0).AddComponent<Image>();
            pips.Add(pip);
        }
        return pips;
    }

    static CharacterBottomUI BottomUI(Transform canvas, int i)
    {
        var bottom = Child("CharacterBottom" + i, canvas, 0, 0).AddComponent<CharacterBottomUI>();
        bottom.charactersVisual = Visual(bottom.transform);
        bottom.characterLevel = Text("Level", bottom.transform);
        // Each panel gets two cooldown bars, each drawing through its own Image.
        for (int b = 0; b < 2; b++)
        {
            var bar = Child("Cooldown" + b, bottom.transform, 0, 0).AddComponent<CooldownBar>();
            bar.cooldownBar = bar.gameObject.AddComponent<Image>();
            bottom.cooldownBars.Add(bar);
        }
        return bottom;
    }

    static T Menu<T>(Transform canvas, string name) where T : Component
    {
        GameObject go = Child(name, canvas, 0, 0);
        go.AddComponent<AmazingUINavigation>();
        return go.AddComponent<T>();
    }

    static Button Reroll(Transform canvas)
    {
        // The click does nothing; the button still exists to be found and shown.
        Button button = NewButton("Reroll", canvas, 0, 0, () => { });
        Text("Count", button.transform);
        return button;
    }

    // The level-up card menu: four cards with three level pips each, and its reroll button.
    static NewUpgradeCardSelectionMenu UpgradesMenu(Transform canvas)
    {
        var menu = Menu<NewUpgradeCardSelectionMenu>(canvas, "UpgradesMenu");
        menu.navigation = menu.GetComponent<AmazingUINavigation>();
        menu.playerNumberImage = Child("PlayerNumber", menu.transform, 0, 0).AddComponent<Image>();
        menu.playerCharacterVisual = Child("PlayerVisual", menu.transform, 0, 0).AddComponent<Image>();
        // Four null sprites give the menu four picture slots.
        menu.playerTextImages.AddRange(new Sprite[4]);
        menu.menuTitle = Text("Title", menu.transform);
        menu.cardThrowSfx = menu.gameObject.AddComponent<FMODUnity.StudioEventEmitter>();
        // Reroll sits 300 units below the menu's center and calls the menu's own Reroll.
        menu.rerollButton = NewButton("Reroll", menu.transform, 0, -300, () => menu.Reroll());
        menu.rerollText = Text("RerollText", menu.rerollButton.transform);
        menu.extraReroll = Child("ExtraReroll", menu.transform, 0, 0).AddComponent<CanvasGroup>();
        for (int i = 0; i < 4; i++)
        {
            // The cards are spaced 220 units apart, at x = 0, 220, 440 and 660.
            var card = Child("Card" + i, menu.transform, i * 220, 0).AddComponent<UpgradeSelectionCard>();
            card.gameObject.AddComponent<Image>();
            card.cardButton = card.gameObject.AddComponent<Button>();
            card.cardBorder = Child("Border", card.transform, 0, 0).AddComponent<Image>();
            card.TopName = Text("Name", card.transform);
            card.YellowName = Text("LevelUp", card.transform);
            card.Description = Text("Description", card.transform);
            card.upgradeSprite = Child("Sprite", card.transform, 0, 0).AddComponent<Image>();
            card.characterVisualSelector = Visual(card.transform);
            // These are seven null slots for card backs; the two colors below are the border
            // choices.
            card.upgradeBacks.AddRange(new Sprite[7]);
            card.levelIconsSprites.AddRange(new Sprite[2]);
            card.borderColors.AddRange(new[] { Color.red, Color.blue });
            // Each card uses the same Pips layout as the life bars.
            card.levelIcons = Pips(card.transform);
            menu.cards.Add(card);
        }
        return menu;
    }

    // The pause menu: the settings page, as the lobby's, with Surrender left of Back. No lobby
    // player opened it: Back is its Continue, closing it as the run closes its menus.
    static SettingsMenu PauseMenu(Transform canvas, UIManager ui)
    {
        SettingsMenu menu = SettingsPage(canvas);
        // Surrender is placed in the game options panel, at (-300, -480).
        NewButton("Surrender", menu.GameOptionsPanel.transform, -300, -480, ui.Surrender);
        // Back now closes the run's menus through the UIManager.
        menu.backButton.onClick.AddListener(ui.CloseMenus);
        Set(ui, "settingsContinue", menu.backButton);
        // Only the menu's reference is cleared; the button object and the listener just added both
        // stay.
        menu.backButton = null;
        return menu;
    }

    // The end-of-run stats screen: six character rows, trait and relic rows, the run's figures and
    // coins, Main menu and Restart.
    static EndgameStatsScreen EndScreen(Transform canvas, UIManager ui)
    {
        GameObject go = Child("EndgameStats", canvas, 0, 0);
        // The object is made inactive before the screen component is added, so
        // EndgameStatsScreen's Awake waits until the screen is first shown.
        go.SetActive(false);
        var end = go.AddComponent<EndgameStatsScreen>();
        end.generalCG = go.AddComponent<CanvasGroup>();
        end.charactersCG = Child("Characters", go.transform, 0, 0).AddComponent<CanvasGroup>();
        for (int i = 0; i < 6; i++)
        {
            var info = Child("Character" + i, end.charactersCG.transform, 0, 0).AddComponent<CharEndInfo>();
            // Each row's info box is the row object itself.
            info.boxInfo = info.gameObject;
            info.characterNameText = Text("Name", info.transform);
            info.characterLvlText = Text("Level", info.transform);
            info.characterVisualSelector = Visual(info.transform);
            info.timeText = Text("Time", info.transform);
            info.damageText = Text("Damage", info.transform);
            info.damageBossText = Text("DamageBoss", info.transform);
            info.dpsText = Text("Dps", info.transform);
            end.charEndInfos.Add(info);
        }
        end.traitEndInfo = Misc("Traits", end.charactersCG.transform);
        end.relicEndInfo = Misc("Relics", end.charactersCG.transform);
        end.generalInfoCG = Child("General", go.transform, 0, 0).AddComponent<CanvasGroup>();
        Transform general = end.generalInfoCG.transform;
        end.VictoryText = Text("Victory", general);
        end.DefeatText = Text("Defeat", general);
        end.difficultyCG = Child("Difficulty", general, 0, 0).AddComponent<CanvasGroup>();
        end.StageName = Text("StageName", general);
        // The stage image is nested inside a "StageFrame" child of the general group.
        end.StageImage = Child("StageImage", Child("StageFrame", general, 0, 0).transform, 0, 0).AddComponent<Image>();
        end.TimeText = Text("Time", general);
        end.DamageTakenText = Figure("DamageTaken", general);
        end.HealText = Figure("Healed", general);
        end.enemiesText = Figure("Enemies", general);
        end.eventsText = Figure("Events", general);
        end.relicsRewardText = Figure("RelicsReward", general);
        end.currentEvoShards = Figure("EvoShards", general);
        end.plusEvoShards = Text("PlusEvoShards", general);
        end.currentCoins = Figure("Coins", general);
        end.plusCoins = Text("PlusCoins", general);
        // The two buttons sit 100 units either side of center, 400 below it.
        end.mainMenuButton = NewButton("MainMenu", go.transform, -100, -400, ui.MainMenu);
        end.restartButton = NewButton("Restart", go.transform, 100, -400, ui.Restart);
        return end;
    }

    static MiscEndInfo Misc(string name, Transform parent)
    {
        var info = Child(name, parent, 0, 0).AddComponent<MiscEndInfo>();
        info.damageText = Text("Damage", info.transform);
        info.damageBossText = Text("DamageBoss", info.transform);
        return info;
    }

    // A figure in its own box, as the screen scales the box.
    static TextMeshProUGUI Figure(string name, Transform parent)
    {
        // "Coins" gives a "CoinsBox" child holding a "Coins" text, and the text is what's
        // returned.
        return Text(name, Child(name + "Box", parent, 0, 0).transform);
    }
}

/// <summary>
/// The player prefab's PlayerInput events ("Invoke Unity Events"), as the prefab wires them to the
/// Player's handlers.
/// </summary>
public class PlayerControls : MonoBehaviour
{
    private void Awake()
    {
        var input = GetComponent<PlayerInput>();
        var player = GetComponent<Player>();
        // Each Bind names its action as "map/action"; all of these are in the "Player" map the
        // prefab sets as its default.
        Scenes.Bind(input, "Player/Move", player.OnPlayerMove);
        Scenes.Bind(input, "Player/MoveDir", player.OnPlayerMoveDir);
        Scenes.Bind(input, "Player/Mouse", player.OnMouse);
        Scenes.Bind(input, "Player/Dash", player.OnDashPress);
        Scenes.Bind(input, "Player/AutoAim", player.OnAutoAimPress);
        Scenes.Bind(input, "Player/Start", player.OnStartPress);
        Scenes.Bind(input, "Player/Select", player.OnSelectPress);
        Scenes.Bind(input, "Player/Square", player.OnSquarePress);
        // Control-scheme changes reach the player through a direct listener, not through Bind.
        input.controlsChangedEvent.AddListener(player.OnControlsChanged);
    }
}

/// <summary>
/// The host's log of a run: the first player's skills, each wave, level-up and card offer, a death
/// and a revive by the partner, the co-op rope, and the end screen's figures when they are filled.
/// </summary>
public class RunLog : MonoBehaviour
{
    /// <summary>
    /// Starting wave at -1 makes the first wave of 0 or higher print. Starting level at 1 means
    /// level 1 itself never prints.
    /// </summary>
    int wave = -1, level = 1;
    bool menu, end, pause, skills, rope;
    bool[] dead = new bool[2];
    /// <summary>
    /// The picker is kept after the card menu closes, so the "Card chosen" line describes the
    /// player the cards were offered to.
    /// </summary>
    Player picker;

    private void Update()
    {
        GameManager game = GameManager.Instance;
        PlayersManager players = PlayersManager.Instance;
        // The skill list prints once, the first frame player 1 has any skills.
        if (!skills && players.playerList.Count > 0 && players.playerList[0].Skills.Count > 0)
        {
            skills = true;
            System.Console.WriteLine("  Skills: " + string.Join(" ", players.playerList[0].Skills.ConvertAll(s => s.skill.name)));
        }
        if (game.currentWave != wave && game.currentWave >= 0)
        {
            wave = game.currentWave;
            // Waves count from zero: currentWave 2 with maxWave 4 prints "Wave 3/5", and
            // currentWave 5 prints "Last wave cleared".
            System.Console.WriteLine(wave <= game.maxWave ? "  Wave " + (wave + 1) + "/" + (game.maxWave + 1) : "  Last wave cleared");
        }
        if (players.level != level)
        {
            level = players.level;
            System.Console.WriteLine("  Level " + level);
        }
        var cards = FindObjectOfType<NewUpgradeCardSelectionMenu>();
        // The menu counts as open only when it is found (FindObjectOfType skips inactive objects)
        // and is not animating, and a line prints on each change either way.
        if ((cards != null && !cards.onAnim) != menu)
        {
            menu = cards != null && !cards.onAnim;
            // On opening, the picker is the menu's player, or player 1 when that is null; on
            // closing, it stays as it was.
            picker = (menu ? cards.player : picker) ?? players.playerList[0];
            Player player = picker;
            // The player number is added only when more than one player is in the list.
            string owner = players.playerList.Count > 1 ? " to player " + (player.playerIndex + 1) : "";
            // Only active cards count as offered, and line breaks in their texts become spaces.
            System.Console.WriteLine(menu ? "  Cards: " + cards.cards.FindAll(c => c.gameObject.activeSelf).Count + " offered" + owner + ": " + string.Join("; ", cards.cards.FindAll(c => c.gameObject.activeSelf).ConvertAll(c => $"{c.TopName.text} - {c.Description.text}".Replace("\n", " ")))
                : "  Card chosen: skill level " + player.Skills[0].skillLevel + ", items " + string.Join(" ", player.passiveUpgrades.ConvertAll(p => p.currentLevel)));
        }
        // Pause is seen as open while an active SettingsMenu exists, and the flag flips on each
        // change.
        if ((FindObjectOfType<SettingsMenu>() != null) != pause)
        {
            pause = !pause;
            System.Console.WriteLine(pause ? "  Pause page open" : "  Pause page closed");
        }
        // At most two players are checked, bounded by both the list and the dead array.
        for (int i = 0; i < players.playerList.Count && i < dead.Length; i++)
        {
            Player player = players.playerList[i];
            if (player.dead != dead[i])
            {
                dead[i] = player.dead;
                // A revive by the partner is the downed player's timer filled.
                Player partner = players.playerList.Count > 1 ? players.playerList[1 - i] : null;
                // When a player gets up, a deathTimer at or past deathTimeToRevive is reported as
                // the partner's revive; otherwise the player is simply "up".
                System.Console.WriteLine("  Player" + (partner != null ? " " + (i + 1) : "")
                    + (dead[i] ? " down" + (partner != null ? " at " + (Vector2)player.transform.position + ", player " + (2 - i) + " at " + (Vector2)partner.transform.position : "")
                    : player.deathTimer >= player.deathTimeToRevive ? " revived by the partner" : " up"));
            }
        }
        EndgameStatsScreen screen = UIManager.Instance.endgameStatsScreen;
        // The end summary prints once, the first frame the stats screen is active.
        if (!end && screen.gameObject.activeSelf)
        {
            end = true;
            System.Console.WriteLine("  " + (screen.VictoryText.gameObject.activeSelf ? "Victory" : "Defeat") + ": time " + StatisticsManager.Instance.statisticsData.end_time_text
                + ", damage taken " + screen.DamageTakenText.text + ", healed " + screen.HealText.text + ", enemies " + screen.enemiesText.text
                + ", events " + screen.eventsText.text + ", coins " + screen.currentCoins.text + " " + screen.plusCoins.text + " = " + DataCarrier.Instance.GetCoins());
        }
    }

    // The rope once it is drawn (after the rope's Update of the frame it was tied).
    private void LateUpdate()
    {
        PlayersManager players = PlayersManager.Instance;
        // The rope's joint is looked for on player 1, and only when there are at least two
        // players.
        DistanceJoint2D joint = players.playerList.Count > 1 ? players.playerList[0].GetComponent<DistanceJoint2D>() : null;
        if (!rope && joint != null)
        {
            rope = true;
            LineRenderer line = FindObjectOfType<MultiplayerRope>().GetComponent<LineRenderer>();
            // The rope prints once, with the joint's maximum distance and the line's first two
            // points.
            System.Console.WriteLine("  Rope: player 1 to player 2, at most " + joint.distance + " apart, drawn from " + line.GetPosition(0) + " to " + line.GetPosition(1));
        }
    }
}
