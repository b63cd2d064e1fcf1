/*
 * Checks the arrow and dropdown language pickers against LocalizationManager's list. Examples
 * resets the save, registers the scenes, sets the current language before loading the scene so the
 * pickers start from it, and runs one frame. Submit selects a control and presses UI/Submit on it.
 * The empty-list test points GAME_LOCALIZATION_FILE at a missing file and reloads the sources; its
 * finally block restores the variable and reloads again, so later tests see the languages.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The language pickers over the I2 languages, in the start's Examples scene.
public class LanguageTests
{
    static void Examples(string language = null)
    {
        TestHost.Reset();
        Scenes.Register();
        // Set before the load so the pickers read it on their first frame; null leaves the
        // default.
        LocalizationManager.CurrentLanguage = language;
        SceneManager.LoadScene("Examples");
        Engine.Frame();
    }

    static void Submit(Component control)
    {
        EventSystem.current.SetSelectedGameObject(control.gameObject);
        TestHost.Tap("UI/Submit");
    }

    [Fact]
    public void ArrowsStepAndWrapThroughLanguages()
    {
        Examples();
        List<string> languages = LocalizationManager.GetAllLanguages();
        Assert.True(languages.Count >= 3);
        var arrows = Object.FindObjectOfType<SetLanguageArrows>();
        arrows.gameObject.SetActive(false);
        arrows.gameObject.SetActive(true);                     // enabled twice: one click, one step

        // Traced with n languages: forward takes 0 to 1, two backs take 1 to 0 and then wrap to
        // n-1, and forward wraps n-1 back to 0.
        Submit(arrows.forward);
        Assert.Equal(languages[1], LocalizationManager.CurrentLanguage);
        Assert.Equal(languages[1], arrows.languageNames.text);
        Submit(arrows.backward);
        Submit(arrows.backward);
        Assert.Equal(languages[languages.Count - 1], LocalizationManager.CurrentLanguage);
        Submit(arrows.forward);
        Assert.Equal(languages[0], LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void ArrowsDoNothingWithoutLanguages()
    {
        string before = Environment.GetEnvironmentVariable("GAME_LOCALIZATION_FILE");
        Environment.SetEnvironmentVariable("GAME_LOCALIZATION_FILE", "/nonexistent/Localization.csv");
        try
        {
            // The sources are re-read only here; without it the earlier languages would stay
            // loaded.
            LocalizationManager.UpdateSources();
            Examples();
            var arrows = Object.FindObjectOfType<SetLanguageArrows>();
            Submit(arrows.forward);
            Submit(arrows.backward);
            Assert.Empty(arrows.languageNamesList);
            // With no languages, the arrows change nothing and the current language stays empty.
            Assert.Equal("", LocalizationManager.CurrentLanguage);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_LOCALIZATION_FILE", before);
            LocalizationManager.UpdateSources();
        }
    }

    [Fact]
    public void DropdownsListLanguagesAndSetTheChosenOne()
    {
        // Reloaded first, in case another test left the sources empty.
        LocalizationManager.UpdateSources();
        List<string> languages = LocalizationManager.GetAllLanguages();
        Examples(languages[1]);

        var dropdown = Object.FindObjectOfType<SetLanguageDropdown>().GetComponent<TMP_Dropdown>();
        Assert.Equal(languages.Count, dropdown.options.Count);
        // Index 1 because Examples set languages[1] before loading.
        Assert.Equal(1, dropdown.value);
        // The TMP_Dropdown value setter raises onValueChanged, which is what changes the language.
        dropdown.value = 2;
        Assert.Equal(languages[2], LocalizationManager.CurrentLanguage);
        dropdown.onValueChanged.Invoke(-1);                     // a negative index falls back to the first
        Assert.Equal(languages[0], LocalizationManager.CurrentLanguage);

        var second = Object.FindObjectOfType<LanguageDropdown>().GetComponent<TMP_Dropdown>();
        Assert.Equal(languages.Count, second.options.Count);
        Assert.Equal(1, second.value);
        second.value = 2;
        Assert.Equal(languages[2], LocalizationManager.CurrentLanguage);

        var errors = new List<string>();
        // Only error-level messages are collected.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        new GameObject("Picker").AddComponent<LanguageDropdown>();   // no dropdown assigned: only logged
        Engine.Frame();
        // The frame lets the new picker start and log its missing dropdown exactly once.
        Assert.Single(errors);
    }
}
