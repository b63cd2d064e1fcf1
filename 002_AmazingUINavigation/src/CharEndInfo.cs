/*
 * Fills an end-of-run panel for one character from its damage record. It shows the box, looks up
 * the character's localized name and visuals, derives time on field, and prints the damage
 * figures. It then searches the player list for a level to display.
 */
using UnityEngine;
using TMPro;

public class CharEndInfo : MonoBehaviour
{
    public GameObject boxInfo;
    public TextMeshProUGUI characterNameText;
    public TextMeshProUGUI characterLvlText;
    public CharacterVisualSelector characterVisualSelector;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI damageText;
    public TextMeshProUGUI damageBossText;
    public TextMeshProUGUI dpsText;

    public void Setup(CharacterDamageData characterDamageData)
    {
        boxInfo.SetActive(true);

        Character character = Singleton<DataCarrier>.Instance.GetCharacter(characterDamageData.character);
        characterNameText.text = I2.Loc.LocalizationManager.GetTranslation(character.characterName, true);
        characterVisualSelector.Setup(characterDamageData.character);
        // Time is counted from when the character joined the run. For example, a total of 600 s
        // and a start_second of 240 shows 360 s.
        timeText.text = TimerText.TimeTextBySec(Singleton<StatisticsManager>.Instance.statisticsData.total_seconds - characterDamageData.start_second);
        damageText.text = characterDamageData.damage.ToString();
        damageBossText.text = characterDamageData.damage_boss.ToString();
        dpsText.text = characterDamageData.dps.ToString("0.0");

        // The level comes from the player's first skill when the player plays this character,
        // otherwise from an acquired skill tied to this character. If nothing matches,
        // characterLvlText keeps the text it already had.
        foreach(Player player in Singleton<PlayersManager>.Instance.playerList)
        {
            if(player.character.characterEnum == characterDamageData.character){
                characterLvlText.text = player.Skills[0].skillLevel.ToString();
                break;
            }else {
                foreach(SkillStruct skill in player.AdquiredSkills)
                {
                    if(skill.skill.characterIndex == characterDamageData.character){
                        characterLvlText.text = skill.skillLevel.ToString();
                        break;
                    }
                }
            }
        }

    }
}
