/*
 * Builds the lobby's secondary pages: the credits page with its cutscene gallery, the unlock
 * reveal screens and the tutorial popup. LobbyExtras adds the unlock and tutorial managers, the
 * lobby tutorial and the cutscene scene names. Text pieces go through UnlockText, which places
 * them at the parent's origin; texts and images built with shown set print their content whenever
 * it changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The credits page: the credits panel, and the cutscene gallery whose first entry is open to all
    // and the ending and the credits roll only after the main story.
    static CreditsMenuPage CreditsMenu(LobbyManager lobby)
    {
        var page = Page<CreditsMenuPage>(lobby, "Credits");
        GameObject go = page.gameObject;
        // The tabs and Back are bare Buttons with no click listeners attached here, unlike the
        // settings page.
        page.OpenCreditsPanelButton = Child("CreditsTab", go.transform, -150, 480).AddComponent<Button>();
        page.OpenCutscenesPanelButton = Child("CutscenesTab", go.transform, 150, 480).AddComponent<Button>();
        page.CreditsPanel = Child("CreditsPanel", go.transform, 0, 0);
        Child("CreditsText", page.CreditsPanel.transform, 0, 0).AddComponent<TextMeshProUGUI>();
        page.CutscenesPanel = Child("CutscenesPanel", go.transform, 0, 0);
        // Each name serves both as its button's name and as the argument to OpenCutscene. The
        // buttons stack at y 240, 0 and -240 (240 - i * 240).
        string[] cutscenes = { "InitialCinematic", "FinalCinematic", "Credits" };
        for (int i = 0; i < cutscenes.Length; i++)
        {
            // Copied into a local because every lambda would otherwise capture the loop's shared
            // i. Each button then opens its own scene rather than whatever i holds when it is
            // clicked.
            string scene = cutscenes[i];
            // Buttons are added to page.Cutscenes in the same order as the names.
            page.Cutscenes.Add(NewButton(scene, page.CutscenesPanel.transform, 0, 240 - i * 240, () => page.OpenCutscene(scene)).gameObject);
        }
        page.backButton = Child("Back", go.transform, 0, -480).AddComponent<Button>();
        return page;
    }

    // The unlock reveal: a character's animation and banner, and the stage, relic and story screens.
    static UnlockScreen UnlockMenu(LobbyManager lobby)
    {
        var page = Page<UnlockScreen>(lobby, "Unlock");
        GameObject go = page.gameObject;
        page.skipButton = Child("Skip", go.transform, 0, -480).AddComponent<Button>();
        page.blackScreen = Child("BlackScreen", go.transform, 0, 0).AddComponent<CanvasGroup>();

        // Both the full-screen animator and the banner portrait get one child image per character.
        page.CharacterAnimator = UnlockVisuals("CharacterAnimator", go.transform);
        page.CharacterBanner = Child("CharacterBanner", go.transform, 0, -200).AddComponent<CanvasGroup>();
        Transform banner = page.CharacterBanner.transform;
        page.characterVisualSelector = UnlockVisuals("CharacterPortrait", banner);
        // The name and title texts print when they change. The unlock line below does not.
        page.characterNameText = UnlockText("CharacterName", banner, true);
        page.characterTitleText = UnlockText("CharacterTitle", banner, true);
        page.characterUnlock = UnlockText("CharacterUnlock", banner);
        page.elementImage = Child("Element", banner, 0, 0).AddComponent<Image>();
        page.elementText = UnlockText("ElementName", banner);
        // Adds one empty sprite named after each enum value from NONE to PRISMATIC inclusive, in
        // that order.
        for (var e = Element.NONE; e <= Element.PRISMATIC; e++)
        {
            page.elementSprites.Add(new Sprite { name = e.ToString() });
        }

        page.StageScreen = Child("StageScreen", go.transform, 0, 0);
        page.StageNameText = UnlockText("StageName", page.StageScreen.transform, true);
        page.StageNumberText = UnlockText("StageNumber", page.StageScreen.transform);
        page.StageLoreText = UnlockText("StageLore", page.StageScreen.transform, true);
        page.StageImage = Child("StageImage", page.StageScreen.transform, 0, 0).AddComponent<Image>();

        page.RelicScreen = Child("RelicScreen", go.transform, 0, 0);
        page.RelicName = UnlockText("RelicName", page.RelicScreen.transform, true);
        page.RelicDescription = UnlockText("RelicDescription", page.RelicScreen.transform, true);
        page.RelicUnlock = UnlockText("RelicUnlock", page.RelicScreen.transform);
        // Shown prints this image's sprite name whenever the relic changes.
        page.RelicImage = NewImage("RelicImage", page.RelicScreen.transform, 0, 0, true);

        page.StoryScreen = Child("StoryScreen", go.transform, 0, 0);
        page.storyFullTitle = UnlockText("StoryTitle", page.StoryScreen.transform, true);
        page.storyText = UnlockText("StoryText", page.StoryScreen.transform, true);
        page.storyUnlock = UnlockText("StoryUnlock", page.StoryScreen.transform);
        return page;
    }

    // A child image for each character, in CharacterEnum order.
    static CharacterVisualSelector UnlockVisuals(string name, Transform parent)
    {
        GameObject go = Child(name, parent, 0, 0);
        // The per-character children exist before CharacterVisualSelector is added to their
        // parent.
        for (var c = CharacterEnum.Sid; c <= CharacterEnum.LiuKong; c++)
        {
            Child(c.ToString(), go.transform, 0, 0).AddComponent<Image>();
        }
        return go.AddComponent<CharacterVisualSelector>();
    }

    static TextMeshProUGUI UnlockText(string name, Transform parent, bool shown = false)
    {
        // Position is always the parent's origin; shown defaults to false, so nothing is printed
        // unless asked for.
        return Text(name, parent, 0, 0, shown);
    }

    // The tutorial popup: title, tip and picture of a page, the page count, arrows and Next; stepping
    // past the last page closes it.
    static TutorialTipsCanvas TutorialMenu(LobbyManager lobby)
    {
        GameObject go = Child("Tutorial", lobby.transform, 0, 0);
        // Deactivated before any of its components are added.
        go.SetActive(false);
        go.AddComponent<AmazingUINavigation>();
        go.AddComponent<CanvasGroup>();
        var page = go.AddComponent<TutorialTipsCanvas>();
        page.titleDisplay = UnlockText("Title", go.transform);
        page.tipDisplay = UnlockText("Tip", go.transform);
        page.printDisplay = Child("Print", go.transform, 0, 0).AddComponent<Image>();
        page.pageCountBox = Child("PageCount", go.transform, 0, -360);
        page.pageCountDisplay = UnlockText("PageCountText", page.pageCountBox.transform);
        // Only the left arrow steps back. Next and the right arrow both call page.Next.
        page.arrowLeft = NewButton("Previous", go.transform, -300, -480, () => page.ChangePage(-1));
        page.nextButton = NewButton("Next", go.transform, 0, -480, page.Next);
        page.arrowRight = NewButton("NextArrow", go.transform, 300, -480, page.Next);
        page.onTutorialClose = new UnityEvent();
        // Closing the tutorial runs the page's own ClosePage.
        page.onTutorialClose.AddListener(page.ClosePage);
        return page;
    }

    // What else the lobby holds for these pages: the unlock queue, the lobby tutorial (also shown
    // again by the Tutorial NPC), and the gallery's cutscene scenes.
    static void LobbyExtras(LobbyManager lobby)
    {
        new GameObject("UnlockManager").AddComponent<UnlockManager>();
        var tutorial = ScriptableObject.CreateInstance<Tutorial>();
        tutorial.name = "LobbyTutorial";
        // Both pages share the title term and differ only in their text term.
        tutorial.tutorialId = "lobby";
        tutorial.pages.Add(new TutorialPage { title = "Tutorial/lobby_title", text = "Tutorial/lobby_walk" });
        tutorial.pages.Add(new TutorialPage { title = "Tutorial/lobby_title", text = "Tutorial/lobby_talk" });
        new GameObject("MenuTutorialManager").AddComponent<MenuTutorialManager>().Tutorials.Add(tutorial);
        // The NPC is looked up now, not at interaction time, so it must already be in the lobby.
        // The interaction index is ignored.
        lobby.GetNPC("Tutorial").OnInteract.AddListener(index => lobby.tutorialScreen.Set(tutorial));
        // Both names map to the InitialCinematic builder, so the second and third gallery entries
        // open a scene built the same way as the first.
        Engine.RegisterScene("FinalCinematic", InitialCinematic);
        Engine.RegisterScene("Credits", InitialCinematic);
    }
}
