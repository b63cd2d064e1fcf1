/*
 * A stacking relic that starts when a player other than index 1 applies it. After a short delay it
 * resets its stacks and starts a loop that adds one stack every timeToStack seconds, up to
 * maxLevel, while any player lives. It also hooks every player's damage event. On any such hit,
 * each living player fires the skill at a level equal to the current stacks, then stacks and timer
 * return to zero. The UI text mirrors every change.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/FaixaMarromRelic", order = 1)]
public class FaixaMarromRelic : Relic
{
    public SkillStruct skill;
    public float timeToStack = 10;
    public int maxLevel = 100;
    /// <summary>
    /// Shared between the stacking loop and the damage handler, so a hit restarts the countdown to
    /// the next stack.
    /// </summary>
    float elapsedTime;

    public override void ApplyRelic(Actor actor) {
        Player player = (actor as Player);

        if (player.playerIndex == 1) {
            return;
        }

        player.StartCoroutine(wait());
    }

    public IEnumerator wait()
    {
        yield return new WaitForSeconds(0.1f);
        stacks = 0;
        UpdateStacksText();
        PlayersManager.Instance.StartCoroutine(Life());
        foreach (var player in PlayersManager.Instance.playerList)
        {
            player.onGetDamage.AddListener(OnGetDamage);
        }
    }

    public IEnumerator Life()
    {
        elapsedTime = 0;
        while (PlayersManager.Instance.ListAlivePlayers().Count > 0)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= timeToStack && stacks < maxLevel)
            {
                stacks++;

                UpdateStacksText();
               
                elapsedTime = 0;
            }
            yield return null;
        }
    }
    public void OnGetDamage(DamageInfo damage)
    {
        foreach (var item in PlayersManager.Instance.ListAlivePlayers())
        {
            skill.skillLevel = stacks;
            item.NewAttack(skill, false);
        }
        elapsedTime = 0;
        stacks = 0;
        UpdateStacksText();
    }

    public void UpdateStacksText() {
        gameUI.stackText.text = stacks.ToString();
    }
}
