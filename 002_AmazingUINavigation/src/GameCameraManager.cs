/*
 * Singleton camera helper: Start caches the pixel-perfect camera and the virtual camera's Perlin
 * noise, DoShake sets the noise amplitude and EndShake later tweens it back to zero, and
 * SmoothZoom tweens assets PPU.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.U2D;

public class GameCameraManager : Singleton<GameCameraManager>
{
    private CinemachineVirtualCamera CinemachineVirtualCamera;
    private CinemachineBasicMultiChannelPerlin cinemachineBasicMultiChannelPerlin;
    private Tweener tweener;
    private PixelPerfectCamera pixelPerfectCamera;

    void Start()
    {
        pixelPerfectCamera = Camera.main.GetComponent<PixelPerfectCamera>();
        CinemachineVirtualCamera = GetComponent<CinemachineVirtualCamera>();
        cinemachineBasicMultiChannelPerlin = CinemachineVirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    public void DoShake(float intensity, float time)
    {
        // When the "ScreenShake" save setting is off, no shake happens at all.
        if (!SaveManager.LoadBool("ScreenShake"))
        {
            return;
        }

        // Completing a running fade-out first stops it from overwriting the new amplitude.
        if (tweener != null) { tweener.Complete(); }
        cinemachineBasicMultiChannelPerlin.m_AmplitudeGain = intensity;
        Invoke("EndShake", time);
    }

    void EndShake()
    {
        if (tweener != null) { tweener.Complete(); }
        tweener = DOTween.To(x => cinemachineBasicMultiChannelPerlin.m_AmplitudeGain = x, 
                    cinemachineBasicMultiChannelPerlin.m_AmplitudeGain, 0, .6f);
    }

    public void SmoothZoom(float sizePercentage, float duration)
    {
        // Zoom changes PPU from a base of 32, so sizePercentage 1.5 tweens toward 48 and 0.5
        // tweens toward 16.
        DOTween.To(() => pixelPerfectCamera.assetsPPU, x => pixelPerfectCamera.assetsPPU = x, 
                     Mathf.RoundToInt(32 * sizePercentage), duration);
    }
}
