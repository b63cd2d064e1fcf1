/*
 * Moves an object with physics in a wandering curve. It starts in a random direction at a speed
 * drawn from speedRange. Each physics step turns the velocity by angleDelta degrees per second,
 * and the clockwise flag picks the direction. After a random adjustment time, the turn rate,
 * direction and duration are drawn again.
 */
using UnityEngine;

public class RandomMovingObject : MonoBehaviour
{
    public Vector2 speedRange;
    public Vector2 angleRange;
    public Vector2 adjustmentTimeRange;
    public SpriteRenderer mainRenderer;

    private bool clockwise;
    private float angleDelta;
    private float currentAdjustmentTime;
    private float t;
    private Rigidbody2D rb2D;

    private void OnEnable()
    {
        rb2D = GetComponent<Rigidbody2D>();
        rb2D.linearVelocity = Utils.RotateVector(Vector2.up, Random.Range(0f, 360f), true) * RandomUtils.RandomBetween(speedRange);
        GenerateValues();
    }

    private void GenerateValues()
    {
        angleDelta = RandomUtils.RandomBetween(angleRange);
        // An integer Range(0, 2) returns 0 or 1, so each direction has an even chance.
        clockwise = Random.Range(0, 2) == 0;
        currentAdjustmentTime = RandomUtils.RandomBetween(adjustmentTimeRange);
        t = 0f;
    }

    private void FixedUpdate()
    {
        // The turn is scaled by the step time. At 90 degrees per second and a 0.02 second step,
        // the velocity turns 1.8 degrees.
        rb2D.linearVelocity = Utils.RotateVector(rb2D.linearVelocity, angleDelta * Time.fixedDeltaTime, clockwise);
        // The sprite is flipped whenever the object moves left.
        mainRenderer.flipX = rb2D.linearVelocity.x < 0f;
        t += Time.fixedDeltaTime;
        if (t < currentAdjustmentTime)
            return;
        GenerateValues();
    }
}
