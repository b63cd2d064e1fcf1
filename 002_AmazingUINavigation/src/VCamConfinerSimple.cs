/*
 * Cinemachine extension that clamps the virtual camera's position into a fixed X/Y rectangle after
 * the Body stage, leaving Z unchanged.
 */
using Cinemachine;
using UnityEngine;

[RequireComponent(typeof(CinemachineVirtualCamera))]
[ExecuteAlways]  // Opcional: para preview no editor
public class VCamConfinerSimple : CinemachineExtension
{
    public float minX = -10f;
    public float maxX = 10f;
    public float minY = -5f;
    public float maxY = 5f;

    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
        CinemachineCore.Stage stage,
        ref CameraState state,
        float deltaTime)
    {
        if (stage == CinemachineCore.Stage.Body)
        {
            Vector3 corrected = state.RawPosition;

            // With maxX 10, a camera placed at x 12 is moved to 10, and y is clamped the same way.
            corrected.x = Mathf.Clamp(corrected.x, minX, maxX);
            corrected.y = Mathf.Clamp(corrected.y, minY, maxY);

            state.RawPosition = corrected;
        }
    }
}
