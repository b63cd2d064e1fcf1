/*
 * Singleton that drives the in-game HUD. It fills the skill slots for one or two players, shows
 * relic icons, spawns boss health bars, rebuilds the trait list, plays a timed popup for newly
 * gained upgrades and fades a black screen. StartGame must run before SetupSkills, because it
 * caches the GameManager player that SetupSkills reads. It also subscribes SetupSkills to every
 * player's onUpdateSkills, so the bottom bar refreshes whenever skills change. The black screen
 * starts opaque in Start and is cleared either by the InitialAnim fade or at once by
 * ClearBlackScreen.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewUIManager : Singleton<NewUIManager>
{
    /// <summary>
    /// Null until StartGame runs; SetupSkills and ResetSkills dereference it.
    /// </summary>
    private Player player;

    [Header("Skills")]
    public List<CharacterBottomUI> CharacterBottomSkills = new List<CharacterBottomUI>();

    [Header("Relics")]
    public List<RelicGameUI> relics = new List<RelicGameUI>();

    [Header("Boss")]
    public Transform bossHpBarsContainer;

    public BossHpBar bossHpBarPrefab;

    [Header("New Thing")]
    public NewThingBox newThingBox;

    /// <summary>
    /// Holds the popup's fade sequence so a new popup can finish the previous one before starting
    /// its own.
    /// </summary>
    private Sequence currentSequence;

    [Header("Events")]
    public EventUI eventUi;

    public EventHeaderUI eventHeaderUI;

    [Header("Trait")]
    public Transform traitContainer;

    public TraitUI traitUIPrefab;

    public TraitInfo myTraitInfo;

    [Header("Menus")]
    public CanvasGroup blackScreen;

    [SerializeField]
    private GameObject settings;

    private void Start()
    {
        blackScreen.alpha = 1f;
    }

    public void ClearBlackScreen()
    {
        // Finishing any running fade first (such as InitialAnim's) stops that tween from writing
        // alpha again after it has been set to 0.
        blackScreen.DOComplete();
        blackScreen.alpha = 0f;
    }

    public void CloseInfoOnEnd()
    {
        newThingBox.gameObject.SetActive(value: false);
        eventUi.gameObject.SetActive(value: false);
        eventHeaderUI.gameObject.SetActive(value: false);
    }

    public void StartGame()
    {
        player = Singleton<GameManager>.Instance.player;
        ResetSkills();
        eventUi.gameObject.SetActive(value: false);
        // Delegate.Combine appends the handler, so every call to StartGame adds one more
        // SetupSkills subscription per player.
        foreach (Player player in Singleton<PlayersManager>.Instance.playerList)
        {
            player.onUpdateSkills = (Action)Delegate.Combine(player.onUpdateSkills, new Action(SetupSkills));
        }
    }

    private void Update()
    {
    }

    public void InitialAnim()
    {
        // Waits 1 s, then fades over 4 s, so the screen is fully clear 5 s after the call.
        blackScreen.DOFade(0f, 4f).SetDelay(1f);
    }

    public void ResetSkills()
    {
        foreach (CharacterBottomUI characterBottomSkill in CharacterBottomSkills)
        {
            characterBottomSkill.gameObject.SetActive(value: false);
        }
        CharacterBottomSkills[0].gameObject.SetActive(value: true);
        SetupSkills();
    }

    public void SetupSkills()
    {
        CharacterBottomSkills[0].Setup(player.Skills);
        CharacterBottomSkills[0].gameObject.SetActive(value: true);
        // Acquired skill i goes to slot i + 1; two acquired skills fill slots 1 and 2. Slots are
        // only switched on here, and hiding is left to ResetSkills and ResetSkillsAfterRemove.
        for (int i = 0; i < player.AdquiredSkills.Count; i++)
        {
            CharacterBottomUI characterBottomUI = CharacterBottomSkills[i + 1];
            List<SkillStruct> skillList = new List<SkillStruct>();
            skillList.Add(player.AdquiredSkills[i]);
            characterBottomUI.Setup(skillList);
            CharacterBottomSkills[i + 1].gameObject.SetActive(value: true);
        }
        // With a single player, slots 3 and above are left as they are.
        if (Singleton<PlayersManager>.Instance.playerList.Count <= 1)
        {
            return;
        }
        CharacterBottomSkills[3].Setup(Singleton<PlayersManager>.Instance.playerList[1].Skills);
        CharacterBottomSkills[3].gameObject.SetActive(value: true);
        // The second player's acquired skill j goes to slot j + 4, so j = 1 lands in slot 5.
        for (int j = 0; j < Singleton<PlayersManager>.Instance.playerList[1].AdquiredSkills.Count; j++)
        {
            CharacterBottomUI characterBottomUI = CharacterBottomSkills[j + 4];
            List<SkillStruct> skillList = new List<SkillStruct>();
            skillList.Add(Singleton<PlayersManager>.Instance.playerList[1].AdquiredSkills[j]);
            characterBottomUI.Setup(skillList);
            CharacterBottomSkills[j + 4].gameObject.SetActive(value: true);
        }
    }

    public void ResetSkillsAfterRemove()
    {
        CharacterBottomSkills[0].gameObject.SetActive(value: true);
        CharacterBottomSkills[1].gameObject.SetActive(value: false);
        CharacterBottomSkills[2].gameObject.SetActive(value: false);
        // Slot 3 stays visible only when a second player exists.
        CharacterBottomSkills[3].gameObject.SetActive(Singleton<PlayersManager>.Instance.playerList.Count > 1);
        CharacterBottomSkills[4].gameObject.SetActive(value: false);
        CharacterBottomSkills[5].gameObject.SetActive(value: false);
    }

    public void ResetRelics()
    {
        foreach (RelicGameUI relic in relics)
        {
            relic.gameObject.SetActive(value: false);
        }
    }

    public void SetupRelics()
    {
        // UI slot i mirrors player.relics[i], so player.relics needs at least as many entries as
        // this list; null entries hide their slot.
        for (int i = 0; i < relics.Count; i++)
        {
            if (Singleton<GameManager>.Instance.player.relics[i] != null)
            {
                relics[i].gameObject.SetActive(value: true);
                relics[i].Setup(Singleton<GameManager>.Instance.player.relics[i], Singleton<GameManager>.Instance.player.RelicSkills);
            }
            else
            {
                relics[i].gameObject.SetActive(value: false);
            }
        }
    }

    /// <summary>
    /// Shows the popup. It fades in over 0.3 s, holds for 3.4 s and fades out over 0.3 s, 4.0 s in
    /// all.
    /// </summary>
    public void NewThing(Upgrade upg, int level, bool max)
    {
        newThingBox.gameObject.SetActive(value: true);
        // Completing any earlier punch first stops overlapping punches from adding to the scale.
        newThingBox.transform.DOComplete();
        newThingBox.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f, 10);
        newThingBox.StartUpgrade(upg, level, max);
        // Complete jumps the old sequence to its end, where alpha is 0, so it cannot fight the new
        // fade that starts below.
        currentSequence?.Complete();
        newThingBox.cg.alpha = 0f;
        currentSequence = DOTween.Sequence();
        currentSequence.Append(newThingBox.cg.DOFade(1f, 0.3f));
        currentSequence.AppendInterval(3.4f);
        currentSequence.Append(newThingBox.cg.DOFade(0f, 0.3f));
        currentSequence.Play();
    }

    public void SetBossBar(Enemy enemy)
    {
        // Each call adds another bar under the container, and nothing here removes bars.
        UnityEngine.Object.Instantiate(bossHpBarPrefab, bossHpBarsContainer).Setup(enemy);
    }

    public void UpdateTraits(Dictionary<Trait, int> Traits)
    {
        // Unity's Destroy is deferred until the end of the frame, so removing children while
        // iterating the container does not disturb the loop.
        foreach (Transform item in traitContainer)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
        foreach (KeyValuePair<Trait, int> Trait in Traits)
        {
            TraitUI traitUI = UnityEngine.Object.Instantiate(traitUIPrefab);
            traitUI.myTraitInfo = myTraitInfo;
            // worldPositionStays false keeps the prefab's local layout relative to the container.
            traitUI.transform.SetParent(traitContainer, worldPositionStays: false);
            traitUI.Init(Trait.Key, Trait.Value);
        }
    }
}
