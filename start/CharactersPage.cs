/*
 * Builds the lobby's characters page in code and fills the fields of its CharactersMenuPage. It
 * creates a row of toggle buttons, one per character, split into pages; the info frame with its
 * panels; a trait info box; and the play and back buttons. CharText and CharImage are thin
 * wrappers over Text and Child. CharVisuals makes one image per character under a
 * CharacterVisualSelector. SelectTrigger ties each character button's selection by the EventSystem
 * to its BotaoPersonagemUI.ToggleState, so moving focus onto a character is enough to run it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The characters page: a button per character (pages of 20 in a row; selecting one shows it),
    // the info frame with its skills, lore and unlock panels, traits, skills, stats, the upgrade
    // button (above the row: up from any character reaches it) and the play (confirm) button.
    static CharactersMenuPage CharactersPage(LobbyManager lobby)
    {
        var page = Page<CharactersMenuPage>(lobby, "CharactersMenu");
        GameObject go = page.gameObject;
        // Seven sprites, Element0 to Element6, cover the element values 1 to 6 that Characters
        // assigns, plus 0.
        for (int i = 0; i < 7; i++)
        {
            page.elementSprites.Add(new Sprite { name = "Element" + i });
        }
        for (var c = CharacterEnum.Sid; c <= CharacterEnum.LiuKong; c++)
        {
            // The enum value doubles as the button index. Sid must be a multiple of 20, or the
            // first button would look for a page that was never added.
            int i = (int)c;
            if (i % 20 == 0)
            {
                // A new page starts at every twentieth value. For example, i = 23 lands on Page1
                // at x = 3 × 130 = 390.
                page.pages.Add(Child("Page" + i / 20, go.transform, -1200, 300));
            }
            GameObject button = Child(c.ToString(), page.pages[i / 20].transform, i % 20 * 130, 0);
            var ui = button.AddComponent<BotaoPersonagemUI>();
            ui.toggle = button.AddComponent<Toggle>();
            // Every button shares the page's list rather than holding a copy of it.
            ui.elementSprites = page.elementSprites;
            ui.elementImage = CharImage("Element", button.transform, 0, -30);
            ui.characterNameText = CharText("Name", button.transform, 0, -40);
            ui.characterVisualSelector = CharVisuals("Visual", button.transform);
            SelectTrigger.On(button, ui.ToggleState);
            page.personagemUIList.Add(ui);
        }
        page.pagesPanel = Child("PagesPanel", go.transform, -300, 400);
        page.pageText = CharText("PageText", page.pagesPanel.transform, 0, 0);

        page.frameInfo = Child("FrameInfo", go.transform, -1700, 0);
        Transform frame = page.frameInfo.transform;
        page.characterVisualSelector = CharVisuals("Visual", frame);
        page.characterNameText = CharText("Name", frame, 0, 300, true);
        page.elementImage = CharImage("Element", frame, -100, 250);
        page.elementText = CharText("ElementText", frame, 0, 250, true);
        // Male and Female sit at the same spot and are added in that order.
        page.generos.Add(Child("Male", frame, 100, 300));
        page.generos.Add(Child("Female", frame, 100, 300));
        for (int i = 0; i < 3; i++)
        {
            // The three traits sit at x = -150, 0 and 150. Each text is placed 20 units below its
            // image.
            page.traitsImages.Add(CharImage("Trait" + i, frame, -150 + 150 * i, 200));
            page.traitsTexts.Add(CharText("Trait" + i + "Text", frame, -150 + 150 * i, 180));
        }
        page.hpText = CharText("Hp", frame, -100, 150);
        page.movSpeedText = CharText("MovSpeed", frame, 100, 150);
        page.toSkillsPanelButton = NewButton("SkillsTab", frame, -100, 100, () => { });
        page.toLorePanelButton = NewButton("LoreTab", frame, 100, 100, () => { });

        page.skillsPanel = Child("SkillsPanel", frame, 0, 0);
        for (int i = 0; i < 2; i++)
        {
            // Skill0 sits at y 0 and Skill1 at y -100 inside the skills panel.
            var skill = Child("Skill" + i, page.skillsPanel.transform, 0, -100 * i).AddComponent<SkillMenu>();
            skill.skillImage = NewImage("Skill" + i + "Icon", skill.transform, -100, 0, true);
            skill.skillName = CharText("SkillName", skill.transform, 0, 0, true);
            skill.skillDescription = CharText("Description", skill.transform, 0, -30);
            page.skillsMenu.Add(skill);
        }
        page.buyUpgrade = NewButton("BuyUpgrade", page.skillsPanel.transform, -100, 450, () => { });
        page.upgradeContainer = Child("UpgradeContainer", page.skillsPanel.transform, 0, -250);
        page.upgradeCost = CharText("UpgradeCost", page.upgradeContainer.transform, 0, 0);
        // The lore and unlock panels share the skills panel's origin in the frame.
        page.lorePanel = Child("LorePanel", frame, 0, 0);
        page.characterTitleText = CharText("Title", page.lorePanel.transform, 0, 0, true);
        page.characterLoreText = CharText("Lore", page.lorePanel.transform, 0, -50, true);
        page.unlockPanel = Child("UnlockPanel", frame, 0, 0);
        page.characterUnlockText = CharText("Unlock", page.unlockPanel.transform, 0, 0, true);

        page.traitInfo = Child("TraitInfo", go.transform, 0, 0).AddComponent<TraitInfo>();
        page.traitInfo.traitName = CharText("Name", page.traitInfo.transform, 0, 0);
        page.traitInfo.numbersText = CharText("Numbers", page.traitInfo.transform, 0, -30);
        page.traitInfo.traitImage = CharImage("Image", page.traitInfo.transform, -100, 0);
        page.traitInfo.traitDescription = CharText("Description", page.traitInfo.transform, 0, -60);
        // The list starts empty; no icons are created here.
        page.traitInfo.characterIcons = new List<Image>();

        page.playButton = NewButton("Play", frame, 0, -400, () => { });
        page.backButton = NewButton("Back", go.transform, -700, -400, () => { });
        // New events make sure onOpen and onClose are not null when listeners are added to them.
        page.onOpen = new UnityEvent();
        page.onClose = new UnityEvent();
        return page;
    }

    static TextMeshProUGUI CharText(string name, Transform parent, float x, float y, bool shown = false)
    {
        // This only forwards to Text, passing shown on unchanged.
        return Text(name, parent, x, y, shown);
    }

    static Image CharImage(string name, Transform parent, float x, float y)
    {
        return Child(name, parent, x, y).AddComponent<Image>();
    }

    // A portrait per character, in CharacterEnum order, one shown at a time.
    static CharacterVisualSelector CharVisuals(string name, Transform parent)
    {
        GameObject go = Child(name, parent, 0, 0);
        // The loop runs over every integer from Sid to LiuKong and makes one child each, all at
        // the parent's origin. The children exist before the selector component is added.
        for (var c = CharacterEnum.Sid; c <= CharacterEnum.LiuKong; c++)
        {
            CharImage(c.ToString(), go.transform, 0, 0);
        }
        return go.AddComponent<CharacterVisualSelector>();
    }
}

/// <summary>
/// Unity's EventTrigger with a Select entry: raises its event when the EventSystem selects its object.
/// </summary>
public class SelectTrigger : MonoBehaviour, ISelectHandler
{
    /// <summary>
    /// It is created inline so that On can add a listener right after AddComponent.
    /// </summary>
    public UnityEvent onSelect = new UnityEvent();

    public static void On(GameObject go, UnityAction onSelect)
    {
        // Each call adds another SelectTrigger. Calling it twice on one object therefore runs both
        // listeners on every selection.
        go.AddComponent<SelectTrigger>().onSelect.AddListener(onSelect);
    }

    public void OnSelect(BaseEventData eventData)
    {
        // The event data is not passed on; listeners take no arguments.
        onSelect.Invoke();
    }
}
