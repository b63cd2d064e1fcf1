/*
 * Plays Stage1 runs through TestHost.Run and checks what GameManager, PlayersManager, the UI
 * managers and SaveManager report. Helpers cover repeated steps. LevelUp drops XP until the level
 * changes, then returns the card menu. Navigate moves the UI selection with arrow presses and
 * returns the selected object's name. Find also searches inactive objects. Tests advance simulated
 * time with Engine.Run, Frame and RunUntil, and read the counters the game saves to tell what
 * happened.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

// A run in the Stage1 scene, entered from the lobby as the start joins them.
public class RunTests
{
    /// <summary>
    /// Both properties are evaluated on each use, so they follow whatever run TestHost.Run last
    /// started.
    /// </summary>
    static GameManager Game => GameManager.Instance;
    static Player Player => PlayersManager.Instance.playerList[0];

    static GameManager StartRun()
    {
        TestHost.Run();
        return Game;
    }

    // XP dropped at the player's feet, collected as an enemy's drop is, until the card menu is up.
    static NewUpgradeCardSelectionMenu LevelUp()
    {
        // The loop compares against the level read before the first drop, so it stops on the first
        // level change however much XP each drop holds.
        int level = PlayersManager.Instance.level;
        while (PlayersManager.Instance.level == level)
        {
            // The drop is spawned from the pool at the player's center, so it is collected without
            // any movement.
            SimplePool.Spawn(Game.drops[0].gameObject, Player.center.position);
            Engine.Run(0.5f);
        }
        // Two more seconds let the card menu open before it is looked up; FindObjectOfType gives
        // null if none is open.
        Engine.Run(2f);
        return Object.FindObjectOfType<NewUpgradeCardSelectionMenu>();
    }

    // Arrow presses on UI/Navigate, one frame down and one up each, as the start's arrow keys.
    static string Navigate(Vector2 direction, int times = 1)
    {
        // Each iteration has a frame with the action down and one with it up, so the UI sees a
        // separate move per step rather than a held repeat.
        InputAction navigate = Scenes.Controls.asset.FindAction("UI/Navigate");
        for (int i = 0; i < times; i++)
        {
            navigate.Press(direction);
            Engine.Frame();
            navigate.Release();
            Engine.Frame();
        }
        // The name lets a test assert where the selection landed; with nothing selected, reading
        // name throws.
        return UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
    }

    static GameObject Find(string name)
    {
        // FindObjectsOfType(true) includes inactive objects, so Find returns the Settings object
        // while it is hidden.
        foreach (Transform t in Object.FindObjectsOfType<Transform>(true))
        {
            if (t.name == name) return t.gameObject;
        }
        return null;
    }

    [Fact]
    public void RunStartsOnTheSelectedStageSkippingEmptyRelicSlots()
    {
        GameManager game = StartRun();
        Assert.Same(DataCarrier.Instance.characterInfo.stages[0], game.stage);
        Assert.Equal(CharacterEnum.Sid, Player.character.characterEnum);
        Assert.All(Player.relics, r => Assert.Equal("000", r.id));     // both slots hold the empty relic
        Assert.Equal(100, Player.status.currentHp);
        Assert.Equal(0, game.currentWave);
        Assert.Equal(3 + 1, game.enemies.Count);                       // the burst and a first spawn
        Assert.True(NewUIManager.Instance.CharacterBottomSkills[0].gameObject.activeSelf);
    }

    [Fact]
    public void SpawningStopsOverFiveHundredEnemiesAndTheLastWaveWinsTheRun()
    {
        GameManager game = StartRun();
        Enemy first = game.enemies[0];
        // The same enemy is added 500 times to push the count past 500 without real spawns. The
        // count is then frozen, so any spawn in the next five seconds would show.
        for (int i = 0; i < 500; i++) game.enemies.Add(first);
        int count = game.enemies.Count;
        Engine.Run(5f);
        Assert.True(game.overheat);
        Assert.Equal(count, game.enemies.Count);                       // no spawn at 2 s intervals
        // Removing 500 entries from index 1 returns the count to its value before the padding,
        // under the threshold, so spawning may resume.
        game.enemies.RemoveRange(1, 500);

        game.SkipWave();
        Assert.True(Engine.RunUntil(() => game.currentWave == 1, 2f));
        Assert.True(game.enemies.FindAll(e => e.actorInfo.ID == "Bat").Count >= 4);   // its burst
        // Each pass skips a wave and waits up to 2 s for the end. The loop also stops once
        // currentWave passes maxWave, and the assert after it tells the two exits apart.
        while (!game.gameFinished && game.currentWave <= game.maxWave)
        {
            game.SkipWave();
            Engine.RunUntil(() => game.gameFinished, 2f);
        }
        Assert.True(game.gameFinished);
        // One won run adds exactly one to the saved Wins counter.
        Assert.Equal(1, SaveManager.LoadInt("Wins"));
    }

    [Fact]
    public void OpeningTheSteamOverlayPausesTheRun()
    {
        StartRun();
        // The 0.2 s after opening the overlay gives the pause time to reach the settings manager
        // before isPaused is read.
        Steamworks.SteamFriends.ActivateGameOverlay("");
        Engine.Run(0.2f);
        Assert.True(SettingsManager.Instance.isPaused);
    }

    [Fact]
    public void SkillFiresOnItsCooldownAndHurtsNoDashWhilePausedOrCoolingDown()
    {
        GameManager game = StartRun();
        // With auto-aim on, the skill aims by itself, so an enemy falls within 20 s with no move
        // input.
        TestHost.Tap("Player/AutoAim");
        Assert.True(Player.AutoAim());
        Assert.True(Engine.RunUntil(() => game.defeatedEnemies > 0, 20f));
        // Damage data is kept per character; entry 0 is the only player here and must have dealt
        // at least 10.
        Assert.True(StatisticsManager.Instance.statisticsData.characters_damage_data[0].damage >= 10);

        TestHost.Tap("Player/Start");
        Assert.True(SettingsManager.Instance.isPaused);
        Engine.Run(1f);                                                // menu input comes back
        TestHost.Tap("Player/Dash");
        // DashCount counts dashes actually made, so it stays 0 while paused.
        Assert.Equal(0, SaveManager.LoadInt("DashCount"));
        TestHost.Tap("Player/Start");
        Assert.False(SettingsManager.Instance.isPaused);
        TestHost.Tap("Player/Dash");
        Assert.Equal(1, SaveManager.LoadInt("DashCount"));
        // Only 0.5 s passes, well inside the 2 s cooldown, so the next dash is refused.
        Engine.Run(0.5f);
        TestHost.Tap("Player/Dash");                                          // cooldown 2 s
        Assert.Equal(1, SaveManager.LoadInt("DashCount"));
    }

    [Fact]
    public void CollectedXpLevelsUpAndTheChosenCardAppliesNoRerollsLeftNothingToOfferHeals()
    {
        StartRun();
        NewUpgradeCardSelectionMenu menu = LevelUp();
        Assert.Equal(2, PlayersManager.Instance.level);
        Assert.True(SettingsManager.Instance.isPaused);
        TestHost.Tap("UI/Submit");                                            // the first card: skill damage
        Assert.Equal(1, Player.Skills[0].skillLevel);
        // upgradeIndexes records which upgrade options were taken; 0 is the first card.
        Assert.Equal(new[] { 0 }, Player.Skills[0].skill.upgradeIndexes);
        Assert.False(SettingsManager.Instance.isPaused);

        LevelUp();                                                     // item cards, rerolls allowed
        // With currentRerolls at 0, the Square tap is a refused reroll: UsedRerolls stays 0 and
        // the first card's name is unchanged.
        Player.currentRerolls = 0;
        string offered = menu.cards[0].TopName.text;
        TestHost.Tap("Player/Square");
        Assert.Equal(0, SaveManager.LoadInt("UsedRerolls"));
        Assert.Equal(offered, menu.cards[0].TopName.text);
        TestHost.Tap("UI/Submit");
        Assert.Equal(1, Player.passiveUpgrades.FindAll(p => p.currentLevel == 1).Count);

        // With every passive at its maxLevel there is nothing to offer, and RandomUpgrades heals
        // instead: here 50 current HP becomes 60.
        foreach (PassiveUpgrade passive in Player.passiveUpgrades) passive.currentLevel = passive.maxLevel;
        Player.status.currentHp = 50;
        UIManager.Instance.RandomUpgrades(Player.GetUpgrades().Item1, Player);
        Assert.Equal(60, Player.status.currentHp);
    }

    [Fact]
    public void NoPauseWhileAChoiceMenuIsOpen()
    {
        StartRun();
        LevelUp();
        // Settings is looked up with Find because it is inactive until opened.
        GameObject settings = Find("Settings");
        // Start during the card menu leaves Settings closed; once Submit picks a card, the same
        // tap opens it.
        TestHost.Tap("Player/Start");
        Assert.False(settings.activeSelf);
        TestHost.Tap("UI/Submit");
        TestHost.Tap("Player/Start");
        Assert.True(settings.activeSelf);
        Assert.True(SettingsManager.Instance.isPaused);
        Engine.Run(1f);                                                // menu input comes back
        Assert.Equal("Back", Navigate(Vector2.down, 8));              // from the Game tab, past the rows
        TestHost.Tap("UI/Submit");
        Assert.False(settings.activeSelf);
        Assert.False(SettingsManager.Instance.isPaused);
    }

    [Fact]
    public void CoopRunPlaysBothCardMenusTiesTheRopeAndThePartnerRevivesADownedPlayer()
    {
        TestHost.Run(() =>
        {
            InputSystem.AddDevice<Keyboard>();
            InputSystem.AddDevice<Gamepad>();
            DataCarrier.Instance.SelectCharacter(CharacterEnum.Sid, 1);
        });
        Player second = PlayersManager.Instance.playerList[1];
        InputAction move = Scenes.Controls.asset.FindAction("Player/Move");
        move.Press(Vector2.right);                                      // player 1 walks off: the rope pulls player 2
        Engine.Run(4f);
        move.Release();
        LineRenderer rope = Object.FindObjectOfType<MultiplayerRope>().GetComponent<LineRenderer>();
        Assert.True(Player.transform.position.x > 5);
        // After player 1 has walked more than 5 units, the rope has kept the partner within 5.1 of
        // it.
        Assert.True(Vector2.Distance(Player.transform.position, second.transform.position) < 5.1f);
        // The rope's point 1 tracks the second player's center exactly.
        Assert.Equal(second.center.position, rope.GetPosition(1));

        Assert.Same(Player, LevelUp().player);
        TestHost.Tap("UI/Submit");
        Assert.Same(second, LevelUp().player);                          // player 2's cards: only its device picks
        TestHost.Tap("UI/Submit");
        // A keyboard Submit leaves player 2's menu open; only the tap marked gamepad closes it.
        Assert.NotNull(Object.FindObjectOfType<NewUpgradeCardSelectionMenu>());
        TestHost.Tap("UI/Submit", gamepad: true);
        Assert.Null(Object.FindObjectOfType<NewUpgradeCardSelectionMenu>());

        Engine.Run(2.1f);                                               // past the invulnerability after a menu
        second.GetDamage(new DamageInfo { damage = 1000 });
        Assert.True(second.dead);
        // Steers player 1 toward the downed partner, recomputing the direction every frame, until
        // it is within 1 unit.
        while (Vector2.Distance(Player.center.position, second.center.position) > 1)
        {
            move.Press((Vector2)(second.center.position - Player.center.position).normalized);
            Engine.Frame();
        }
        move.Release();
        // Waits up to 20 s for the revive and stops early once second is alive. Any card menu
        // opened by player 1's level-ups is closed so the run keeps going.
        for (int i = 0; i < 20 && second.dead; i++)
        {
            Engine.Run(1f);
            if (Object.FindObjectOfType<NewUpgradeCardSelectionMenu>() != null) TestHost.Tap("UI/Submit");   // player 1's level-ups
        }
        Assert.False(second.dead);
        // The revived player returns with a quarter of max HP, truncated: a max of 100 would give
        // 25.
        Assert.Equal((int)(second.status.status.HP.Value * .25f), second.status.currentHp);
    }

    [Fact]
    public void DeathEndsASoloRunWithoutPartnerReviveThenMainMenuLeadsToTheLobby()
    {
        GameManager game = StartRun();
        Player.GetDamage(new DamageInfo { damage = 1000 });
        Assert.True(Player.dead);
        Assert.True(Player.deathObject.activeSelf);
        // Child 2 of the death object stays hidden in a solo run, the partner-revive part the test
        // name refers to.
        Assert.False(Player.deathObject.transform.GetChild(2).gameObject.activeSelf);
        Engine.Run(2f);
        // After 2 s the death timer has run down to 0, the run is over and one loss is saved.
        Assert.Equal(0, Player.deathTimer);
        Assert.True(game.gameFinished);
        Assert.Equal(1, SaveManager.LoadInt("Losses"));

        Assert.True(Engine.RunUntil(() => UIManager.Instance.endgameStatsScreen.gameObject.activeSelf, 8f));
        Engine.Run(5f);
        // Right from the first selection reaches Restart, and left returns to MainMenu; this fixes
        // the two buttons' order.
        Assert.Equal("Restart", Navigate(Vector2.right));
        Assert.Equal("MainMenu", Navigate(Vector2.left));
        TestHost.Tap("UI/Submit");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EndScreenShowsTheRunsFiguresAndCoinRewardRestartHiddenAfterBeatingTheGame()
    {
        GameManager game = StartRun();
        TestHost.Tap("Player/AutoAim");
        game.enemies[0].transform.position = Player.transform.position;       // a slime's touch hurts
        Assert.True(Engine.RunUntil(() => game.defeatedEnemies > 0, 20f));
        // Damage taken is max HP minus current HP plus anything healed back; for example 100 max,
        // 90 left and 5 healed give 15.
        float taken = Player.status.status.HP.Value - Player.status.currentHp + Player.healed;
        int coins = DataCarrier.Instance.GetCoins();
        TestHost.Tap("Player/Start");
        Engine.Run(1f);
        Navigate(Vector2.down, 8);
        Assert.Equal("Surrender", Navigate(Vector2.left));            // beside Back
        TestHost.Tap("UI/Submit");
        Assert.True(Engine.RunUntil(() => UIManager.Instance.endgameStatsScreen.gameObject.activeSelf, 8f));
        Engine.Run(5f);
        EndgameStatsScreen end = UIManager.Instance.endgameStatsScreen;
        StatisticsData stats = StatisticsManager.Instance.statisticsData;
        Assert.False(stats.win);
        Assert.True(end.DefeatText.gameObject.activeSelf);
        Assert.Equal(game.defeatedEnemies.ToString(), end.enemiesText.text);
        Assert.True(taken > 0);
        Assert.Equal(taken.ToString(), end.DamageTakenText.text);
        // The saved DamageTaken is the float figure truncated to int.
        Assert.Equal((int)taken, SaveManager.LoadInt("DamageTaken"));
        Assert.Equal(game.defeatedEnemies, SaveManager.LoadInt("EnemyDeath_Slime"));   // wave 1 holds slimes only
        Assert.True(stats.coins > 0);
        Assert.Equal("+" + stats.coins, end.plusCoins.text);
        // The reward is added to the coins read before the surrender.
        Assert.Equal(coins + stats.coins, DataCarrier.Instance.GetCoins());
        Assert.Equal(DataCarrier.Instance.GetCoins().ToString(), end.currentCoins.text);

        // The last stage (index 7, the Final stage) won beats the game: Restart hidden, Main menu
        // plays the final cinematic.
        TestHost.Run(() => SaveManager.SaveInt("stage", 7));
        Assert.Equal("Final", Game.stage.name);
        Input.SetKey(KeyCode.H, true);                                 // the final battle
        Engine.Frame();
        Input.SetKey(KeyCode.H, false);
        // Waits until exactly one boss is present and the run is no longer paused by its entrance.
        Assert.True(Engine.RunUntil(() => Game.actualBoss.Count == 1 && !SettingsManager.Instance.isPaused, 6f));
        Game.actualBoss[0].GetDamage(new DamageInfo { damage = 1000 });
        Assert.True(Engine.RunUntil(() => UIManager.Instance.endgameStatsScreen.gameObject.activeSelf, 8f));
        // Both zerouOJogo and the FinishedMainHistory flag are set by the final boss's defeat.
        Assert.True(Game.zerouOJogo);
        Assert.True(SaveManager.LoadBool("FinishedMainHistory"));
        Engine.Run(5f);
        Assert.False(UIManager.Instance.endgameStatsScreen.restartButton.gameObject.activeSelf);
        // All four arrows are tried, so no direction can reach the hidden Restart.
        foreach (Vector2 arrow in new[] { Vector2.right, Vector2.up, Vector2.left, Vector2.down })
        {
            Assert.Equal("MainMenu", Navigate(arrow));                 // the end screen's only button left
        }
        TestHost.Tap("UI/Submit");
        Assert.Equal("FinalCinematic", SceneManager.GetActiveScene().name);
    }

    // The stage's difficulty entries: the enemies' HP and the coins doubled on hard, halved on easy.
    [Fact]
    public void HardAndEasyRunsScaleTheEnemiesHpAndTheCoinsAsTheDifficultyEntriesSay()
    {
        // Hard (2) is checked first, then easy (0); each pass starts a new run with the stage-0
        // difficulty saved during setup.
        foreach (int difficulty in new[] { 2, 0 })
        {
            TestHost.Run(() => SaveManager.SaveInt("DifficultyLevelSt0", difficulty));
            // A slime with a base HP of 40 would have 80 on hard and 20 on easy.
            float factor = difficulty == 2 ? 2f : 0.5f;
            Enemy slime = Game.enemies[0];
            Assert.Equal(slime.actorInfo.status.status.HP.baseValue * factor, slime.status.status.HP.Value);
            // Current HP equals the scaled maximum, so the scaling is applied before the enemy's
            // HP is filled.
            Assert.Equal(slime.status.status.HP.Value, slime.status.currentHp);
            Assert.Equal(factor, Game.stage.stageStatus.RewardMultiplier.Value);
        }
    }
}
