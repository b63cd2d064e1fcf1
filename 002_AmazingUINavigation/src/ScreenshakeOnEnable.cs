/*
 * Every time the object is enabled, it asks the game camera to shake with the given intensity and
 * time, after an optional delay. It skips the shake if there is no camera manager.
 */
using System.Collections;
using UnityEngine;

public class ScreenshakeOnEnable : MonoBehaviour
{
    public float intensity = 1f;

    public float time = 1f;

    public float delay = 0f;

    private void OnEnable()
    {
        // Cancela qualquer coroutine em execução antes de reiniciar
        StopAllCoroutines();
        StartCoroutine(CallRoutine());
    }

    private IEnumerator CallRoutine()
    {
        if (delay > 0) yield return new WaitForSeconds(delay);

        if (!Singleton<GameCameraManager>.Instance) yield break;
        Singleton<GameCameraManager>.Instance.DoShake(intensity, time);
    }
}
