using UnityEngine;

/// <summary>
/// Blob shadow of a prop that jumps. During a jump it stays on the ground, sliding from where the
/// jump started to the landing point, and shrinks at the top of each hop.
/// </summary>
public class BaseShadow : MonoBehaviour
{
    public float minScale = 0.6f;

    Vector3 startPosition;
    Vector3 endPosition;
    Vector3 baseScale;
    float jumpTime;
    float elapsed;
    int jumps;
    bool jumping;

    void Awake()
    {
        baseScale = transform.localScale;
    }

    /// <summary>
    /// target is the landing position, reached after jumpTime over numJumps hops.
    /// </summary>
    public void OnJump(Vector2 target, float jumpTime, int numJumps)
    {
        startPosition = transform.position;
        endPosition = new Vector3(target.x, target.y, startPosition.z);
        this.jumpTime = Mathf.Max(0.01f, jumpTime);
        jumps = Mathf.Max(1, numJumps);
        elapsed = 0;
        jumping = true;
    }

    void LateUpdate()
    {
        if (!jumping) return;
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / jumpTime);
        transform.position = Vector3.Lerp(startPosition, endPosition, t);
        // Height of the current hop, 0 on the ground and 1 at the top.
        float hop = Mathf.Sin(Mathf.PI * ((t * jumps) % 1f));
        transform.localScale = baseScale * Mathf.Lerp(1, minScale, hop);
        if (t >= 1)
        {
            jumping = false;
            transform.localScale = baseScale;
        }
    }
}
