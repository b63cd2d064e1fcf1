/*
 * Plays short screen feedback effects. One is a hit stop that lowers Time.timeScale for a
 * real-time interval. The others tween the weights of three post-process volumes with DOTween. The
 * damage and protect effects raise a volume's weight to 1 and back to 0 over 0.4 s in total. Blind
 * fades its volume in, holds it and fades it out. PlayerDamage also asks SettingsManager for a hit
 * stop and GameCameraManager for a camera shake.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class ScreenEffectsManager : Singleton<ScreenEffectsManager>
{
    [Header("Post process")]
    [SerializeField] private PostProcessVolume postProcess;
    [SerializeField] private PostProcessVolume postProcessProtect;
    [SerializeField] private PostProcessVolume postProcessBlind;

    private float originalTimeScale = 1f;
    private bool isHitStopping = false;

    public async UniTask TriggerHitStop(float duration, float timeScaleDuringStop = 0f)
    {
        // While a stop is running, new requests return at once, so originalTimeScale is never
        // overwritten with the lowered scale, which would leave the game slowed after both stops
        // end.
        if (isHitStopping) return;
        isHitStopping = true;
        originalTimeScale = Time.timeScale;
        // Slight time dilation
        Time.timeScale = timeScaleDuringStop;

        // A real-time delay counts unscaled time; with timeScale at 0 a scaled wait would not end.
        // Duration is in seconds, e.g. 0.075 becomes 75 ms.
        await UniTask.Delay((int)(duration * 1000), delayType: DelayType.Realtime);

        // Restore time
        Time.timeScale = originalTimeScale;
        isHitStopping = false;
    }
    public void PlayerDamage()
    {
        if (DOTween.IsTweening(postProcess))
            DOTween.Kill(postProcess);

        // Total length of the pulse; the rise and the fall each take half, 0.2 s.
        float durationEffect = .4f;

        SettingsManager.Instance.HitStop(.075f, .05f);

        GameCameraManager.Instance.DoShake(.5f, .1f);

        // Rises to full weight, then its OnComplete starts the fall back to 0; the inner
        // OnComplete does nothing.
        DOTween.To(() => postProcess.weight, x => postProcess.weight = x, 1, durationEffect / 2).SetEase(Ease.InOutQuad).OnComplete(() =>
         {

             DOTween.To(() => postProcess.weight, x => postProcess.weight = x, 0, durationEffect / 2).SetEase(Ease.InOutQuad).OnComplete(() =>
             {

             });
         });
    }

    public void PlayerProtect()
    {
        if (DOTween.IsTweening(postProcessProtect))
            DOTween.Kill(postProcessProtect);

        float durationEffect = .4f;

        DOTween.To(() => postProcessProtect.weight, x => postProcessProtect.weight = x, 1, durationEffect / 2).SetEase(Ease.InOutQuad).OnComplete(() =>
        {

            DOTween.To(() => postProcessProtect.weight, x => postProcessProtect.weight = x, 0, durationEffect / 2).SetEase(Ease.InOutQuad).OnComplete(() =>
            {

            });
        });
    }

    public void Blind(float blindTime)
    {
        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(BlindCorou(blindTime));
    }

    // Does a blind on screen (0 visibility of the world for some time)
    public IEnumerator BlindCorou(float blindTime)
    {
        postProcessBlind.DOComplete();
        DOTween.To(() => postProcessBlind.weight, x => postProcessBlind.weight = x, 1, 3);
        // WaitForSeconds uses scaled time, so a hit stop during the hold lengthens it. Example:
        // blindTime 5 means full weight at 3 s, fade-out starts at 5 s and ends at 8 s.
        yield return new WaitForSeconds(blindTime);
        DOTween.To(() => postProcessBlind.weight, x => postProcessBlind.weight = x, 0, 3);
    }
}
