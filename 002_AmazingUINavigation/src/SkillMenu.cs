/*
 * Fills a skill info panel from a SkillStruct's skill: the image and the translated name and
 * description. Clear hides the image and shows placeholder text.
 */
using I2.Loc;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SkillMenu : MonoBehaviour
{
    public Image skillImage;
    public TextMeshProUGUI skillName;
    public TextMeshProUGUI skillDescription;
    
    public void Initialize(SkillStruct skill)
    {
        skillImage.enabled = true;
        skillImage.sprite = skill.skill.sprite;
        skillName.text = LocalizationManager.GetTranslation(skill.skill.skillName);
        skillDescription.text = LocalizationManager.GetTranslation(skill.skill.description);
    }
    
    public void Clear()
    {
        skillImage.enabled = false;
        skillName.text = "???";
        skillDescription.text = "...";
    }
}
