/*
 * These tests play the Desert and Final stages, chosen by saving a stage index during the lobby
 * step of TestHost.Run. They check the Desert's wind event and piggy bank, Liu's quest in the
 * Final stage, and the boss's rage and wave skip. They also check that a wiped team is not revived
 * by a map change and that dying during the final transition counts as a loss. Every StartStage
 * call resets the engine and the save, so the SaveManager counts asserted in each test start from
 * zero.
 */
using UnityEngine;
using Xunit;

// The Desert and Final stages the start appends, played in the Stage1 scene.
public class StageMapsTests
{
    static GameManager Game => GameManager.Instance;
    static Player Player => PlayersManager.Instance.playerList[0];

    /// <summary>
    /// FindIndex looks the stage up by name in the character info's stage list and returns -1 if no
    /// stage has that name.
    /// </summary>
    static GameManager StartStage(string name)
    {
        TestHost.Run(() => SaveManager.SaveInt("stage", DataCarrier.Instance.characterInfo.stages.FindIndex(s => s.name == name)));
        return Game;
    }

    /// <summary>
    /// The key is held for exactly one frame and released after it, so the next frame sees it up
    /// again.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
    }

    [Fact]
    public void WindBlowsUpAndThePiggyBankChargesWithoutLosingCharge()
    {
        StartStage("Desert");
        var wind = (WindClimatic)BaseClimatic.Instance;
        Assert.True(Engine.RunUntil(() => wind.eventStrenght == 1, 5f));
        Assert.Equal(50, wind.chuva[0].emission.rateOverTime.constant);
        ChargeCollectProp pig = Object.FindObjectOfType<Cofrinho>().GetComponent<ChargeCollectProp>();
        Player.transform.position = pig.transform.position;
        Engine.Run(1f);
        // The charge built during the one second on the pig is kept, so the distance check below
        // can compare against it.
        float charge = pig.cd;
        Assert.True(charge > 0);
        Player.transform.position = pig.transform.position + Vector3.right * 5;
        Engine.Run(1f);
        Assert.Equal(charge, pig.cd);                                  // kept while nobody charges
        Player.transform.position = pig.transform.position;
        // Standing on the pig again must finish the charge within 5 seconds, and this counts once
        // in pigBankTimes.
        Assert.True(Engine.RunUntil(() => pig.finish, 5f));
        Assert.Equal(1, SaveManager.LoadInt("pigBankTimes"));

        // Liu's quest, its Desert step saved: in the Final stage her last item shows from the second
        // wave (the first kill ends the first); charged, Liu Kong joins and a win saves him.
        TestHost.Run(() => { SaveManager.SaveBool("LiuQuestStep", true); SaveManager.SaveInt("stage", 7); });
        // This Run resets the engine and the save again, then writes the quest step and the stage
        // index in the lobby step, before Stage1 loads.
        var quest = Object.FindObjectOfType<LiuQuestFinal>();
        Assert.False(quest.item.activeSelf);
        Game.enemies[0].GetDamage(new DamageInfo { damage = 1000 });
        Assert.True(Engine.RunUntil(() => quest.item.activeSelf, 1f));
        // The player is kept on the item for 3 seconds to charge it.
        Player.transform.position = quest.item.transform.position;
        Engine.Run(3f);
        TestHost.Tap("Player/Dash");                                   // skips the final event's screen
        Assert.True(Engine.RunUntil(() => quest.liuKong.activeSelf, 4f));
        Press(KeyCode.H);
        // The fight is ready once exactly one boss exists and the game is no longer paused.
        Assert.True(Engine.RunUntil(() => Game.actualBoss.Count == 1 && !SettingsManager.Instance.isPaused, 6f));
        Game.actualBoss[0].GetDamage(new DamageInfo { damage = 1000 });
        Assert.True(Engine.RunUntil(() => Game.gameFinished, 3f));
        Assert.True(SaveManager.LoadBool("LiuKong_unlocker"));
    }

    [Fact]
    public void BossRagesUnderHalfHpAndSkipWaveReleasesTheWait()
    {
        GameManager game = StartStage("Desert");
        game.SkipWave();
        Assert.True(Engine.RunUntil(() => game.actualBoss.Count == 1, 4f));
        var boss = (Boss)game.actualBoss[0];
        Assert.Same(boss, Object.FindObjectOfType<BossHpBar>().owner);
        // HP is set to 40 percent of the maximum, under half. One frame is then enough for the
        // boss to switch to rage, with minTime 3 and its first skill at level 2.
        boss.status.currentHp = boss.status.status.HP.Value * 0.4f;
        Engine.Frame();
        Assert.True(boss.rage);
        Assert.Equal(3, boss.minTime);
        Assert.Equal(2, boss.Skills[0].skillLevel);

        Scenes.EditorCall("GameManager.SkipWave");                     // the boss still stands (the inspector key)
        Engine.Run(1f);
        Press(KeyCode.H);                                              // the desert's second map
        // Wins and BossesKilled each reach 1, which shows the skip and the map change still end
        // with the boss counted.
        Assert.True(Engine.RunUntil(() => game.gameFinished, 8f));
        Assert.Equal(1, SaveManager.LoadInt("BossesKilled"));
        Assert.Equal(1, SaveManager.LoadInt("Wins"));
    }

    [Fact]
    public void AWipedTeamIsNotRevivedByTheMapChangeOrTheFinalBattle()
    {
        // Both stages take the same path. StartStage resets everything on each pass, so the first
        // pass's loss does not carry over.
        foreach (string stage in new[] { "Desert", "Final" })
        {
            GameManager game = StartStage(stage);
            Player.GetDamage(new DamageInfo { damage = 1000 });
            Assert.True(Engine.RunUntil(() => game.gameFinished, 3f));
            Press(KeyCode.H);
            Engine.Run(5f);
            Assert.True(Player.dead, stage);
            // Each stage has its own singleton that holds map2; it must stay inactive after the
            // map change key.
            Assert.False((stage == "Desert" ? DesertStageMap.Instance.map2 : FinalStageMap.Instance.map2).activeSelf, stage);
        }
    }

    [Fact]
    public void AllDeadDuringTheFinalTransitionLoses()
    {
        GameManager game = StartStage("Final");
        Press(KeyCode.H);
        // This waits up to 4 seconds for the second map. The game is then paused with Melkar as
        // the boss, and the player dies during that pause.
        Assert.True(Engine.RunUntil(() => FinalStageMap.Instance.map2.activeSelf, 4f));
        Assert.IsType<Melkar>(game.actualBoss[0]);
        Assert.True(SettingsManager.Instance.isPaused);
        Player.GetDamage(new DamageInfo { damage = 1000 });
        Assert.True(Engine.RunUntil(() => game.gameFinished, 6f));
        // The death must save one loss and no win.
        Assert.Equal(1, SaveManager.LoadInt("Losses"));
        Assert.Equal(0, SaveManager.LoadInt("Wins"));
    }
}
