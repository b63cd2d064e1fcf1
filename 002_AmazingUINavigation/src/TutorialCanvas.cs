/*
 * Shows a tutorial overlay only when the static Show flag is set before Start, then holds it
 * visible, fades it out and hides it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialCanvas : MonoBehaviour
{
    [SerializeField] private float holdTime = 5f, fadeTime = 2f;

    private CanvasGroup canvasGroup;

    public static bool Show;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void Start()
    {
        if(!Show)
        {
            canvasGroup.alpha = 0;
            gameObject.SetActive(false);
            return;
        }

        StartCoroutine(WaitAndDesappear());
    }
    private IEnumerator WaitAndDesappear()
    {
        canvasGroup.alpha = 1;
        yield return new WaitForSeconds(holdTime);
        // WaitForCompletion pauses the coroutine until the linear fade to zero finishes.
        yield return canvasGroup.DOFade(0, fadeTime).SetEase(Ease.Linear).WaitForCompletion();
        gameObject.SetActive(false);
        // Clearing the flag makes later Starts of this canvas skip the tutorial until Show is set
        // again.
        Show = false;
    }
}
