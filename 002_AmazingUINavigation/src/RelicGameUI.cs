/*
 * Shows one relic in the HUD and links the relic back to this UI. Skill relics also get a cooldown
 * bar bound to the matching skill.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RelicGameUI : MonoBehaviour
{
    public Relic relic;

    [Header("UI")]
    public Image relicImage;

    public CooldownBar cooldownBar;

    public TMPro.TextMeshProUGUI stackText;

    public void Setup(Relic relic, List<SkillStruct> skills)
    {
        this.relic = relic;
        // Back-reference, so the relic itself can reach this UI.
        relic.gameUI = this;
        relicImage.sprite = relic.relicSprite;
        stackText.gameObject.SetActive(relic.hasStacks);
        SkillRelic skillRelic = relic as SkillRelic;
        if (skillRelic == null)
        {
            cooldownBar.gameObject.SetActive(value: false);
            return;
        }
        // With no skills, it returns before the cooldown bar is touched, so the bar keeps whatever
        // state it had.
        if (skills.Count == 0)
        {
            return;
        }
        // Starts from the first skill, and the loop keeps the last skill that matches the relic's
        // skill; with no match, the first skill is used.
        SkillStruct skillStruct = skills[0];
        foreach (SkillStruct skill in skills)
        {
            if (skill.skill == skillRelic.skill.skill)
            {
                skillStruct = skill;
            }
        }
        cooldownBar.gameObject.SetActive(value: true);
        cooldownBar.cooldownBar.color = Color.white;
        cooldownBar.Setup(skillStruct);
    }
}
