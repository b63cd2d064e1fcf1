using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The run's tutorials: the tip popup (as the lobby's), the first stage's first-run tips (one 7 s
    // in, one as the second wave comes) and the controls overlay the stage page turns on.
    static void RunTutorial(Transform canvas, UIManager ui)
    {
        GameObject go = Child("Tutorial", canvas, 0, 0);
        go.SetActive(false);
        go.AddComponent<AmazingUINavigation>();
        go.AddComponent<CanvasGroup>();
        var page = go.AddComponent<TutorialTipsCanvas>();
        page.titleDisplay = Text("Title", go.transform);
        page.tipDisplay = Text("Tip", go.transform);
        page.printDisplay = Child("Print", go.transform, 0, 0).AddComponent<Image>();
        page.pageCountBox = Child("PageCount", go.transform, 0, -360);
        page.pageCountDisplay = Text("PageCountText", page.pageCountBox.transform);
        page.arrowLeft = NewButton("Previous", go.transform, -300, -480, () => page.ChangePage(-1));
        page.nextButton = NewButton("Next", go.transform, 0, -480, page.Next);
        page.arrowRight = NewButton("NextArrow", go.transform, 300, -480, page.Next);
        page.onTutorialClose = new UnityEvent();
        page.onTutorialClose.AddListener(ui.CloseMenus);
        ui.tutorialMenu = page;

        var manager = new GameObject("InGameTutorialManager").AddComponent<InGameTutorialManager>();
        foreach (string id in new[] { "run_move", "run_levelup" })
        {
            var tutorial = ScriptableObject.CreateInstance<Tutorial>();
            tutorial.name = tutorial.tutorialId = id;
            tutorial.pages.Add(new TutorialPage { title = "Tutorial/run_title", text = "Tutorial/" + id });
            manager.Tutorials.Add(tutorial);
        }

        GameObject controls = Child("TutorialCanvas", canvas, 0, 0);
        controls.AddComponent<CanvasGroup>();
        controls.AddComponent<Image>();
        controls.AddComponent<TutorialCanvas>();
        new GameObject("TipLog").AddComponent<TipLog>();
    }
}

/// <summary>
/// The host's log of the run's tip popup: its tip as it opens, and its close.
/// </summary>
public class TipLog : MonoBehaviour
{
    bool open;

    private void Update()
    {
        TutorialTipsCanvas tips = UIManager.Instance.tutorialMenu;
        if (tips.gameObject.activeSelf != open)
        {
            open = !open;
            System.Console.WriteLine(open ? "  Tip: " + tips.tipDisplay.text : "  Tip closed");
        }
    }
}
