/*
 * Passes its transform to EventPointerArrowSpawner.TrySetup on Start.
 */
using UnityEngine;

public class GiftBoxRotationAnchor : MonoBehaviour
{
    private void Start()
    {
        EventPointerArrowSpawner.TrySetup(transform);
    }
}
