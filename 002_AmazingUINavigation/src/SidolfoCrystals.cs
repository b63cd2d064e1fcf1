/*
 * Makes a crystal bob up and down forever. It first waits a random 0 to 1.2 s so that several
 * crystals drift out of step. It then tweens world Y up by floatDistance and back, with each leg
 * taking floatDuration.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SidolfoCrystals : MonoBehaviour
{
    [SerializeField] private float floatDistance = 0.5f;
    [SerializeField] private float floatDuration = 2f;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(Random.Range(0, 1.2f));
        Vector3 initialPosition = transform.position;

        transform.DOMoveY(initialPosition.y + floatDistance, floatDuration)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);
    }
}
