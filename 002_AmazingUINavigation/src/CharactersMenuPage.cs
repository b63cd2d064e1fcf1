/*
 * Drives the character selection page, which has a grid of slots matched index for index to
 * DataCarrier's character list, an info frame (element, gender, traits, stats, up to two skills)
 * and skills, lore and unlock panels. Opening the page wires every slot toggle, refreshes the
 * slots from the data, resets to grid page 0 and reselects the character saved for that player.
 * Every selection path ends in SelectCharacter, which marks one toggle and then fills the frame as
 * playable (skills panel, Play button) or locked (unlock panel, masked texts). Confirming stores
 * the choice in DataCarrier but refuses locked characters and, in coop, the character the other
 * player holds. selectedCharacterIndex is the state that every panel and button handler reads.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using Personagens;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharactersMenuPage : BaseMenuPage
{
    /// <summary>
    /// One slot per character: slot i shows characterList[i], so this list must be at least as long
    /// as the character list.
    /// </summary>
    public List<BotaoPersonagemUI> personagemUIList = new();

    /// <summary>
    /// Index into both personagemUIList and characterList; the info, upgrade, trait and confirm
    /// handlers all read the character at this index.
    /// </summary>
    public int selectedCharacterIndex;
    /// <summary>
    /// Indexed by (int)characterElement, so it needs one sprite per element value in enum order.
    /// </summary>
    public List<Sprite> elementSprites = new();
    /// <summary>
    /// Indexed by (int)gender; CharacterInfoUI leaves only the matching entry active.
    /// </summary>
    public List<GameObject> generos = new();

    [Header("UI")]
    public Image elementImage;

    public TextMeshProUGUI elementText;
    public CharacterVisualSelector characterVisualSelector;

    //Mostrar informações sobre o personagem etc.
    public TextMeshProUGUI characterNameText;

    public TextMeshProUGUI characterTitleText;
    public TextMeshProUGUI characterLoreText;
    public TextMeshProUGUI characterUnlockText;

    public Button playButton;
    public GameObject frameInfo;

    /// <summary>
    /// currentPage is the visible grid page, which SelectPage keeps within 0..pages.Count-1.
    /// </summary>
    [Header("Pages")]
    public int currentPage;

    public GameObject skillsPanel;
    public Button toSkillsPanelButton;
    public GameObject lorePanel;
    public Button toLorePanelButton;
    public GameObject unlockPanel;
    public GameObject pagesPanel;
    /// <summary>
    /// Each page holds up to 20 slots (see GetPageForItem), and its first child gets focus when the
    /// page is selected.
    /// </summary>
    public List<GameObject> pages = new();
    public TextMeshProUGUI pageText;

    /// <summary>
    /// traitsImages and traitsTexts are filled in pairs, one pair per trait, so both lists need at
    /// least as many entries as a character has traits.
    /// </summary>
    [Header("InfoBox")]
    public List<Image> traitsImages = new();

    public List<TextMeshProUGUI> traitsTexts = new();
    public TraitInfo traitInfo;
    /// <summary>
    /// LoadSkills uses at most the first two entries.
    /// </summary>
    public List<SkillMenu> skillsMenu = new();
    public TextMeshProUGUI hpText;
    public TextMeshProUGUI movSpeedText;

    [Header("Upgrades")]
    public Button buyUpgrade;
    public GameObject upgradeContainer;

    public TextMeshProUGUI upgradeCost;

    //Events
    public UnityEvent onConfirmedSelection = new();
    /// <summary>
    /// Raised by NextPage and PreviousPage before the page index changes.
    /// </summary>
    public UnityEvent onChangePage = new();

    /// <summary>
    /// RemoveAllListeners drops only listeners added from code, so each button ends up with exactly
    /// one code handler on top of any set in the inspector.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        playButton.onClick.RemoveAllListeners();
        playButton.onClick.AddListener(() => { ConfirmSelection(); });

        buyUpgrade.onClick.RemoveAllListeners();
        buyUpgrade.onClick.AddListener(() => { UpdateCharacter(); });

        toSkillsPanelButton.onClick.RemoveAllListeners();
        toSkillsPanelButton.onClick.AddListener(() => { SkillPanel(); });

        toLorePanelButton.onClick.RemoveAllListeners();
        toLorePanelButton.onClick.AddListener(() => { LorePanel(); });
    }

    public override void OpenPage(int playerIndex)
    {
        base.OpenPage(playerIndex);
        InitializeToggle();
        UpdateCharacters();
        SelectPage(0);
        // Runs after InitializeToggle and UpdateCharacters so the slots are wired and current when
        // the saved character is marked and the info frame is filled.
        SelectCurrentCharacter(playerIndex);
        CloseTrait();
        EventSystem.current.SetSelectedGameObject(null);
        // Focus goes to the first slot, not to the saved character's slot.
        EventSystem.current.SetSelectedGameObject(personagemUIList[0].gameObject);
    }

    public void SelectCurrentCharacter(int player = 0)
    {
        // For player 1 the key is "SelectedCharacter1"; the loaded value becomes the selected
        // index.
        selectedCharacterIndex = SaveManager.LoadInt($"SelectedCharacter{player}");
        SelectCharacter(selectedCharacterIndex, player);
    }

    /// <summary>
    /// Triangle swaps between the skills and lore panels; while the unlock panel is showing for a
    /// locked character, neither branch runs.
    /// </summary>
    public override void OnTriangleButtonAction()
    {
        Debug.Log(1);

        //Mudar os paineis de informacao
        if (skillsPanel.activeInHierarchy)
        {
            LorePanel();
        }
        else if (lorePanel.activeInHierarchy)
        {
            SkillPanel();
        }
    }

    /// <summary>
    /// SelectEnabled passes false, because it runs in the middle of a selection and must leave
    /// focus on the slot the player picked.
    /// </summary>
    public void SkillPanel(bool selectCharacter = true)
    {
        skillsPanel.SetActive(true);
        lorePanel.SetActive(false);
        unlockPanel.SetActive(false);
        elementImage.gameObject.SetActive(true);
        elementText.gameObject.SetActive(true);

        if (selectCharacter)
        {
            // Clearing first makes the EventSystem treat the slot as newly selected even if it was
            // already selected.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(personagemUIList[selectedCharacterIndex].toggle.gameObject);
        }

        RefreshNavigation();
    }

    public void LorePanel()
    {
        skillsPanel.SetActive(false);
        unlockPanel.SetActive(false);
        lorePanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(personagemUIList[selectedCharacterIndex].toggle.gameObject);
        RefreshNavigation();
    }

    /// <summary>
    /// Shown for locked characters; the element icon and text hidden here come back only through
    /// SkillPanel.
    /// </summary>
    public void UnlockPanel()
    {
        unlockPanel.SetActive(true);
        skillsPanel.SetActive(false);
        lorePanel.SetActive(false);
        elementImage.gameObject.SetActive(false);
        elementText.gameObject.SetActive(false);

        RefreshNavigation();
    }

    public void NextPage()
    {
        onChangePage?.Invoke();
        // Wraps around: with 3 pages, page 2 goes to page 0.
        currentPage = (currentPage + 1) % pages.Count;
        SelectPage(currentPage);
    }

    public void PreviousPage()
    {
        onChangePage?.Invoke();
        // Adding pages.Count keeps the left operand non-negative: with 3 pages, page 0 gives (0 -
        // 1 + 3) % 3 = 2.
        currentPage = (currentPage - 1 + pages.Count) % pages.Count;
        SelectPage(currentPage);
    }

    /// <summary>
    /// 20 slots per page, so item 25 is on page 1.
    /// </summary>
    public int GetPageForItem(int itemIndex)
    {
        return itemIndex / 20; // Página 0 para personagens 0-19, página 1 para 20-39, etc.
    }

    public void SelectPage(int pageIndex)
    {
        if (pages.Count == 0) return; //Não existe página

        // For example, with 3 pages an index of -1 gives 2 and an index of 4 gives 1.
        currentPage = (pageIndex + pages.Count) % pages.Count; // Garante que o índice da página esteja dentro do intervalo
        pageText.text = $"{currentPage + 1}/{pages.Count}";

        // Ativa apenas a página correspondente
        for (var i = 0; i < pages.Count; i++) pages[i].SetActive(i == currentPage);

        EventSystem.current.SetSelectedGameObject(null);
        // Focus moves to the page's first child, so every page needs at least one child.
        EventSystem.current.SetSelectedGameObject(pages[currentPage].transform.GetChild(0).gameObject);
        RefreshNavigation();
    }

    /// <summary>
    /// Refreshes every slot from its character, then shows the page arrows only when the enabled
    /// characters don't fit on one page.
    /// </summary>
    public void UpdateCharacters()
    {
        for (var i = 0; i < DataCarrier.Instance.characterInfo.characterList.Count; i++)
            personagemUIList[i].UpdateCharacter(DataCarrier.Instance.characterInfo.characterList[i], i);

        //Habilita ou desabilita paginas de personagens dependendo da quantidade
        var characRemaining =
            DataCarrier.Instance.characterInfo.characterList.Count(p => p.IsEnabled());

        // With 21 enabled characters the panel is shown; with 20 it is hidden.
        pagesPanel.SetActive(characRemaining > 20);
    }

    private void InitializeToggle()
    {
        for (var i = 0; i < personagemUIList.Count; i++)
        {
            // Copies i for the closure so each listener selects its own slot and not the final
            // value of i.
            var index = i;
            personagemUIList[i].toggle.onValueChanged.RemoveAllListeners();
            // The toggle's new value is ignored, so switching a slot either on or off selects that
            // character for the player in control.
            personagemUIList[i].toggle.onValueChanged.AddListener(tog =>
                SelectCharacter(index, MultiplayerUISelector.Instance.playerToControlIndex));
        }
    }

    public void InfoClickAnimation()
    {
        // Killing the running tween and resetting the scale stops rapid clicks from stacking
        // punches.
        frameInfo.transform.DOKill();
        frameInfo.transform.localScale = Vector3.one;
        // SetUpdate(true) runs the tween on unscaled time, so it still plays when the time scale
        // is zero.
        frameInfo.transform.DOPunchScale(Vector3.one * -0.02f, 0.1f, 10, 1).SetUpdate(true);
    }

    public void SelectCharacter(int characterIndex, int player)
    {
        personagemUIList[characterIndex].ClickAnimation();
        InfoClickAnimation();
        selectedCharacterIndex = characterIndex;
        var selectedCharacter = DataCarrier.Instance.characterInfo.characterList[characterIndex];

        // The without-notify setters change toggle states without raising onValueChanged, which
        // would call SelectCharacter again through the InitializeToggle listeners.
        for (var i = 0; i < personagemUIList.Count; i++) personagemUIList[i].toggle.SetIsOnWithoutNotify(false);

        personagemUIList[characterIndex].toggle.SetIsOnWithoutNotify(true);

        // Locked characters take the SelectUnlocked path; unlocked ones take SelectEnabled.
        if (!selectedCharacter.unlocked)
            SelectUnlocked();
        else
            SelectEnabled();
    }

    /// <summary>
    /// Passing false for close keeps the page open after a successful confirm.
    /// </summary>
    public void ConfirmSelection(bool close = true)
    {
        if (!DataCarrier.Instance.characterInfo.characterList[selectedCharacterIndex].unlocked)
            return;

        // In coop the other player's slot is found from this page's player index: index 0 checks
        // slot 1, and any other index checks slot 0. A match stops the confirm.
        if (DataCarrier.Instance.SelectedCharacters.Count > 1)
        {
            var index = player.playerInput.playerIndex == 0 ? 1 : 0;
            if (DataCarrier.Instance.SelectedCharacters[index] ==
                DataCarrier.Instance.characterInfo.characterList[selectedCharacterIndex].characterEnum)
                return;
        }

        // Stored for the player in control, the same index the toggle listeners use.
        DataCarrier.Instance.SelectCharacter(
            DataCarrier.Instance.characterInfo.characterList[selectedCharacterIndex].characterEnum,
            MultiplayerUISelector.Instance.playerToControlIndex);

        Debug.Log(322);

        if (close) ClosePage(); //Fecha a pagina de coop

        Debug.Log(323);

        // When close is true, this fires after ClosePage.
        onConfirmedSelection?.Invoke();
    }

    public void ClearSkills()
    {
        foreach (var skill in skillsMenu) skill.gameObject.SetActive(false);
    }

    public void LoadSkills(Character charac)
    {
        ClearSkills();
        // Skills are read from a clone of the character's status, and shardPower is passed to
        // GetSkills.
        var actorStatus = (ActorStatus)charac.character.status.Clone();
        var skill = actorStatus.GetSkills(charac.shardPower);

        // Clamped to two: a character with 3 skills shows 2, and one with none shows nothing after
        // ClearSkills.
        for (var i = 0; i < Mathf.Clamp(skill.Count, 0, 2); i++)
        {
            skillsMenu[i].gameObject.SetActive(true);
            skillsMenu[i].Initialize(skill[i]);
        }
    }

    /// <summary>
    /// Play is both disabled and hidden and the skills are cleared, so a locked character can't be
    /// confirmed through the button.
    /// </summary>
    private void SelectUnlocked()
    {
        var character = DataCarrier.Instance.characterInfo.characterList[selectedCharacterIndex];
        CharacterInfoUI(false);
        playButton.interactable = false;
        playButton.gameObject.SetActive(false);

        ClearSkills();

        UnlockPanel();
    }

    private void SelectEnabled()
    {
        var selectedCharacter = DataCarrier.Instance.characterInfo.characterList[selectedCharacterIndex];
        CharacterInfoUI(true);
        playButton.interactable = true;
        playButton.gameObject.SetActive(true);
        LoadSkills(selectedCharacter);

        // false keeps focus on the slot the player chose.
        SkillPanel(false);
    }

    /// <summary>
    /// With enabled false, the name, element, title and lore become "???", but the unlock text,
    /// gender, element sprite, traits and stats are still filled.
    /// </summary>
    public void CharacterInfoUI(bool enabled)
    {
        var character = DataCarrier.Instance.characterInfo.characterList[selectedCharacterIndex];
        elementImage.sprite = elementSprites[(int)character.characterElement];
        //Mostrar os elementos disponíveis do personagem
        characterNameText.text = enabled ? LocalizationManager.GetTranslation(character.characterName) : "???";
        elementText.text =
            enabled ? LocalizationManager.GetTranslation($"Elements/element_{(int)character.characterElement}") : "???";
        //Mostrar a Lore do Personagem
        characterTitleText.text = enabled ? LocalizationManager.GetTranslation(character.characterTitle) : "???";
        characterLoreText.text = enabled ? LocalizationManager.GetTranslation(character.characterLore) : "???";
        characterUnlockText.text = LocalizationManager.GetTranslation(character.characterUnlock);

        //Habilitar conforme o personagem
        foreach (var gameObject in generos) gameObject.gameObject.SetActive(false);

        // Every entry is switched off first, so exactly one gender object ends up active.
        generos[(int)character.gender].gameObject.SetActive(true);
        //Sprite do personagem
        characterVisualSelector.Setup(selectedCharacterIndex);
        // The tint follows the character's unlocked flag, not the enabled argument: black for
        // locked characters, white otherwise.
        characterVisualSelector.SetColor(character.unlocked ? Color.white : Color.black);

        var actorStatus = (ActorStatus)character.character.status.Clone();
        // Initialised on the clone, and HP and Speed below are read from that clone.
        actorStatus.status.Initialize();

        for (var i = 0; i < character.traits.Count; i++)
        {
            traitsImages[i].sprite = character.traits[i].traitIcon;
            traitsTexts[i].text = character.traits[i].TraitName;
        }

        //Status
        hpText.text = actorStatus.status.HP.Value.ToString();
        movSpeedText.text = actorStatus.status.Speed.Value.ToString();
        actorStatus.GetSkills(character.shardPower);

        // Hidden on every info refresh.
        upgradeContainer.SetActive(false);
    }

    public void UpdateCharacter() //Botao de Upgrade
    {
        // The upgrade order is check, buy, upgrade in DataCarrier, refresh all slots, redraw the
        // info frame through SelectCharacter, then refocus the slot.
        var character = DataCarrier.Instance.characterInfo.characterList[selectedCharacterIndex];

        // Nothing is charged or upgraded unless the character can take the upgrade and the cost can be paid.
        if (!CanUpgrade(character) || !DataCarrier.Instance.characterInfo.upgradeCost.HasMoney()) return;

        DataCarrier.Instance.characterInfo.upgradeCost.Buy();
        DataCarrier.Instance.UpgradeCharacter(selectedCharacterIndex);

        UpdateCharacters();
        SelectCharacter(selectedCharacterIndex, MultiplayerUISelector.Instance.playerToControlIndex);

        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(personagemUIList[selectedCharacterIndex].gameObject);
    }

    public bool CanUpgrade(Character character)
    {
        // Only unlocked characters whose shardPower is not yet set can be upgraded.
        return character.unlocked && !character.shardPower;
    }

    public void OpenTrait(int index)
    {
        var character = DataCarrier.Instance.characterInfo.characterList[selectedCharacterIndex];
        //Mostra a informação do traço conforme o apertar do player
        traitInfo.gameObject.SetActive(true);
        // Slots are 150 units apart starting at x 70, so trait index 2 places the box at (370,
        // 330).
        traitInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(70 + 150 * index, 330f);
        traitInfo.SetupMenu(character.traits[index]);
    }

    public void CloseTrait()
    {
        traitInfo.gameObject.SetActive(false);
    }

    public override void OnPlayerConfirm()
    {
        // initialDelay comes from the base page; confirm input is ignored while it is set.
        if (initialDelay) return;
        ConfirmSelection();
    }

    public override void OnStartAction()
    {
        if (initialDelay) return;
        ConfirmSelection();
    }

    public override void OnLeftButtonAction()
    {
        // The page arrows react only while the page panel is shown, which means more than 20
        // enabled characters.
        if (!pagesPanel.activeInHierarchy) return;
        base.OnLeftButtonAction();
        PreviousPage();
    }

    public override void OnRightButtonAction()
    {
        if (!pagesPanel.activeInHierarchy) return;
        base.OnRightButtonAction();
        NextPage();
    }
}
