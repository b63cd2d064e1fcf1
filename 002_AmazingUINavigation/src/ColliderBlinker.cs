/*
 * Toggles the assigned 2D collider on and off, flipping its enabled state each time blinkInterval
 * seconds of frame time accumulate.
 */
using UnityEngine;

public class ColliderBlinker : MonoBehaviour
{
    public Collider2D targetCollider;
    public float blinkInterval = 1f;
    private float timer;

    private void Update()
    {
        if (targetCollider == null)
            return;

        timer += Time.deltaTime;

        if (timer >= blinkInterval)
        {
            targetCollider.enabled = !targetCollider.enabled;
            timer = 0f;
        }
    }
}
