/*
 * Checks the first launch through the registered scenes. After a save reset, the FirstLaunch scene
 * waits on its opaque language panel until Submit, then goes to TitleScreen. With firstOpen saved,
 * the panel stays hidden and the title follows by itself.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

// The first launch, through the scenes as the start joins them.
public class FirstLaunchTests
{
    static string Active => SceneManager.GetActiveScene().name;

    static FirstSceneController Launch()
    {
        Scenes.Register();
        Scenes.Start();
        Assert.True(TestHost.Wait(() => Active == "FirstLaunch"));
        // One 0.1 s tick lets the scene's objects start before the controller is looked up.
        Engine.Run(0.1f);
        return Object.FindObjectOfType<FirstSceneController>();
    }

    [Fact]
    public void FirstLaunchWaitsForTheLanguageThenShowsTheTitle()
    {
        TestHost.Reset();
        FirstSceneController controller = Launch();
        // Ten seconds without input must not leave the scene.
        Engine.Run(10f);
        Assert.Equal("FirstLaunch", Active);
        Assert.True(controller.idioma.gameObject.activeSelf);
        Assert.Equal(1f, controller.idioma.alpha);
        Assert.False(SaveManager.LoadBool("Multiplayer", true));

        // Enter on the selected Confirm button, through the UI module.
        InputAction submit = Scenes.Controls.asset.FindAction("UI/Submit");
        // Press, one frame, then release, so the UI module sees a whole press of the selected
        // button.
        submit.Press();
        Engine.Frame();
        submit.Release();
        Assert.True(Engine.RunUntil(() => Active == "TitleScreen", 8f));
    }

    [Fact]
    public void SecondLaunchSkipsTheLanguagePanel()
    {
        TestHost.Reset();
        SaveManager.SaveBool("firstOpen", true);
        FirstSceneController controller = Launch();
        Assert.False(controller.idioma.gameObject.activeSelf);
        Assert.True(Engine.RunUntil(() => Active == "TitleScreen", 8f));
    }
}
