/*
 * Startup coroutine: waits for prefs, fills the language menu, shows the language picker on first
 * open until it is confirmed, then fades a splash photo in and out and loads the title screen.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using I2.Loc;

public class FirstSceneController : MonoBehaviour
{
    public MenuComponent Language;
    public CanvasGroup idioma, photo;
    private bool languageConfirmed;
    // Start is called before the first frame update
    public IEnumerator Start()
    {
        yield return new WaitUntil(() => LocalPlayerPrefs.initialized);

        SaveManager.SaveBool("Multiplayer", false);

        if (LocalizationManager.Sources.Count == 0) { LocalizationManager.UpdateSources(); }
        var languages = LocalizationManager.GetAllLanguages(true);
        // The menu starts on the index of the current language, and any later change to the
        // selection immediately switches the localization language.
        Language.Init(languages, languages.IndexOf(LocalizationManager.CurrentLanguage));
        Language.onChangeItem.AddListener((selectedLanguage, index) => {
            LocalizationManager.CurrentLanguage = selectedLanguage;
        });
        idioma.alpha = 0;
        photo.alpha = 0;
        // The picker shows only while the "firstOpen" save flag is false; nothing in this class
        // sets that flag.
        if(!SaveManager.LoadBool("firstOpen"))
        {
        	yield return new WaitForSeconds(1f);
            yield return idioma.DOFade(1f, 1f).WaitForCompletion();
	        // Waits until ConfirmLanguage is called; without that call the coroutine never reaches
	        // the splash or the title screen.
	        yield return new WaitUntil(() => languageConfirmed);
	        yield return idioma.DOFade(0, .2f).WaitForCompletion();
            idioma.gameObject.SetActive(false);
        }
        else
        {
            idioma.gameObject.SetActive(false);
        }

    	// The splash runs for about five seconds: a one-second fade in, a three-second hold and a
    	// one-second fade out.
    	yield return photo.DOFade(1f, 1f).WaitForCompletion();
        yield return new WaitForSeconds(3f);
        yield return photo.DOFade(0, 1f).WaitForCompletion();

    	SceneManager.LoadScene("TitleScreen");
    }

    public void ConfirmLanguage()
    {
    	languageConfirmed = true;
    }

	
}
