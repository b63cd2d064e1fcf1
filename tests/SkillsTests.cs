/*
 * These tests run each playable character through a Stage1 run and check that its skills log no
 * errors and hurt some enemy. They then check that every enemy type in one wave's opening burst
 * moves on its own. For each character, StartRun resets the game and selects that character in the
 * lobby step. Every Error or Exception log is collected into a single list through a Unity log
 * callback, and the callback is removed in finally. The list is never cleared, so the first
 * character that logs anything fails at its own assert.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Every character's skills and every enemy's movement, run in the Stage1 scene.
public class SkillsTests
{
    static GameManager Game => GameManager.Instance;
    static Player Player => PlayersManager.Instance.playerList[0];

    /// <summary>
    /// TestHost.Run resets the engine and the save before loading the scenes, so each character
    /// starts fresh. HP can only be raised once Stage1 has created the player.
    /// </summary>
    static void StartRun(CharacterEnum c)
    {
        TestHost.Run(() => DataCarrier.Instance.SelectCharacter(c));
        Player.status.currentHp = 100000;
    }

    [Fact]
    public void EachCharactersSkillsRunAndHurtAndEachEnemysMovementRuns()
    {
        var errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(text + "\n" + stack); };
        Application.logMessageReceived += log;
        try
        {
            // This depends on the enum order: it covers every CharacterEnum value from Sid to
            // LiuKong, inclusive.
            for (var c = CharacterEnum.Sid; c <= CharacterEnum.LiuKong; c++)
            {
                StartRun(c);
                TestHost.Tap("Player/AutoAim");
                for (int i = 0; i < 360; i++)
                {
                    // Enemies are put back at the same point before every frame, so they stay
                    // within reach whatever their own movement does.
                    foreach (Enemy enemy in Game.enemies) enemy.transform.position = new Vector3(1.5f, 0, 0);
                    Engine.Frame();
                }
                Assert.True(errors.Count == 0, c + ": " + string.Join("\n", errors));
                // Akari's dance hurts only when the player steps with its notes.
                Assert.True(c == CharacterEnum.Akari || Game.defeatedEnemies > 0 || Game.enemies.Exists(e => e.status.currentHp < e.status.status.HP.Value), c + " hurts no enemy");
            }

            StartRun(CharacterEnum.Sid);
            var enemies = new List<Enemy>();
            var starts = new List<Vector3>();
            foreach (PokemonScriptable info in Game.stage.waves[2].burstInicialEnemies.ConvertAll(e => e.enemy))
            {
                // Start points lie on a radius-5 circle around the origin, 25 degrees apart. The
                // first is (5,0,0), and the second is that point turned 25 degrees.
                starts.Add(Quaternion.Euler(0, 0, 25 * starts.Count) * Vector3.right * 5);
                enemies.Add(Game.InstantiateEnemy(info, starts[starts.Count - 1]));
                // The high HP keeps every enemy alive through the 4 seconds, so a kill cannot hide
                // a lack of movement.
                enemies[enemies.Count - 1].status.currentHp = 100000;
            }
            Engine.Run(4f);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
            for (int i = 0; i < enemies.Count; i++)
            {
                // Index i pairs each enemy with its own start point, because both lists are
                // appended together in the loop above.
                Assert.True(Vector3.Distance(starts[i], enemies[i].transform.position) > 0.5f, enemies[i].actorInfo.ID + " does not move");
            }
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
    }
}
