using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 21: the language pickers over the I2 languages.
public class LanguageTests
{
    static T Make<T>(Action<GameObject> fill = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        fill?.Invoke(go);
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        go.SetActive(true);
        return component;
    }

    static SetLanguageArrows Arrows()
    {
        return Make<SetLanguageArrows>(go =>
        {
            var arrows = go.AddComponent<SetLanguageArrows>();
            arrows.languageNames = new GameObject("Name").AddComponent<TextMeshProUGUI>();
            arrows.forward = new GameObject("Forward").AddComponent<Button>();
            arrows.backward = new GameObject("Backward").AddComponent<Button>();
        });
    }

    [Fact]
    public void ArrowsStepAndWrapThroughLanguages()
    {
        TestHost.Reset();
        LocalizationManager.UpdateSources();
        List<string> languages = LocalizationManager.GetAllLanguages();
        Assert.True(languages.Count >= 3);
        SetLanguageArrows arrows = Arrows();
        arrows.gameObject.SetActive(false);
        arrows.gameObject.SetActive(true);                     // enabled twice: one click, one step

        arrows.forward.onClick.Invoke();
        Assert.Equal(languages[1], LocalizationManager.CurrentLanguage);
        Assert.Equal(languages[1], arrows.languageNames.text);
        arrows.backward.onClick.Invoke();
        arrows.backward.onClick.Invoke();
        Assert.Equal(languages[languages.Count - 1], LocalizationManager.CurrentLanguage);
        arrows.forward.onClick.Invoke();
        Assert.Equal(languages[0], LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void ArrowsDoNothingWithoutLanguages()
    {
        TestHost.Reset();
        string before = Environment.GetEnvironmentVariable("GAME_LOCALIZATION_FILE");
        Environment.SetEnvironmentVariable("GAME_LOCALIZATION_FILE", "/nonexistent/Localization.csv");
        try
        {
            LocalizationManager.UpdateSources();
            SetLanguageArrows arrows = Arrows();
            arrows.forward.onClick.Invoke();
            arrows.backward.onClick.Invoke();
            Assert.Empty(arrows.languageNamesList);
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
        TestHost.Reset();
        LocalizationManager.UpdateSources();
        List<string> languages = LocalizationManager.GetAllLanguages();
        LocalizationManager.CurrentLanguage = languages[1];

        var setter = Make<SetLanguageDropdown>(go => { go.AddComponent<TMP_Dropdown>(); go.AddComponent<SetLanguageDropdown>(); });
        var dropdown = setter.GetComponent<TMP_Dropdown>();
        Assert.Equal(languages.Count, dropdown.options.Count);
        Assert.Equal(1, dropdown.value);
        dropdown.value = 2;
        Assert.Equal(languages[2], LocalizationManager.CurrentLanguage);
        dropdown.onValueChanged.Invoke(-1);                     // a negative index falls back to the first
        Assert.Equal(languages[0], LocalizationManager.CurrentLanguage);

        new GameObject("Picker").AddComponent<LanguageDropdown>();
        var field = typeof(LanguageDropdown).GetField("languageDropdown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var errors = new List<string>();
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Engine.Frame();                                         // no dropdown assigned: only logged
        Assert.Single(errors);

        var second = new GameObject("Dropdown").AddComponent<TMP_Dropdown>();
        var other = new GameObject("Picker2");
        other.SetActive(false);
        field.SetValue(other.AddComponent<LanguageDropdown>(), second);
        other.SetActive(true);
        Engine.Frame();
        Assert.Equal(languages.Count, second.options.Count);
        Assert.Equal(0, second.value);
        second.value = 2;
        Assert.Equal(languages[2], LocalizationManager.CurrentLanguage);
    }
}
