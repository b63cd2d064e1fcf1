/*
 * Plays the boss-stage intro. A coroutine shows the overlay, stops the audio and fires
 * startUpEvent. After 2 real seconds it runs the caller's first action and brings the boss camera
 * forward. It then waits until _AnimationDone sets the flag, runs the second action, hides the
 * overlay, starts the boss music and shakes the camera. Real-time waits and the brain's
 * ignore-time-scale flag keep it moving when the time scale is changed.
 */
using System.Collections;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class FinalStageTransition : MonoBehaviour
{
    [Header ("Screen Shake")]
    public float duration = 3f;
    public float strength = 1f;
    public int vibrato = 10;

    public CinemachineVirtualCamera bossCenteredVC;
    public UnityEvent startUpEvent;
    public UnityEvent growlEvent;
    CanvasGroup canvasGroup;
    bool animationDone;

    /// <summary>
    /// Starting with the Animator off keeps the intro clip from playing until CallTransition
    /// enables it.
    /// </summary>
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        GetComponent<Animator>().enabled = false;
    }

    public IEnumerator CallTransition(UnityAction afterFadeAction, UnityAction afterAnimationAction)
    {
        // The reset makes a repeated call wait for a fresh _AnimationDone instead of passing
        // straight through.
        animationDone = false;
        GetComponent<Animator>().enabled = true;
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
        Singleton<AudioManager>.Instance.Stop();
        if(startUpEvent != null) startUpEvent.Invoke();
        // The camera is disabled here and re-enabled later with Priority 100, so the brain
        // switches to it at that later point.
        if(bossCenteredVC) bossCenteredVC.enabled = false;
        yield return new WaitForSecondsRealtime(2);

        afterFadeAction?.Invoke();
        //Ignore time scale
        Camera cam = Camera.main;
        CinemachineBrain brain = null;
        if (cam) brain = cam.GetComponent<CinemachineBrain>();
        if (brain) brain.m_IgnoreTimeScale = true;
        if (bossCenteredVC) {
            bossCenteredVC.Priority = 100;
            bossCenteredVC.enabled = true;
        }

        yield return new WaitUntil(() => animationDone);
        afterAnimationAction?.Invoke();

        yield return new WaitForSecondsRealtime(0.7f);
        canvasGroup.alpha = 0;
        Singleton<AudioManager>.Instance.PlayMusic(Singleton<GameManager>.Instance.stage.bossMusic);
        // SetUpdate(true) runs the shake on unscaled time, which matches the real-time waits.
        if (bossCenteredVC) bossCenteredVC.transform.DOShakePosition(duration, strength, vibrato).SetUpdate(true);


        yield return new WaitForSecondsRealtime(2);
        if (brain) brain.m_IgnoreTimeScale = false;

        // Priority -1 hands the view back to the other virtual cameras.
        if (bossCenteredVC) bossCenteredVC.Priority = -1;
    }

    public void _GrowlSFX()
    {
        Debug.Log("Call growl!");
        if(growlEvent != null) growlEvent.Invoke();
    }

    /// <summary>
    /// This is the only place that sets the flag, and setting it releases the WaitUntil in
    /// CallTransition.
    /// </summary>
    public void _AnimationDone()
    {
        animationDone = true;
    }
}
