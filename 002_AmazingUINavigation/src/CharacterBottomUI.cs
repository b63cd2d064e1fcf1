/*
 * Fills a character's bottom panel from a skill list. The first skill sets the portrait, the level
 * text and the bar color, and up to two cooldown bars are shown, one per skill.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CharacterBottomUI : MonoBehaviour
{
    [Header("UI")]
    public CharacterVisualSelector charactersVisual;
    public TextMeshProUGUI characterLevel;
    [Header("Info")]
    public List<SkillStruct> skills = new List<SkillStruct>();
    public List<CooldownBar> cooldownBars = new List<CooldownBar>();

    public void Setup(List<SkillStruct> skills)
    {
        this.skills = skills;

        // The list must hold at least one skill, and cooldownBars needs at least as many entries
        // as bars enabled below.
        charactersVisual.Setup(skills[0].skill.characterIndex);
        characterLevel.text = skills[0].skillLevel.ToString();

        if(skills[0].skillLevel == skills[0].skill.maxLevel)
        {
            characterLevel.color = Color.yellow;
            characterLevel.fontSize = 11;
        }

        foreach (var bar in cooldownBars)
        {
            bar.gameObject.SetActive(false);
        }

        int barsToEnable = Mathf.Clamp(skills.Count, 0, 2);

        for (int i = 0; i < barsToEnable; i++)
        {
            cooldownBars[i].gameObject.SetActive(true);
            cooldownBars[i].Setup(skills[i]);
            // Every enabled bar uses the first skill's element color.
            cooldownBars[i].cooldownBar.color = Singleton<DataCarrier>.Instance.GetElementColor(skills[0].skill.element);
        }
    }
}
