/*
 * Adds extra skills to dashes. When applied for player index 0, it subscribes the before-dash
 * event of every player in the list. Each dash then appends the start and end skill structs that
 * have a skill to the dash parameters, at a level derived from the current wave.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/Relics/DashSkillRelic", order = 1)]
public class DashSkillRelic : Relic
{
    public SkillStruct startDashSkill;
    public SkillStruct endDashSkill;
    public int levelByWaves;


    public override void ApplyRelic(Actor actor)
    {
        var player = actor as Player;

        if (player.playerIndex != 0)
            return;

        // Only player 0's application subscribes, and it covers all players, so each player's dash
        // is hooked once.
        foreach (Player play in Singleton<PlayersManager>.Instance.playerList)
        {
            play.onBeforeDash.AddListener(OnBeforeDash);
        }
    }

    public void OnBeforeDash(DashJumpSkillParams dashJumpSkillParams)
    {
        if (startDashSkill.skill != null)
        {
            int lvl = 0;
            if (levelByWaves > 0)
            {
                // Integer division: wave 7 with levelByWaves 3 gives level 2. A levelByWaves of 0
                // or less keeps level 0 and never divides.
                lvl = (Singleton<GameManager>.Instance.currentWave) / levelByWaves;
            }

            startDashSkill.skillLevel = lvl;

            dashJumpSkillParams.onStartSkill.Add(startDashSkill);
        }

        if (endDashSkill.skill != null)
        {
            int lvl = 0;
            if (levelByWaves > 0)
            {
                lvl = (Singleton<GameManager>.Instance.currentWave) / levelByWaves;
            }

            endDashSkill.skillLevel = lvl;

            dashJumpSkillParams.onEndSkill.Add(endDashSkill);
        }
    }
}
