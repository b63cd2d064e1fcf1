/*
 * Squad-member variant of the card menu. It offers either up to four random unlocked skills the
 * player has not yet acquired, or exactly one given character with rerolls locked and hidden.
 * Every offered character gets its skillLevel set to ShardLevel. A row of trait slots shows the
 * traits of whichever card is selected, using OnSelectCharacter, which ShardSelectionCard calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZLinq;
public class NewSquadMemberCardSelectionMenu : CardSelectionMenu
{
    public int ShardLevel;
    public List<TraitInfo> traits = new List<TraitInfo>();
    public void InitializeNewSquadMember(Player player, int level)
    {
        lockRoll = false;
        ShardLevel = level;
        DeactivateCards();
        DeactivateTraits();
        StopAllCoroutines();
        StartCoroutine(InitializeNewSquadMemberCorou(player));
        rerollsAnchor.gameObject.SetActive(true);
    }

    public IEnumerator InitializeNewSquadMemberCorou(Player player)
    {
        InitializePlayerInfo(player);
        yield return StartCoroutine(InitialAnim());
        RandomSkills();
    }

    public void DeactivateTraits()
    {
        foreach (TraitInfo trait in traits)
        {
            trait.transform.DOComplete();
            trait.transform.localScale = Vector3.zero;
        }
    }

    public void RandomSkills()
    {
        DeactivateTraits();
      
        List<Character> allSkills = new List<Character>();
        foreach (var skill in Singleton<PlayersManager>.Instance.skills)
        {
            if (skill.unlocked)
             allSkills.Add((Character)skill.Clone());
        }
        Extensions.Shuffle(allSkills);
        //Check if atrs have already been selected, if yes, disqualificate
        allSkills = allSkills.AsValueEnumerable().Where(skill => !Singleton<PlayersManager>.Instance.playerToCollect.AdquiredSkills.AsValueEnumerable().Any(ps => ps.skill == skill.characterSupp.skill)).ToList();
        foreach (var item in allSkills)
        {
            item.characterSupp.skillLevel = ShardLevel;
        }
        // At most four cards are filled. With no skills left, InitializeCards still shows one card
        // because of its clamp.
        int maxAmount = 4;
        if (allSkills.Count < 4)
        {
            maxAmount = allSkills.Count;
            rerollsAnchor.gameObject.SetActive(false);
        }
        for (int i = 0; i < maxAmount; i++)
        {
            (cards[i] as ShardSelectionCard).Initialize(allSkills[i], this);
        }

        InitializeCards(maxAmount);
    }

    public void InitializeNewSpecificSquadMember(Player player, int level, CharacterEnum charac)
    {
        // lockRoll makes CanReroll return false, so the button stays non-interactable and the
        // Reroll overrides do nothing.
        lockRoll = true;
        ShardLevel = level;
        DeactivateCards();
        DeactivateTraits();
        StopAllCoroutines();
        StartCoroutine(InitializeNewSpecificSquadMemberCorou(player, charac));
        rerollsAnchor.gameObject.SetActive(false);
    }
    public IEnumerator InitializeNewSpecificSquadMemberCorou(Player player, CharacterEnum charac)
    {
        InitializePlayerInfo(player);
        yield return StartCoroutine(InitialAnim());
        SpecificSkill(charac);
    }
    public void SpecificSkill(CharacterEnum charac)
    {
        DeactivateTraits();
        var character = Singleton<DataCarrier>.Instance.GetCharacter(charac);
        character.characterSupp.skillLevel = ShardLevel;
        (cards[0] as ShardSelectionCard).Initialize(character, this);
        // Passing false sets allowReroll to false, and AnimateCards hides rerollsAnchor.
        InitializeCards(1, false);
    }

    /// <summary>
    /// Hides every trait slot, then shows one slot per trait of the character, in yellow if
    /// PlayersManager.myTraits already holds that trait. traits must have at least as many slots as
    /// the character has traits.
    /// </summary>
    public void OnSelectCharacter(Character character)
    {
        DeactivateTraits();
        for (int i = 0; i < character.traits.Count; i++)
        {
            traits[i].Setup(character.traits[i]);
            traits[i].traitImage.color = Singleton<PlayersManager>.Instance.myTraits.ContainsKey(character.traits[i]) ? Color.yellow : Color.white;
            traits[i].transform.DOScale(1, 0.3f).SetEase(Ease.OutBounce).SetUpdate(true);
        }
    }

    /// <summary>
    /// Pops in every trait slot in turn, 0.1s apart in realtime.
    /// </summary>
    public IEnumerator TraitsVisual()
    {
        for (int i = 0; i < traits.Count; i++)
        {
            traits[i].transform.DOScale(1, 0.3f).SetEase(Ease.OutBounce).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    public override void Reroll()
    {
        if (!CanReroll()) return;
        base.Reroll();
        RandomSkills();
    }
}
