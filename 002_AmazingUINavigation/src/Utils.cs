using UnityEngine;

public static class Utils
{
    /// <summary>
    /// When iterating on a projectile, it will return true when
    /// the percentage is reached, for example a Tornado has 70% chance of destroying the bullet
    /// </summary>
    public static bool RandomChance(float percentage)
    {
        // percentage is a fraction from 0 to 1: 0.7 is true about 70% of the time, and 0 is never
        // true.
        return (Random.value < percentage);
    }

    /// <summary>
    /// Positive angles rotate counterclockwise. Rotating (1,0) by 90 gives (0,1), or (0,-1) when
    /// leftDir is set.
    /// </summary>
    public static Vector2 RotateVector(Vector2 vector, float angle, bool leftDir = false) {
        float mutiplier = (leftDir) ? -1f : 1f;
        float angleInRadians = angle * Mathf.Deg2Rad * mutiplier;
        float newX = vector.x * Mathf.Cos(angleInRadians) - vector.y * Mathf.Sin(angleInRadians);
        float newY = vector.x * Mathf.Sin(angleInRadians) + vector.y * Mathf.Cos(angleInRadians);

        return new Vector2(newX, newY);
    }
}
