/*
 * Shows one of three wish texts on a pooled canvas. LifeRoutine fades the CanvasGroup in, fires
 * the matching UnityEvent and holds. It then fades out, hides the texts and despawns the object.
 */
using System.Collections;
using EasyTextEffects;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class WishesCanvas : MonoBehaviour
{
    [SerializeField] private GameObject fortuneObject;

    [SerializeField] private GameObject powerObject;

    [SerializeField] private GameObject fameObject;
    
    [SerializeField] private float fadeIn =1;
    [SerializeField] private float fadeOut =1;
    
    [SerializeField] private UnityEvent fortuneEvent;
    [SerializeField] private UnityEvent powerEvent;
    [SerializeField] private UnityEvent fameEvent;

    private CanvasGroup canvasGroup;

    public enum State
    {
        Fortune,Power, Fame
    }
    /// <summary>
    /// Run it as a coroutine; it takes about duration seconds from start to finish.
    /// </summary>
    public IEnumerator LifeRoutine( State state, float duration)
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha =0;

        ActivateTextObject(fortuneObject, state == State.Fortune);
        ActivateTextObject(powerObject,state ==  State.Power);
        ActivateTextObject(fameObject,state ==  State.Fame);
        
        yield return canvasGroup.DOFade(1, fadeIn).WaitForCompletion();
        switch (state)
        {
            case State.Fortune:
                fortuneEvent?.Invoke();
                break;

            case State.Power:
                powerEvent?.Invoke();
                break;

            case State.Fame:
                fameEvent?.Invoke();
                break;
        }
        
        // The hold is what remains of duration after both fades: duration 5 with fades of 1 holds
        // 3 seconds. A duration shorter than fadeIn plus fadeOut gives a non-positive hold, so the
        // routine runs longer than duration.
        yield return new WaitForSeconds(duration-fadeIn-fadeOut);

        yield return canvasGroup.DOFade(0, fadeOut).WaitForCompletion();
        if (fortuneObject)
        {
            fortuneObject.SetActive(false);

        }
        if (powerObject)
        {
            powerObject.SetActive(false);
        }
        if (fameObject)
        {
            fameObject.SetActive(false);
        }

        SimplePool.Despawn(gameObject);
    }

    /// <summary>
    /// Skips a missing object and starts the TextEffect manual effects only when the object is
    /// being shown.
    /// </summary>
    public void ActivateTextObject(GameObject obj, bool value)
    {
        if (!obj)
            return;
        
        obj.SetActive(value);
        
        if (value)
        {
            TextEffect _txtEffect = obj.GetComponent<TextEffect>();
            if(_txtEffect != null)
                _txtEffect.StartManualEffects();
        }
    }
}
