/*
 * Drives one pooled smoke cloud. Enabling it picks a random size, starts the particles and starts
 * two coroutines. LifeCycle sets a rightward drift and fades the circle in while the collider
 * stays off. After that it switches the collider off for 0.1 s every tickInverval, so a player
 * inside the cloud enters the trigger again and each Marker is reapplied. DespawnRoutine fades the
 * cloud after lifeTime, raises OnDespawn and returns the object to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class SilenceSmoke : MonoBehaviour
{
    [Header ("Settings")]
    public float minScale = 5f;
    public float maxScale = 8f;
    public float activateColliderDelay = 2f;
    public float lifeTime = 5f;
    public float tickInverval = 0.5f;
    public float despawnDuration = 0.5f;
    public SpriteRenderer circle;
    public Vector2 speedRange;

    [SerializeReference] public List<Marker> marker = new();

    ParticleSystem ps;
    CircleCollider2D col;
    Rigidbody2D rb;

    public UnityEvent<SilenceSmoke> OnDespawn;

    Coroutine lifeCoroutine;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        col = GetComponent<CircleCollider2D>();
        col.enabled = false;
        rb = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        // Clears any coroutines left over from an earlier use of the pooled object.
        StopAllCoroutines();

        // With the defaults, the uniform scale falls between 5 and 8.
        float scale = Random.Range(minScale, maxScale);
        transform.localScale = Vector3.one * scale;
        ps.Play();
        Color color = circle.color;
        color.a = 0;
        circle.color = color;
        lifeCoroutine = StartCoroutine(LifeCycle());
        StartCoroutine(DespawnRoutine());
    }

    IEnumerator LifeCycle()
    {
        rb.linearVelocity = Vector2.right * RandomUtils.RandomBetween(speedRange);
        col.enabled = false;
        circle.DOFade(.05f, activateColliderDelay);
        yield return new WaitForSeconds(activateColliderDelay);
        col.enabled = true;
        while (true)
        {
            yield return new WaitForSeconds(tickInverval);
            col.enabled = false;
            yield return new WaitForSeconds(.1f);
            col.enabled = true;
        }
    }

    IEnumerator DespawnRoutine()
    {
        yield return new WaitForSeconds(lifeTime);
        // Stopping LifeCycle prevents the toggle loop from turning the collider back on during the
        // fade.
        if (lifeCoroutine != null) StopCoroutine(lifeCoroutine);
        ps.Stop();
        col.enabled = false;
        circle.DOFade(0, despawnDuration);
        yield return new WaitForSeconds(despawnDuration);
        // OnDespawn is raised before the pool despawn so that listeners can drop this instance
        // from their bookkeeping.
        OnDespawn.Invoke(this);
        SimplePool.Despawn(gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision) 
    {
        Player player= collision.GetComponent<Player>();
        if(player != null) {
            // Every marker receives the player as both of its arguments.
            foreach(Marker m in marker) {
                m.ApplyBehaviour(player, player);
            }
        }
    }
}
