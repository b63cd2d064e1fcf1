using UnityEngine;

[RequireComponent(typeof(Canvas))]
[ExecuteAlways]
public class CanvasAutoSetup : MonoBehaviour
{
    /// <summary>
    /// Runs on add and on Start, in edit and play mode, so canvases render through the main camera
    /// on a fixed sorting layer.
    /// </summary>
    void Reset()
    {
        ApplySettings();
    }

    void Start()
    {
        ApplySettings();
    }

    [ContextMenu("Apply Canvas Settings")]
    public void ApplySettings()
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas == null) return;

        // Preserve current sorting order
        int originalSortingOrder = canvas.sortingOrder;

        // Set render mode
        canvas.renderMode = RenderMode.ScreenSpaceCamera;

        // Auto-assign main camera
        if (Camera.main != null)
        {
            canvas.worldCamera = Camera.main;
        }

        // Set sorting layer to "Canvas" if it exists
        int sortingLayerID = SortingLayer.NameToID("Canvas");
        // NameToID gives 0 when the layer is missing; 5 is then used as the fallback layer ID.
        if (sortingLayerID != 0)
        {
            canvas.sortingLayerID = sortingLayerID;
        }
        else
        {
            canvas.sortingLayerID = 5;
        }

        // Restore sorting order
        canvas.sortingOrder = originalSortingOrder;
    }
}
