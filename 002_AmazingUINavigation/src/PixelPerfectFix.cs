/*
 * On start, copies half the screen resolution into the PixelPerfectCamera's reference resolution
 * when the screen is 4:3, and otherwise leaves the camera as configured.
 */
using UnityEngine;
using UnityEngine.U2D;

public class PixelPerfectFix : MonoBehaviour
{
    private PixelPerfectCamera pixelPerfectCamera;

    void Start()
    {
        pixelPerfectCamera = GetComponent<PixelPerfectCamera>();
        AdjustReferenceResolution();
    }

    void AdjustReferenceResolution()
    {
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;

        // Checa se está em 4:3
        if (IsResolution4x3(screenWidth, screenHeight))
        {
            // Example: 1024x768 gives a 512x384 reference; integer division drops odd remainders.
            pixelPerfectCamera.refResolutionX = screenWidth / 2;
            pixelPerfectCamera.refResolutionY = screenHeight / 2;
        }
    }

    bool IsResolution4x3(int width, int height)
    {
        return Mathf.Approximately((float)width / height, 4f / 3f);
    }
}
