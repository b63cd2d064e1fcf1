/*
 * Fills an Image from a skill's timer each frame once Setup has given it a skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class CooldownBar : MonoBehaviour
{
    public Image cooldownBar;
    public SkillStruct skillStruct;

    CanvasGroup cg;

    public void Setup(SkillStruct skill)
    {
        cg = GetComponent<CanvasGroup>();
        skillStruct = skill;
    }
    private void Update()
    {
        if (skillStruct == null)
            return;

        if (skillStruct.skill == null)
            return;

        // The fill is timer divided by Cooldown; for example, timer 1.5 with Cooldown 3 gives 0.5.
        UpdateValue(skillStruct.timer / skillStruct.Cooldown);
    }
    public void UpdateValue(float alpha)
    {
        cooldownBar.fillAmount = alpha;
    }
    public void UpdateValue(float currentValue, float maxValue)
    {
        cooldownBar.fillAmount = currentValue / maxValue;
    }
}
