using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shakes the camera just by enabling this GameObject
/// </summary>
public class Shaker : MonoBehaviour
{
    public bool callOnEnable = true;
    public float delay;
    public float intensity = 3f;
    public float time = 0.3f;

    /// <summary>
    /// The shake fires on every enable. It runs after delay seconds through a DOTween delayed call,
    /// or at once when delay is 0 or negative.
    /// </summary>
    private void OnEnable() {
        if (!callOnEnable) return;
        if (delay > 0) {
            DOVirtual.DelayedCall(delay, ShakeCall);
        }
        else {
            ShakeCall();
        }
    }

    private void ShakeCall() {
        Singleton<GameCameraManager>.Instance.DoShake(intensity, time);
    }
}
