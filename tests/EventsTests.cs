/*
 * Plays the events stage's wave events the way a user would. StartRun starts a run whose saved
 * stage index points at the stage named "Events", letting an optional arrange callback rewrite
 * that stage's wave list before the run begins. Play waits for the event screen, dashes past its
 * intro, then on every 0.3 s step of Until moves the player onto the prop Target picks for the
 * event type, while Until also confirms any idle level-up card menu. The tests then check
 * completion, the saved win and reward counts, the gift box rules and when the rescue shard frees
 * a character.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The events stage's wave events, their reward cards and the rescue shard, in the
// Stage1 scene as the start joins them.
public class EventsTests
{
    static GameManager Game => GameManager.Instance;
    static Player Player => PlayersManager.Instance.playerList[0];
    static GameObject Rewards => Menu("rewardsMenu");
    static GameObject Capture => Menu("captureMenu");

    static GameObject Menu(string field)
    {
        // GetField on a non-public instance field; a misspelt name gives null, and reading
        // .gameObject off it then throws a NullReferenceException.
        return ((Component)typeof(UIManager).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UIManager.Instance)).gameObject;
    }

    // A run on the events stage; arrange changes its waves before the scene loads.
    static void StartRun(Action<StageSO> arrange = null)
    {
        TestHost.Run(() =>
        {
            // FindIndex returns -1 when no stage is named "Events", and the indexer on the next
            // line then throws.
            int index = DataCarrier.Instance.characterInfo.stages.FindIndex(s => s.name == "Events");
            arrange?.Invoke(DataCarrier.Instance.characterInfo.stages[index]);
            SaveManager.SaveInt("stage", index);
        });
        // Set once the run has started, so long event plays do not depend on the player surviving.
        PlayersManager.Instance.PlayersInvencibility(1000);
    }

    static T First<T>(Func<T, bool> where = null) where T : Component
    {
        // Passing false skips inactive objects. A null filter matches anything, and FirstOrDefault
        // gives null when nothing is found.
        return UnityEngine.Object.FindObjectsOfType<T>(false).FirstOrDefault(where ?? (t => true));
    }

    // Where the player walks to play the event: its props in turn, as a user would.
    static Component Target(BaseEvent e)
    {
        // A null result means there is nowhere to walk this step. Kill events are finished in
        // place by dealing 1000 damage to every enemy whose actorInfo matches the event's enemy.
        switch (e)
        {
            case KillEnemiesEvent kill:
                foreach (Enemy enemy in Game.enemies.FindAll(x => x.actorInfo == kill.enemy)) enemy.GetDamage(new DamageInfo { damage = 1000 });
                return null;
            case GiftEvent gift:
                // Until both gifts have spawned there is no target; the next 0.3 s step tries
                // again.
                if (gift.InstantiatedGiftItems.Count < 2) return null;
                gift.InstantiatedGiftItems[1].transform.position += Vector3.up * 5;   // the other gift out of the way
                return gift.InstantiatedGiftItems[0];
            case GiftFindEvent:
                // Only the first child of its parent, and only once its collider is enabled, so
                // the player never touches the other boxes.
                return First<EventGiftBox>(b => b.transform == b.transform.parent.GetChild(0) && b.GetComponent<Collider2D>().enabled);
            case CollectCorrectItemEvent:
                return First<EventLeaves>(l => !l.activated);
            case BasketEvent:
                return First<Basketball>();
            case JugglingEvent:
                return First<SoccerBall>();
            case EnergizeCrystalsEvent:
                return First<EventCrystal>(c => !c.finish);
            case ItemQueueEvent:
                // The cast gives the ?? operator a common type. Followers with an enabled collider
                // come first, then the basket.
                return (Component)First<ItemQueueFollower>(f => f.col.enabled) ?? First<ItemQueueBasket>();
            case FrogEvent frog:
                return frog.frog;
            case RescueShardEvent:
                return First<ShardEventCrystal>(c => !c.finish);
        }
        // Any other event type goes to a surf starter, else to a quest item whose collider is on,
        // else nowhere.
        return (Component)First<SurfEventStarter>() ?? First<QuestItem>(q => q.col.enabled);
    }

    // Runs until the condition holds, picking the first level-up card whenever that menu is up.
    static bool Until(Func<bool> condition, float seconds, Action step = null)
    {
        // In 0.3 s ticks, a 5 s limit gives about 17 checks (t = 0, 0.3 … 4.8) before the final
        // check.
        for (float t = 0; t < seconds; t += 0.3f)
        {
            if (condition()) return true;
            var cards = UnityEngine.Object.FindObjectOfType<NewUpgradeCardSelectionMenu>();
            // Skipped while the menu is animating, so the press falls on a ready menu and picks
            // its selected first card.
            if (cards != null && !cards.onAnim) TestHost.Tap("UI/Submit");
            step?.Invoke();
            Engine.Run(0.3f);
        }
        // One last check, so a condition met during the final tick still counts.
        return condition();
    }

    // Skips the event's intro (dash) and plays it until the reward cards are up or it ends.
    static void Play(BaseEvent e, Func<bool> until)
    {
        // Fails when the event screen is not up within 5 s. The 1.5 s wait lets the intro begin
        // before the dash.
        Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<EventScreen>() != null, 5f));
        Engine.Run(1.5f);
        TestHost.Tap("Player/Dash");
        // The result is not checked here; callers assert on the outcome themselves.
        Until(until, 60, () =>
        {
            Component target = Target(e);
            if (target != null) Player.transform.position = target.transform.position;
        });
    }

    [Fact]
    public void EachEventRunsToItsEndAndGivesItsReward()
    {
        StartRun();
        int won = 0;
        // Rescue shard events are left out because whether they start depends on the party and the
        // unlocks.
        foreach (Wave wave in Game.stage.waves.FindAll(w => w.waveEvents.Count > 0 && !(w.waveEvents[0] is RescueShardEvent)))
        {
            BaseEvent e = wave.waveEvents[0];
            Play(e, () => Rewards.activeSelf);
            Assert.True(e.completed, e.eventID);
            // Coins and the summed passive levels are recorded before the card is confirmed, so
            // either kind of reward passes the check below.
            int coins = DataCarrier.Instance.GetCoins(), levels = Player.passiveUpgrades.Sum(p => p.currentLevel);
            Engine.Run(1.5f);
            TestHost.Tap("UI/Submit");
            Engine.Run(2.5f);
            // The pre-increment makes the first event expect 1 saved win, the second 2, and so on.
            Assert.Equal(++won, SaveManager.LoadInt("EventWinCount"));
            Assert.Equal(won, StatisticsManager.Instance.statisticsData.selected_rewards.Count);
            Assert.True(DataCarrier.Instance.GetCoins() > coins || Player.passiveUpgrades.Sum(p => p.currentLevel) > levels, e.eventID);
            // Moves on to the next wave, so the next event in the list is the one that starts.
            Game.SkipWave();
        }
    }

    // The stage's wave holding an event of type T, moved first.
    static Action<StageSO> MovedFirst<T>(int times = 1) where T : BaseEvent
    {
        return stage =>
        {
            Wave wave = stage.waves.Find(w => w.waveEvents.Count > 0 && w.waveEvents[0] is T);
            // The same Wave object is inserted times times, so waves 0 to times-1 all share one
            // event instance.
            for (int i = 0; i < times; i++) stage.waves.Insert(0, wave);
        };
    }

    [Fact]
    public void OnlyTheFirstGiftBoxCountsAndALossWithoutLoseRewardShowsTheMessage()
    {
        StartRun(MovedFirst<GiftFindEvent>());
        BaseEvent e = Game.stage.waves[0].waveEvents[0];
        Transform anchor = null;
        // The condition stores the boxes' parent in anchor as a side effect. It waits until box 1
        // is shown with its collider on, so both boxes can be touched.
        Play(e, () => (anchor = First<EventGiftBox>()?.transform.parent) != null && anchor.GetChild(1).gameObject.activeSelf && anchor.GetChild(1).GetComponent<Collider2D>().enabled);
        // The 0.1 s tick lets the wrong touch register before the player reaches box 0.
        Player.transform.position = anchor.GetChild(1).position;                  // the wrong box first
        Engine.Run(0.1f);
        Player.transform.position = anchor.GetChild(0).position;                  // then the right one: ignored
        // Compared with the translation of the term rather than fixed text, so the check holds in
        // any current language.
        Assert.True(Until(() => NewUIManager.Instance.eventHeaderUI.text.text == I2.Loc.LocalizationManager.GetTranslation("Events/fail_event"), 10));
        Assert.Contains("1/2", NewUIManager.Instance.eventUi.description.text);      // round 1's box only
        Assert.False(e.completed);
        Assert.Equal(0, SaveManager.LoadInt("EventWinCount"));
        Assert.False(Rewards.activeSelf);
    }

    [Fact]
    public void RescueShardSkipsACharacterAlreadyUnlockedOrNotInThePartyElseFreesIt()
    {
        RescueShardEvent rescue = null;
        // Three copies of the same rescue event fill waves 0 to 2. It is captured here so the test
        // can change it after the run has started.
        StartRun(stage =>
        {
            MovedFirst<RescueShardEvent>(3)(stage);
            rescue = (RescueShardEvent)stage.waves[0].waveEvents[0];
            rescue.specificCharacter = true;
            rescue.specificCharacterEnum = CharacterEnum.Dex;                          // not in the party
        });
        Character akari = DataCarrier.Instance.GetCharacter(rescue.shardToRescue);
        Engine.Run(2f);
        // Wave 0: the required character is not in the party, so no event screen opens and the
        // boss is not skipped.
        Assert.False(Game.skipBoss);
        Assert.Null(UnityEngine.Object.FindObjectOfType<EventScreen>());
        // Wave 1 requires the player's own character, but the shard's character is already
        // unlocked, so again nothing opens.
        rescue.specificCharacterEnum = Player.character.characterEnum;
        akari.unlocked = true;                                                           // already unlocked
        Game.SkipWave();
        Engine.Run(2f);
        Assert.Equal(1, Game.currentWave);
        Assert.False(Game.skipBoss);
        Assert.Null(UnityEngine.Object.FindObjectOfType<EventScreen>());

        // Wave 2 has the character locked and in the party, so the event plays; the capture menu
        // shows the card and skipBoss is set without ending the game.
        akari.unlocked = false;
        Game.SkipWave();
        Play(rescue, () => Capture.activeSelf);                                     // the crystal charged: Akari's card
        Assert.True(Game.skipBoss);
        Assert.False(Game.gameFinished);
        Assert.True(SaveManager.LoadBool("Akari_unlocker"));
        Assert.Equal(1, SaveManager.LoadInt("Rescues"));
    }
}
