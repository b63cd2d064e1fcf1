/*
 * Counts enemy kills as stacks once a player other than index 1 applies it; the kill listener
 * attaches one second later. When the count reaches stackToSkill, it resets, and every living
 * player gets all the effects and the visual. The stack text refreshes after every kill.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/SkillByKillsStackRelic", order = 1)]
public class SkillByKillsStackRelic : Relic
{
    [SerializeReference] public List<BaseEffect> effects = new List<BaseEffect>();
    public int stackToSkill = 100;

    public override void ApplyRelic(Actor actor)
    {
        base.ApplyRelic(actor);
        Player player = (actor as Player);

        if (player.playerIndex == 1)
        {
            return;
        }

        player.StartCoroutine(wait());
    }

    public IEnumerator wait()
    {
        yield return new WaitForSeconds(1);
        GameManager.Instance.onKilledEnemy.AddListener(OnKilledEnemy);
        UpdateStacksText();
    }

    public void OnKilledEnemy(Enemy enemy)
    {
        stacks++;
        // With the default 100, the 100th kill triggers and leaves the count at 0.
        if (stacks >= stackToSkill)
        {
            stacks = 0;

            foreach (var player in PlayersManager.Instance.ListAlivePlayers())
            {
                foreach (var item in effects)
                {
                    item.Apply(player);
                }

                SpawnVisual(player);
            }
           
        }

        UpdateStacksText();
    }

    public void UpdateStacksText()
    {
        gameUI.stackText.text = stacks.ToString();
    }

}
