using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tutorial in a run: the first stage's first-run tip, as the Stage1 scene holds it.
public class RunTutorialTests
{
    [Fact]
    public void TheFirstRunsTipPausesTheRunOnceAndIsSavedASecondRunShowsNone()
    {
        TestHost.Reset();
        Scenes.Register();
        for (int run = 0; run < 2; run++)
        {
            SceneManager.LoadScene("Menu");
            Engine.Frame();
            SceneManager.LoadScene("Stage1");
            Engine.Run(0.5f);
            TutorialTipsCanvas tips = UIManager.Instance.tutorialMenu;
            bool shown = Engine.RunUntil(() => tips.gameObject.activeSelf, 10f);
            Assert.Equal(run == 0, shown);
            if (shown)
            {
                Assert.True(SettingsManager.Instance.isPaused);
                Assert.True(SaveManager.LoadBool("tutorial_run_move"));
                TestHost.Tap("UI/Submit");                             // Next past its one page closes it
                Assert.False(tips.gameObject.activeSelf);
                Assert.False(SettingsManager.Instance.isPaused);
            }
        }
    }
}
