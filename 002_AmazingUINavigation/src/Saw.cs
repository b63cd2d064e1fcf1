/*
 * Spawns a hazard that fades in harmlessly, then turns solid and slides in a straight line,
 * bouncing off non-trigger colliders and hurting and shoving any Player it touches. Awake picks
 * the random heading. The Start coroutine runs the intro with colliders off and only then sets
 * moving, and Update and the two collision callbacks share the direction field.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(Collider2D))]
public class Saw : MonoBehaviour
{
    [Header("Spawn")]
    public float fadeInTime = 0.5f;
    public float holdAlpha = 0.5f;
    public float holdTime = 2f;
    public float force = 5;
    public float time = 0.1f;

    [Header("Movement")]
    public float speed = 5f;
    [Header("Stats")]
    public float damage;

    private Vector2 direction;
    public SpriteRenderer spriteRenderer;
    bool moving;


    void Awake()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        // Random unit heading; Update multiplies it by speed, so every saw moves at the same rate
        // whatever the angle.
        direction = Random.insideUnitCircle.normalized;
    }

    IEnumerator Start()
    {
        moving = false;

        Color transparent = Color.white;
        transparent.a = 0;
        spriteRenderer.color = transparent;

        // Every Collider2D on the object is switched off during the intro so neither the trigger
        // nor the bounce callback fires before the saw is solid.
        Collider2D[] collsList = GetComponents<Collider2D>();
        foreach (var coll in collsList)
        {
            coll.enabled = false;
        }

        yield return spriteRenderer.DOFade(holdAlpha, fadeInTime).SetEase(Ease.Linear);

        yield return new WaitForSeconds(holdTime);

        transparent.a = 1;
        spriteRenderer.color = transparent;

        foreach (var coll in collsList)
        {
            coll.enabled = true;
        }

        moving = true;
    }

    void Update()
    {
        if (moving)
        {
            // Translate with no Space argument moves in local space, so a rotated saw travels
            // along its rotated axes; for example, speed 5 at 50 frames per second moves 0.1 units
            // a frame.
            transform.Translate(direction * speed * Time.deltaTime);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.GetComponent<Player>();
        if (player != null)
        {
            player.GetTrueDamage(new DamageInfo
            {
                damage = damage,
                damageOwner = null,
                damagePosition = transform.position,
                character = CharacterEnum.Enemy
            }, 0.05f);
            // The push direction runs from the saw to the player and is passed unnormalised; the
            // same time value drives both the push and the visual jump.
            player.StartCoroutine(player.GrabOrPush(force, time, player.transform.position - transform.position));
            player.DoVisualJump(0.3f,time);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.isTrigger)
        {
            return;
        }

        if (collision.contacts.Length > 0)
        {
            Vector2 normal = collision.contacts[0].normal;
            // Reflecting and normalising keeps the heading a unit vector: (1,0) hitting a wall
            // with normal (-1,0) becomes (-1,0).
            direction = Vector2.Reflect(direction, normal).normalized;
        }
    }
}
