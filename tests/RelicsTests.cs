/*
 * Puts each of the 32 relic ids through a Stage1 run. StartRun equips the relic in slot 0 during
 * the setup that TestHost.Run takes, attaches a handler that collects logged exceptions, and gives
 * the run one second. The theory then deals damage and taps Dash so that relics acting on hits or
 * dashes fire. It checks the id, the absence of exceptions and the relic's UI slot, then matches
 * the relic's concrete type to the effect the test expects of it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// Each relic, equipped as the relics page equips it, applies to the player in a Stage1 run.
public class RelicsTests
{
    /// <summary>
    /// Yields 1 to 32 as one-argument rows; each is later formatted as three digits, so 7 is
    /// checked against "007".
    /// </summary>
    public static IEnumerable<object[]> Relics => Enumerable.Range(1, 32).Select(i => new object[] { i });

    // The lobby with the relic equipped in slot 0 (a second gamepad player in co-op), then the run.
    static List<string> StartRun(int relic, bool coop = false)
    {
        // The handler is attached inside the setup, so only exceptions logged from that point on
        // are counted.
        var exceptions = new List<string>();
        TestHost.Run(() =>
        {
            if (coop)
            {
                InputSystem.AddDevice<Keyboard>();
                InputSystem.AddDevice<Gamepad>();
                // SelectCharacter with 1 gives the second player slot a character, so the run
                // starts with two players.
                DataCarrier.Instance.SelectCharacter(CharacterEnum.Sid, 1);
            }
            DataCarrier.Instance.SelectRelic(0, DataCarrier.Instance.GetRelicInfo(relic));
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + stack); };
        });
        Engine.Run(1f);
        return exceptions;
    }

    [Theory]
    [MemberData(nameof(Relics))]
    public void EachRelicAppliesToThePlayer(int index)
    {
        List<string> exceptions = StartRun(index);
        Player player = PlayersManager.Instance.playerList[0];
        Relic relic = player.relics[0];
        player.GetDamage(new DamageInfo { damage = 10, damageOwner = GameManager.Instance.enemies[0] });   // on-damage relics
        TestHost.Tap("Player/Dash");                                                                       // on-dash relics
        Engine.Run(1f);
        // The id is read from the relic instance taken before the damage and the dash, so the
        // check covers what was equipped.
        Assert.Equal(index.ToString("000"), relic.id);
        Assert.Empty(exceptions);
        RelicGameUI ui = NewUIManager.Instance.relics[0];
        Assert.True(ui.gameObject.activeSelf);
        Assert.Same(relic.relicSprite, ui.relicImage.sprite);
        // Only the types listed get an effect check; any other relic passes on the id, exception
        // and UI checks alone.
        switch (relic)
        {
            // 120 here against the 100 HP a plain run starts with, as RunTests shows.
            case StatusRelic _: Assert.Equal(120, player.status.status.HP.Value); break;
            case SkillRelic _: Assert.Same(((SkillRelic)relic).skill.skill, player.RelicSkills.Single().skill); break;
            case RerollRelic _: Assert.Equal(3 + 6, GameManager.Instance.Rerolls); break;
            case TraitRelic r: Assert.True(PlayersManager.Instance.myTraits.ContainsKey(r.trait)); break;
            case ChildObjectRelic _: Assert.NotNull(player.center.GetComponentInChildren<ReflectorRelic>()); break;
            case BingoRelic _: Assert.NotNull(player.GetComponentInChildren<BingoManager>()); break;
            case FaixaMarromRelic _: Assert.Equal("0", ui.stackText.text); break;
        }
    }

    [Fact]
    public void SpawnRelicSpawnsForPlayerOneOnly()
    {
        // Relic 26 is equipped in co-op; both players carry a SpawnRelic, yet only one object
        // named RelicTotem exists.
        Assert.Empty(StartRun(26, coop: true));
        Assert.Equal(2, PlayersManager.Instance.playerList.Count);
        Assert.All(PlayersManager.Instance.playerList, p => Assert.IsType<SpawnRelic>(p.relics[0]));
        Assert.Single(Object.FindObjectsOfType<Transform>(false), t => t.name.StartsWith("RelicTotem"));
    }
}
