/*
 * Event header banner. Init, Win and Loose each set a localized title, a colour and a description,
 * then play the matching FMOD emitter. ShowCoroutine then fades the group in, holds it for six
 * seconds and starts the fade-out. Awake hides the group at once with a zero-length fade.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class EventHeaderUI : MonoBehaviour
{
    public TMPro.TextMeshProUGUI headerText;
    public TMPro.TextMeshProUGUI text;
    public CanvasGroup group;
    public FMODUnity.StudioEventEmitter init, win, loss;

    private void Awake()
    {
        group.DOFade(0, 0);
    }
    public IEnumerator Init(string desc, string title)
    {
        transform.localScale = Vector3.zero;

        // Elastic pop from 0 to three times full size over one second, running alongside the rest
        // of the coroutine.
        transform.DOScale(Vector3.one * 3, 1).SetEase(Ease.OutElastic);


        headerText.gameObject.SetActive(false);
        headerText.text = LocalizationManager.GetTranslation("Events/event") + title;
        // The header stays inactive for one frame after its text is set, then it is switched back
        // on.
        yield return new WaitForEndOfFrame();

        headerText.gameObject.SetActive(true);

        headerText.color = Color.yellow;

        text.text = desc;

        init.Play();

        yield return ShowCoroutine();
    }

    public IEnumerator Win(string desc)
    {
        headerText.text = LocalizationManager.GetTranslation("Events/event_success");
        headerText.color = Color.green;
        text.text = desc;

        win.Play();
        yield return ShowCoroutine();
    }

    public IEnumerator Loose(string desc)
    {
        headerText.text = LocalizationManager.GetTranslation("Events/event_fail");
        headerText.color = Color.red;
        text.text = desc;

        loss.Play();
        yield return ShowCoroutine();
    }

    /// <summary>
    /// Returns as soon as the fade-out starts, not when it ends. Both the wait and the fades use
    /// scaled time.
    /// </summary>
    public IEnumerator ShowCoroutine()
    {
        group.DOFade(1, 1);


        yield return new WaitForSeconds(6);

        group.DOFade(0, 1);
    }
}
