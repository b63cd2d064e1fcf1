/*
 * Sets the CanvasScaler match mode once on Awake by comparing the screen aspect with 16:9.
 * Narrower screens such as 4:3 (1.33) use Expand, and 16:9 or wider use Shrink.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class CanvasRescaler : MonoBehaviour
{
    private void Awake()
    {
        float targetAspect = 16f / 9f; // por exemplo, 16:9
        float currentAspect = (float)Screen.width / (float)Screen.height;

        if (currentAspect < targetAspect)
        {
            GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        }
        else
        {
            GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
        }
    }
}
