/*
 * A card that offers a character as a squad member. It shows the character's element background,
 * trait icons, visual, name, first support skill and level pips. Clicking it adds the character's
 * trait and skill, removes the character from PlayersManager's list, and closes the menus, but
 * only when shard space is available. Otherwise it just closes the menus. Selecting it also fills
 * the menu's trait slots.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShardSelectionCard : BaseSelectionCard
{
    public CharacterVisualSelector characterVisualSelector;
    public List<Image> traitsIcons = new List<Image>();


    NewSquadMemberCardSelectionMenu newSquadMemberCardSelectionMenu;
    Character character;



    public void Initialize(Character character, NewSquadMemberCardSelectionMenu newSquadMemberCardSelectionMenu)
    {
        this.character = character;
        this.newSquadMemberCardSelectionMenu = newSquadMemberCardSelectionMenu;
        initialAnim = true;

        SupportSkill skill = (SupportSkill)character.characterSupp.skill;
        // The background is picked by the element enum's integer value, so upgradeBacks must have
        // an entry for every element used.
        GetComponent<UnityEngine.UI.Image>().sprite = upgradeBacks[(int)character.characterElement];

        for (int i = 0; i < character.traits.Count; i++)
        {
            traitsIcons[i].sprite = character.traits[i].traitIcon;
            // Yellow marks a trait that PlayersManager.myTraits already holds, matching the
            // colouring in the menu's trait slots.
            traitsIcons[i].color = Singleton<PlayersManager>.Instance.myTraits.ContainsKey(character.traits[i]) ? Color.yellow : Color.white;
        }
        characterVisualSelector.Setup(character.characterEnum);

        TopName.text = LocalizationManager.GetTranslation(character.characterName);
        // Name and description come from the first entry of the support skill's GetSkills list,
        // which must not be empty.
        YellowName.text = LocalizationManager.GetTranslation(skill.GetSkills()[0].skillName);
        Description.text = LocalizationManager.GetTranslation(skill.GetSkills()[0].description);

        cardButton.onClick.RemoveAllListeners();
        cardButton.onClick.AddListener(() =>
        {
            if (Singleton<UIManager>.Instance.traitInfoMenu.activeInHierarchy)
                return;

            if (initialAnim) return;
            if (!Singleton<PlayersManager>.Instance.HasAvailableShardSpace)
            {
                Singleton<UIManager>.Instance.CloseMenus();
                return;
            }

            Singleton<AudioManager>.Instance.PlaySfx(7);
              
            Singleton<PlayersManager>.Instance.AddTrait(character);
            // The stored skill is a Clone() of characterSupp, cast back to SkillStruct.
            Singleton<PlayersManager>.Instance.playerToCollect.InitializeAdiquiredSkill((SkillStruct)character.characterSupp.Clone());
            Singleton<PlayersManager>.Instance.RemoveCharacterFromList(character.characterEnum);
            Singleton<PlayersManager>.Instance.UpdatePlayerToCollect();
            Singleton<UIManager>.Instance.CloseMenus();
        });

        // The maximum is fixed at 5, and the current value is the ShardLevel that the menu wrote
        // into skillLevel.
        UpdateLevels(5, character.characterSupp.skillLevel);
    }

    /// <summary>
    /// Shows the first maxLevel icons and fills those whose index is below currentLevel. With 7
    /// icons, max 5 and current 2, icons 0 to 4 show, 0 and 1 are filled, and icons 5 and 6 are
    /// hidden.
    /// </summary>
    public void UpdateLevels(int maxLevel, int currentLevel)
    {
        for (int i = 0; i < levelIcons.Count; i++)
        {
            bool active = i < maxLevel;
            levelIcons[i].SetActive(active);
            if (active)
                levelIcons[i].transform.GetChild(0).gameObject.SetActive(i < currentLevel);
        }
    }

    public override void OnSelect()
    {
        if (initialAnim) return;
        base.OnSelect();
        // This runs only after the intro throw, so the trait slots are not filled while the cards
        // are still animating.
        newSquadMemberCardSelectionMenu.OnSelectCharacter(character);
    }

    public override void OnDeselect()
    {
        if (initialAnim) return;
        base.OnDeselect();
    }

    public override void OnHover()
    {
        if (initialAnim) return;
        base.OnHover();
    }
}
