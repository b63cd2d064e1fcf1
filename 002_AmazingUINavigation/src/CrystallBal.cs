/*
 * Plays a pooled crystal's short flight. Initialize picks the trail gradient, sprite and particle
 * object for the given element, then starts lifeCoroutine. The coroutine spins and jumps the
 * crystal to finalPos, shrinks it, plays a sound and the element's break particle, and returns it
 * to SimplePool about 1.4 seconds after the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CrystallBal : MonoBehaviour
{
    public List<Gradient> crystalTrailColors = new();
    public List<Sprite> crystalSprites = new();
    public List<GameObject> particles = new();
    public List<ParticleSystem> breakParticle = new();

    SpriteRenderer rend;
    TrailRenderer trend;

    void Awake()
    {
        rend = GetComponent<SpriteRenderer>();
        trend = GetComponent<TrailRenderer>();
    }

    public void Initialize(Element element, Vector3 finalPos)
    {
        // The lists are indexed by element value minus one, so an element whose value is 1 uses
        // entry 0. Each list needs an entry for every element value passed in.
        trend.colorGradient = crystalTrailColors[(int)element - 1];
        rend.sprite = crystalSprites[(int)element - 1];

        foreach (GameObject part in particles) //retira todos
        {
            part.SetActive(false);
        }
        particles[(int)element - 1].SetActive(true);

        StartCoroutine(lifeCoroutine(element, finalPos));
    }

    public IEnumerator lifeCoroutine(Element element, Vector3 finalPos)
    {
        transform.localEulerAngles = Vector3.zero;
        transform.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360);
        transform.DOScale(Vector3.one, 0.1f);

        transform.DOJump(finalPos, 2, 1, 0.5f);
        // Shrinking starts at 0.4 s, before the 0.5 s jump ends, so the crystal vanishes as it
        // lands.
        yield return new WaitForSeconds(0.4f);

        transform.DOScale(Vector3.zero, 0.2f);

        Singleton<AudioManager>.Instance.PlaySfx(1, gameObject);

        breakParticle[(int)element - 1].Play();

        yield return new WaitForSeconds(1f);
        SimplePool.Despawn(gameObject);
        yield return null;
    }
}
