/*
 * These tests cover capturing a squad member and the trait counts and behaviours that follow. The
 * first test kills the second wave's carrier and accepts the capture menu. It then fills the squad
 * and spawns the same shard again to see the sixth member refused. The second test starts a
 * two-player co-op run and checks the trait counts, the badges and which player may open trait
 * info. The third test raises every trait to tier two and plays on, checking that no exception is
 * logged. CaptureMenuOpen is shared by the capture steps and advances the game while it polls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Capturing a squad member and the traits it brings, in the Stage1 scene.
public class SquadTests
{
    static PlayersManager Players => PlayersManager.Instance;

    static void StartRun()
    {
        TestHost.Run();
    }

    // Runs until the capture menu is up and its cards have landed, picking a card of any level-up
    // menu that opens meanwhile.
    static bool CaptureMenuOpen()
    {
        // This polls 20 times at half-second steps, up to 10 game seconds, and returns false if no
        // settled capture menu appears.
        for (float t = 0; t < 10; t += 0.5f)
        {
            var menu = Object.FindObjectOfType<NewSquadMemberCardSelectionMenu>();
            // Only a menu whose onAnim is false counts, so the caller's Submit reaches cards that
            // have already landed.
            if (menu != null && !menu.onAnim) return true;
            var levelUp = Object.FindObjectOfType<NewUpgradeCardSelectionMenu>();
            // A settled level-up menu gets a Submit so the run keeps going toward the capture
            // menu.
            if (levelUp != null && !levelUp.onAnim) TestHost.Tap("UI/Submit");
            Engine.Run(0.5f);
        }
        return false;
    }

    [Fact]
    public void TheShardOfTheSecondWaveAddsBrautToTheSquadNothingWithSixSlotsFull()
    {
        StartRun();
        Player player = Players.playerList[0];
        GameManager.Instance.SkipWave();
        Assert.True(Engine.RunUntil(() => GameManager.Instance.currentWave == 1, 2f));
        Enemy carrier = GameManager.Instance.enemies.Find(e => e.actorInfo.ID == "Carrier");
        // The drop is read before the kill, so the same shard object can be spawned again later
        // for the full-squad case.
        GameObject shard = carrier.drop;
        carrier.GetDamage(new DamageInfo { damage = 100 });
        Assert.True(CaptureMenuOpen());
        TestHost.Tap("UI/Submit");
        Assert.Null(Object.FindObjectOfType<NewSquadMemberCardSelectionMenu>());
        Assert.Equal(CharacterEnum.Braut, player.AdquiredSkills[0].skill.characterIndex);
        Trait shared = DataCarrier.Instance.GetCharacter(CharacterEnum.Braut).traits[0];
        // A count of 2 means Braut's first trait was already counted once before Braut joined.
        Assert.Equal(2, Players.myTraits[shared]);

        // Six slots: the player and five members. A sixth member is refused and the menu closes.
        for (var c = CharacterEnum.Deruto; c <= CharacterEnum.Nana; c++)
        {
            // This adds the characters from Deruto to Nana by enum order. Together with Braut,
            // they must bring AdquiredSkills to 5, the count asserted after the refusal.
            player.InitializeAdiquiredSkill((SkillStruct)DataCarrier.Instance.GetCharacter(c).characterSupp.Clone());
        }
        // A pooled copy of the shard is spawned at the player's center and aimed straight at the
        // player, instead of killing another carrier.
        SimplePool.Spawn(shard, player.center.position, Quaternion.identity).GetComponent<ShardGetCharacter>().target = player;
        Assert.True(CaptureMenuOpen());
        TestHost.Tap("UI/Submit");
        Assert.Null(Object.FindObjectOfType<NewSquadMemberCardSelectionMenu>());
        Assert.Equal(5, player.AdquiredSkills.Count);
        Assert.Equal(2, Players.myTraits[shared]);
        // Closing the refused menu must also leave the game unpaused.
        Assert.False(SettingsManager.Instance.isPaused);
    }

    [Fact]
    public void TwoOfATraitInTheSquadApplyItsBehaviourOnlyTheMenusOwnerTogglesTraitInfo()
    {
        // The lobby from TestHost.Menu has a keyboard player. A gamepad is added as a second
        // device, and Braut is chosen for player index 1 after talking to the Coop NPC.
        TestHost.Menu();
        Scenes.StartServer();
        UnityEngine.InputSystem.InputSystem.AddDevice<UnityEngine.InputSystem.Gamepad>();
        TestHost.Talk("Coop");
        DataCarrier.Instance.SelectCharacter(CharacterEnum.Braut, 1);
        SceneManager.LoadScene("Stage1");
        Engine.Run(0.5f);
        Assert.Equal(2, Players.playerList.Count);                     // Sid and Braut share Hunter
        // This compares the counts in the dictionary's enumeration order, the same order the
        // badges show at the assert below.
        Assert.Equal(new[] { 2, 1, 1 }, new System.Collections.Generic.List<int>(Players.myTraits.Values));
        // Only the trait at count 2 gets a behaviour, so traits at count 1 apply none.
        Assert.IsType<HunterTraitBehaviour>(Assert.Single(Players.appliedTraits));
        TraitUI[] badges = NewUIManager.Instance.traitContainer.GetComponentsInChildren<TraitUI>();
        Assert.Equal(new[] { "Hunter2", "Status1", "Bouncy1" }, System.Array.ConvertAll(badges, b => b.myTrait.name + b.traitLevel.text));

        GameObject info = UIManager.Instance.traitInfoMenu;
        UIManager.Instance.SelectButtonPress(Players.playerList[0]);
        Assert.False(info.activeSelf);                                  // no menu open
        TestHost.Tap("Player/Start");
        Engine.Run(1f);
        // Start from the keyboard, the first device, opens a menu that belongs to player index 0.
        Assert.Equal(0, MultiplayerUISelector.Instance.playerToControlIndex);
        UIManager.Instance.SelectButtonPress(Players.playerList[1]);
        Assert.False(info.activeSelf);                                  // not the menu's owner
        // Tap without gamepad uses the keyboard, the owner's device, so Select toggles the info
        // menu both ways.
        TestHost.Tap("Player/Select");
        Assert.True(info.activeSelf);
        TestHost.Tap("Player/Select");
        Assert.False(info.activeSelf);
    }

    [Fact]
    public void EachTraitsBehaviourAppliesAtTierTwoWithoutExceptions()
    {
        var exceptions = new List<string>();
        // Only exceptions are collected here; plain error logs do not fail this test.
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text + "\n" + stack); };
        Application.logMessageReceived += log;
        try
        {
            StartRun();
            Player player = Players.playerList[0];
            foreach (Trait trait in DataCarrier.Instance.characterInfo.traits)
            {
                while (!Players.myTraits.TryGetValue(trait, out int n) || n < 2) Players.AddTrait(trait);
                Assert.Contains(trait.traitData[0].traitBehaviour, Players.appliedTraits);
            }
            player.status.currentHp = 100000;
            for (int i = 0; i < 600; i++)
            {
                // Each frame every enemy is moved 1.5 units to the player's right, so combat
                // traits get targets for the 600 frames.
                foreach (Enemy enemy in GameManager.Instance.enemies) enemy.transform.position = player.transform.position + Vector3.right * 1.5f;
                Engine.Frame();
            }
            Players.SetLevel(Players.level + 1);                        // level-up traits
            player.status.currentHp = player.status.status.HP.Value * 0.4f;   // low-HP traits
            Engine.Run(1f);
            // After the level-up and low-HP steps, a Companion object must exist somewhere in the
            // scene.
            Assert.NotNull(Object.FindObjectOfType<Companion>());
            Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
    }
}
