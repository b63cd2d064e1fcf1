using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card of the capture menu: shows a character and its support skill, and capturing it gives
/// that skill to the player whose turn it is to collect.
/// </summary>
public class SkillSuppCaptureUI : MonoBehaviour
{
    public Image characterImage;
    public TextMeshProUGUI characterName;
    public TextMeshProUGUI skillName;
    public TextMeshProUGUI skillDescription;
    public Button captureButton;

    public void Initialize(Character character)
    {
        SupportSkill skill = (SupportSkill)character.characterSupp.skill;
        characterImage.sprite = character.characterHead;
        characterName.text = LocalizationManager.GetTranslation(character.characterName);
        skillName.text = LocalizationManager.GetTranslation(skill.GetSkills()[0].skillName);
        skillDescription.text = LocalizationManager.GetTranslation(skill.GetSkills()[0].description);

        // Cards are reused between offers, so the previous character's handler is cleared first.
        captureButton.onClick.RemoveAllListeners();
        captureButton.onClick.AddListener(() =>
        {
            // With no shard space left, the click only closes the menu.
            if (!Singleton<PlayersManager>.Instance.HasAvailableShardSpace)
            {
                Singleton<UIManager>.Instance.CloseMenus();
                return;
            }

            Singleton<PlayersManager>.Instance.AddTrait(character);
            Singleton<PlayersManager>.Instance.playerToCollect.InitializeAdiquiredSkill((SkillStruct)character.characterSupp.Clone());
            Singleton<PlayersManager>.Instance.RemoveCharacterFromList(character.characterEnum);
            Singleton<PlayersManager>.Instance.UpdatePlayerToCollect();
            Singleton<UIManager>.Instance.CloseMenus();
        });
    }
}
