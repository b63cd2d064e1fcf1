/*
 * These tests drive a hand-built title screen and a cutscene controller inside the reset engine,
 * with no real scenes loaded. RegisterScenes records the order in which scene names are opened, so
 * the asserts can check where each path leads. The title test checks that Play does nothing during
 * the intro. It then checks that ending the title opens the cinematic on first launch and the menu
 * once firstOpen is saved. The cutscene test wires one input action to the skip handler and checks
 * that the bar fills, drains and skips to the saved next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The title screen and the cutscene with hold-to-skip.
public class TitleAndCutsceneTests
{
    /// <summary>
    /// Each name is registered with a callback that appends it, so the returned list gives every
    /// scene opened, in order.
    /// </summary>
    static List<string> RegisterScenes(params string[] names)
    {
        var opened = new List<string>();
        foreach (string name in names) Engine.RegisterScene(name, () => opened.Add(name));
        return opened;
    }

    /// <summary>
    /// The object stays inactive until its fields are set, because Unity defers a component's Awake
    /// on an inactive GameObject until activation.
    /// </summary>
    static TitleScreenManager Title()
    {
        var go = new GameObject("Title");
        go.SetActive(false);
        var title = go.AddComponent<TitleScreenManager>();
        title.buttonsParent = new GameObject("Buttons");
        title.endAnim = new GameObject("End");
        title.endAnim.SetActive(false);
        title.fishs.Add(new GameObject("Fish"));
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The bird template sits under an inactive parent, so it never shows up on its own.
        title.birdPrefab = new GameObject("Bird", typeof(RectTransform), typeof(Image));
        title.birdPrefab.transform.SetParent(prefabs.transform);
        title.birdParent = new GameObject("Birds", typeof(RectTransform)).transform;
        go.SetActive(true);
        return title;
    }

    [Fact]
    public void TitleIgnoresPlayDuringIntroThenLeadsToCinematicOrMenu()
    {
        TestHost.Reset();
        List<string> opened = RegisterScenes("InitialCinematic", "Menu");
        TitleScreenManager title = Title();
        Engine.Run(4f);                                            // birds and fish come and go
        // After the intro frames, the nickname saved in PlayerPrefs must match the Steam persona
        // name.
        Assert.Equal(Steamworks.SteamFriends.GetPersonaName(), PlayerPrefs.GetString("nickName"));

        title.Play();
        Assert.True(title.buttonsParent.activeSelf);               // still in the intro
        // Play changes nothing until FinishInitial ends the intro. After that, it hides the
        // buttons and starts the end animation.
        title.FinishInitial();
        title.Play();
        Assert.False(title.buttonsParent.activeSelf);
        Assert.True(title.endAnim.activeSelf);

        title.FinishEnd();                                         // first launch: no firstOpen yet
        Engine.Frame();
        Assert.Equal("InitialCinematic", SceneManager.GetActiveScene().name);

        SaveManager.LoadBool("firstOpen");
        SaveManager.SaveBool("firstOpen", true);
        // A second, fresh title sees the saved firstOpen flag, so it opens Menu instead of the
        // cinematic.
        Title().FinishEnd();
        Engine.Frame();
        Assert.Equal(new[] { "InitialCinematic", "Menu" }, opened);
    }

    [Fact]
    public void HoldingSelectFillsBarAndSkipsReleasingDrainsIt()
    {
        TestHost.Reset();
        List<string> opened = RegisterScenes("Menu", "Stage1");
        var go = new GameObject("Cutscene");
        go.SetActive(false);
        var cutscene = go.AddComponent<CutsceneController>();
        cutscene.skipBar = new GameObject("Bar").AddComponent<Slider>();
        go.SetActive(true);
        var select = new InputAction("Select");
        // The same handler is wired to started and canceled, so it receives both the press and the
        // release.
        select.started += cutscene.OnSelectPress;
        select.canceled += cutscene.OnSelectPress;
        select.Enable();

        select.Press();
        Engine.Run(0.3f);
        float filled = cutscene.skipBar.value;
        // After a 0.3-second hold the bar is partway, above 0.3 but below full, so no scene opens
        // yet.
        Assert.True(filled > 0.3f && filled < 1f);
        select.Release();
        Engine.Run(0.05f);
        Assert.True(cutscene.skipBar.value < filled);               // draining
        Engine.Run(0.2f);
        // Within 0.25 seconds of the release the bar is back at exactly 0, and no scene has
        // opened.
        Assert.Equal(0f, cutscene.skipBar.value);
        Assert.Empty(opened);

        PlayerPrefs.SetString("NextSceneAfterCutscene", "Stage1");
        select.Press();
        // A full one-second hold opens the scene named in NextSceneAfterCutscene and clears that
        // key to an empty string.
        Engine.Run(1f);
        Assert.Equal(new[] { "Stage1" }, opened);
        Assert.Equal("", PlayerPrefs.GetString("NextSceneAfterCutscene"));

        cutscene.EndCutscene();                                     // no scene named: the menu
        Engine.Frame();
        Assert.Equal(new[] { "Stage1", "Menu" }, opened);
    }
}
