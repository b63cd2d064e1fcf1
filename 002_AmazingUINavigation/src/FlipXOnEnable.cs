/*
 * Each time the object is enabled, it may mirror it by a random roll against chance. When
 * spriteFlip is set it toggles the SpriteRenderer's flipX or flipY. Otherwise it rotates the
 * transform 180 degrees about the Y axis or the X axis. Each flip toggles the current state, so an
 * object that is re-enabled repeatedly can flip back and forth.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class FlipXOnEnable : MonoBehaviour
{
    public bool x = true;
    public bool spriteFlip = true;
    [SerializeField, Range(0f, 1f)] private float chance = 0.5f;
    private SpriteRenderer spriteRenderer;

    private void OnEnable() {
        if (!spriteRenderer) {
            // The renderer is cached on the first enable only. It is looked up here rather than in
            // Awake, so it is ready even if OnEnable runs first.
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (Random.Range(0f, 1.0f) < chance) {
            if (spriteFlip) {
                if (x) {
                    spriteRenderer.flipX = !spriteRenderer.flipX;
                }
                else {
                    spriteRenderer.flipY = !spriteRenderer.flipY;
                }
            }
            else {
                if (x) {
                    // Any Y angle other than exactly 0 becomes 0. For example, 180 becomes 0, 0
                    // becomes 180, and 90 also becomes 0.
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x,
                        transform.eulerAngles.y == 0 ? 180 : 0, transform.eulerAngles.z);
                }
                else {
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x == 0 ? 180 : 0,
                        transform.eulerAngles.y, transform.eulerAngles.z);
                }
            }
        }
    }
}
