/*
 * Each reroll by a player fires the skill from that player after a random delay of 0.1 to 1
 * second, scheduled through DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/SkillOnReroll", order = 1)]
public class SkillOnReroll : Relic
{
    public SkillStruct skill;
    Player player;
    public override void ApplyRelic(Actor actor)
    {
        player = (actor as Player);
        player.onReroll.AddListener(OnReroll);
    }

    public void OnReroll(Player player)
    {
        DOVirtual.DelayedCall(Random.Range(0.1f, 1f), () =>
        {
            player.NewAttack(skill, false);
        });
    }
}
