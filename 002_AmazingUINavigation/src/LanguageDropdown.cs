/*
 * Fills a TMP dropdown with the localization languages, preselects the current one and switches
 * language on change. It relies on the options and GetAllLanguages sharing one order, so an index
 * maps back to a name.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

public class LanguageDropdown : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown languageDropdown;

    private void Start()
    {
        if (languageDropdown == null)
        {
            Debug.LogError("Dropdown não atribuído no inspector.");
            return;
        }

        List<string> languages = LocalizationManager.GetAllLanguages();

        languageDropdown.ClearOptions();
        languageDropdown.AddOptions(new List<string>(languages));

        // Seleciona o idioma atual no dropdown
        string currentLang = LocalizationManager.CurrentLanguage;
        int index = System.Array.IndexOf(languages.ToArray(), currentLang);
        // If the current language is missing from the list, the dropdown keeps its default value.
        if (index >= 0)
        {
            languageDropdown.value = index;
        }

        // Hooked up only after the initial value is set, so preselecting does not fire
        // ChangeLanguage.
        languageDropdown.onValueChanged.AddListener(ChangeLanguage);
    }

    private void ChangeLanguage(int index)
    {
        List<string> languages = LocalizationManager.GetAllLanguages();
        string selectedLanguage = languages[index];

        LocalizationManager.CurrentLanguage = selectedLanguage;

        Debug.Log("Idioma alterado para: " + selectedLanguage);
    }
}
