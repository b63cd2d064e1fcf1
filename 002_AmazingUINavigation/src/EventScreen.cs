/*
 * Full-screen event notice that stays up until someone skips it. Initialize stores the event,
 * restarts the Init coroutine with the event's header texts and subscribes SkipEvent to every
 * player's dash press. Init fades in, pops the box, shows a skip button after 0.5 s and then
 * checks skipRequested every frame. Once a skip arrives it removes the dash listeners, fades out
 * and tells UIManager to close menus. All timing is unscaled, so it runs during pause.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
public class EventScreen : MonoBehaviour
{
    public CanvasGroup cg;
    public Transform box;
    public TMPro.TextMeshProUGUI headerText;
    public TMPro.TextMeshProUGUI text;
    public FMODUnity.StudioEventEmitter init;
    public Button skipButton; // <-- Referencia al botón

    private BaseEvent myEvent;
    private bool skipRequested = false;
    private Coroutine runningCoroutine;

    public void Initialize(BaseEvent _event)
    {
        skipRequested = false; // Reiniciar bandera si es reutilizado

        myEvent = _event;

        // Stopping the earlier coroutine keeps two Init loops from running on a reused screen.
        if (runningCoroutine != null)
        {
            StopCoroutine(runningCoroutine);
        }

        runningCoroutine = StartCoroutine(Init(myEvent.GetEventHeaderText(), myEvent.GetEventHeaderTitleText()));


        foreach (var player in PlayersManager.Instance.playerList)
        {
            player.onDashPress.AddListener(SkipEvent);
        }
    }

    // Coroutine de inicialización
    public System.Collections.IEnumerator Init(string desc, string title)
    {
        cg.alpha = 0;
        box.localScale = Vector3.zero;

        // Reset here too because Init is public and can be started without going through
        // Initialize.
        skipRequested = false;
        skipButton.gameObject.SetActive(false);
        // Removing listeners before adding stops repeated runs from stacking SkipEvent on the
        // button.
        skipButton.onClick.RemoveAllListeners();
        skipButton.onClick.AddListener(SkipEvent);

        headerText.gameObject.SetActive(false);
        headerText.text = LocalizationManager.GetTranslation("Events/event") + title;

        yield return new WaitForSecondsRealtime(0.1f);

        headerText.gameObject.SetActive(true);
        text.text = desc;
        headerText.color = Color.yellow;

        yield return cg.DOFade(1, 0.5f).SetUpdate(true).WaitForCompletion();

        box.DOScale(Vector3.one * 3, 1).SetEase(Ease.OutElastic).SetUpdate(true);
        init.Play();

        yield return new WaitForSecondsRealtime(0.5f);

        // The button appears only after the fade plus a half-second wait. A dash press subscribed
        // in Initialize can still set skipRequested earlier, and then the loop below ends at once.
        skipButton.gameObject.SetActive(true);

        while (!skipRequested)
        {
            yield return null;
        }

        skipButton.gameObject.SetActive(false);

        foreach (var player in PlayersManager.Instance.playerList)
        {
            player.onDashPress.RemoveListener(SkipEvent);
        }

        yield return cg.DOFade(0, 1f).SetUpdate(true).WaitForCompletion();

        UIManager.Instance.CloseMenus();
    }

    public void SkipEvent()
    {
        skipRequested = true;
    }
}
