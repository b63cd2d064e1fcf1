/*
 * Starts an endless yoyo tween that scales the object from its starting scale to scale times
 * maxScale and back. For example, with scale 1, maxScale 1.05 and scaleDuration 3, it grows to
 * 1.05 in 1.5 s and shrinks back in 1.5 s.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class PulseObject : MonoBehaviour
{
    public float scaleDuration = 3f;
    public float maxScale = 1.05f;
    public Ease easeType = Ease.OutQuad;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(Random.Range(0f, 0f));
        var scale = transform.localScale;
        transform.DOScale(scale*maxScale, scaleDuration/2)
            .SetEase(easeType)
            .SetLoops(-1, LoopType.Yoyo);
    }
}
