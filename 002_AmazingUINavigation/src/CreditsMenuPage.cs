/*
 * Credits page with two panels switched by buttons, one for the credits and one listing cutscenes.
 * Some cutscenes are shown only once a saved flag says the main story is finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditsMenuPage : BaseMenuPage
{
    [Header("Credits Panel")]
    public Button OpenCreditsPanelButton;
    public GameObject CreditsPanel;

    [Header("Cutscenes Panel")]
    public Button OpenCutscenesPanelButton;
    public GameObject CutscenesPanel;
    public List<GameObject> Cutscenes = new List<GameObject>();

    public override void OpenPage(int playerIndex)
    {
        base.OpenPage(playerIndex);

        // Clearing the selection first makes the event system select the credits button again,
        // even if it was already selected.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(OpenCreditsPanelButton.gameObject);
        SetPanelActive(CreditsPanel);
        CheckCutscenes();
        RefreshNavigation();
    }

    void Start()
    {
        OpenCreditsPanelButton.onClick.AddListener(() => SetPanelActive(CreditsPanel));
        OpenCutscenesPanelButton.onClick.AddListener(() => SetPanelActive(CutscenesPanel));
        SetPanelActive(CreditsPanel);
        RefreshNavigation();
    }

    /// <summary>
    /// Deactivates both panels and then activates the requested one, so exactly one is visible;
    /// navigation is rebuilt because the set of selectables changed.
    /// </summary>
    private void SetPanelActive(GameObject panel)
    {
        CreditsPanel.SetActive(false);
        CutscenesPanel.SetActive(false);
        panel.SetActive(true);
        RefreshNavigation();
    }


    /// <summary>
    /// Loads by scene name or path in single mode, which replaces the current scene.
    /// </summary>
    public void OpenCutscene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Cutscenes needs at least three entries. The first is always shown; the second and third only
    /// when the FinishedMainHistory key is true, which defaults to false.
    /// </summary>
    public void CheckCutscenes()
    {
        bool mainHistoryCompleted = SaveManager.LoadBool("FinishedMainHistory", false);
        Cutscenes[0].SetActive(true);
        Cutscenes[1].SetActive(mainHistoryCompleted);
        Cutscenes[2].SetActive(mainHistoryCompleted);
    }
}
