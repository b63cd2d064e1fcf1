/*
 * Drives a leaf pile that a player can trigger once. It fades out, raises OnCollectEvent, then
 * plays the correct or wrong result chosen by the correct flag, before shrinking and destroying
 * itself. DespawnFunc gives a shorter removal path that turns off the collider and scales the
 * object to zero.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class EventLeaves : MonoBehaviour
{
    public float despawnTime = 0.5f;
    public bool activated = false;
    public bool correct = false;

    public UnityEvent onGetCorrect;
    public UnityEvent onGetWrong;

    public ParticleSystem leavesParticle;
    public ParticleSystem correctParticles;
    public ParticleSystem incorrectParticles;
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer shadowRenderer;
    public CircleCollider2D circleCollider;

    public UnityEvent OnCollectEvent;

    void OnTriggerEnter2D(Collider2D collision)
    {
        // activated lets the trigger fire only once, so later player contacts are ignored.
        if (activated)
            return;

        if (collision.gameObject.GetComponent<Player>() != null)
        {
            activated = true;
            StartCoroutine(Collect());
        }
    }

    public IEnumerator Collect()
    {
        leavesParticle.Play();
        spriteRenderer.DOFade(0, despawnTime);
        shadowRenderer.DOFade(0, despawnTime);
        OnCollectEvent?.Invoke();
        yield return new WaitForSeconds(despawnTime);
        
        if (correct)
        {
            correctParticles.Play();
            onGetCorrect?.Invoke();
            // A correct result waits an extra second before the shared half-second pause and
            // shrink, so the correct effect stays visible longer than the wrong one.
            yield return new WaitForSeconds(1f);
        }
        else
        {
            incorrectParticles.Play();
            onGetWrong?.Invoke();
        }

        yield return new WaitForSeconds(0.5f);
        yield return transform.DOScale(0f, 1f).WaitForCompletion();

        Destroy(gameObject);
    }

    public void DespawnFunc()
    {
        StartCoroutine(Despawn(0.25f));
    }

    public IEnumerator Despawn(float time)
    {
        // The collider is disabled first so no trigger contact can start Collect during the
        // shrink.
        circleCollider.enabled = false;
        yield return transform.DOScale(Vector3.zero, 0.3f).WaitForCompletion();
        Destroy(gameObject);
    }
}
