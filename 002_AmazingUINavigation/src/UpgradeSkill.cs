using UnityEngine;

/// <summary>
/// Level-up of a skill. With skill set (or character being the player's own) it raises the main
/// skill and records selectedOption in the skill's upgradeIndexes; otherwise it raises the
/// player's support skill of character.
/// </summary>
public class UpgradeSkill : Upgrade
{
    public Character character;
    public Skill skill;
    public int selectedOption;
    public string upgradeExtraText;

    public UpgradeSkill()
    {
    }

    public UpgradeSkill(Character character)
    {
        this.character = character;
    }

    public override void ApplyUpgrade(Player player)
    {
        SkillStruct target = FindSkill(player);
        if (target == null || target.skill == null || target.MaxLevel()) return;

        target.skillLevel++;
        if (player.Skills.Count > 0 && target == player.Skills[0])
        {
            target.skill.upgradeIndexes.Add(selectedOption);
            player.onNewPlayerSkillLevel?.Invoke();
        }
        player.RecalculateCds();
        player.onUpdateSkills?.Invoke();
    }

    SkillStruct FindSkill(Player player)
    {
        if (skill != null)
        {
            SkillStruct own = player.Skills.Find(s => s.skill == skill);
            return own ?? player.AdquiredSkills.Find(s => s.skill == skill);
        }
        if (character == null) return null;
        if (player.character != null && player.character.characterEnum == character.characterEnum && player.Skills.Count > 0)
        {
            return player.Skills[0];
        }
        return player.AdquiredSkills.Find(s => s.skill != null && s.skill.characterIndex == character.characterEnum);
    }
}
