/*
 * Cycles the active localization language with forward and backward buttons and shows the chosen
 * language name in a text field. On enable it reads the current language, refreshes sources if
 * none are loaded, fetches the language list and finds the current index. The button handlers step
 * that index with wraparound and push the result to LocalizationManager.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace I2.Loc
{
    public class SetLanguageArrows : MonoBehaviour
    {
        public TextMeshProUGUI languageNames;
        public Button forward;
        public Button backward;

        public List<string> languageNamesList = new List<string>();
        public string currentLanguage;
        private int currentIndex = 0;

        private void OnEnable()
        {
            // 获取当前语言
            currentLanguage = LocalizationManager.CurrentLanguage;

            // 确保语言源已经更新
            if (LocalizationManager.Sources.Count == 0)
            {
                LocalizationManager.UpdateSources();
            }

            // 获取所有可用语言
            languageNamesList = LocalizationManager.GetAllLanguages(true);
            // IndexOf gives -1 when the current language is not listed; the next step then lands
            // on index 0 and the previous step on the last entry.
            currentIndex = languageNamesList.IndexOf(currentLanguage);

            // 设置按钮点击事件
            forward.onClick.RemoveListener(NextLanguage);
            // Removing before adding leaves a single listener after repeated enables.
            forward.onClick.AddListener(NextLanguage);
            backward.onClick.RemoveListener(PreviousLanguage);
            backward.onClick.AddListener(PreviousLanguage);

            // 初始显示当前语言
            UpdateLanguageDisplay();
        }

        private void NextLanguage()
        {
            if (languageNamesList.Count == 0)
                return;

            currentIndex++;
            // With three languages, index 2 advances to 3 and wraps to 0.
            if (currentIndex >= languageNamesList.Count)
            {
                currentIndex = 0;
            }

            SetLanguage(currentIndex);
        }

        private void PreviousLanguage()
        {
            if (languageNamesList.Count == 0)
                return;

            currentIndex--;
            if (currentIndex < 0)
            {
                currentIndex = languageNamesList.Count - 1;
            }

            SetLanguage(currentIndex);
        }

        private void SetLanguage(int index)
        {
            if (index < 0 || index >= languageNamesList.Count)
                return;

            currentLanguage = languageNamesList[index];
            LocalizationManager.CurrentLanguage = currentLanguage;
            UpdateLanguageDisplay();
        }

        private void UpdateLanguageDisplay()
        {
            if (languageNames != null)
            {
                languageNames.text = currentLanguage;
            }
        }
    }
}
