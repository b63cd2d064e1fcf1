/*
 * Sets the Rigidbody2D velocity to movement after delay seconds. While loopDuration is positive,
 * it snaps back to the starting position every loopDuration seconds without changing velocity, so
 * the same path repeats.
 */
using UnityEngine;

public class MovementTester : MonoBehaviour
{
    public float delay;
    public float loopDuration;
    public Vector2 movement;
    private Rigidbody2D rb;
    
    private Vector2 startPostion;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        startPostion = transform.position;
    }

    private void Start()
    {
        StartCoroutine(WaitToMove());
    }

    System.Collections.IEnumerator WaitToMove()
    {
        yield return new WaitForSeconds(delay);
        rb.linearVelocity = movement;
        StartCoroutine(ReturnToPosLoop());
    }

    System.Collections.IEnumerator ReturnToPosLoop()
    {
        // loopDuration is re-read on each pass; a value of zero or less stops the snapping.
        while (loopDuration > 0)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(loopDuration);
            transform.position = startPostion;
        }
    }
}
