/*
 * Gives the object a fresh random Z rotation from 0 to 360 degrees, with X and Y zeroed, each time
 * it is enabled.
 */
using UnityEngine;

public class RandomizeRotationZ : MonoBehaviour
{
    void OnEnable()
    {
        float randomZ = Random.Range(0f, 360f);

        transform.rotation = Quaternion.Euler(0f, 0f, randomZ);
    }
}
