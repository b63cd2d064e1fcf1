/*
 * Shows a fading aim cone that sits on an actor and turns with that actor's aim direction. Setup
 * attaches the cone, optionally sets its length and starts one timed life cycle: fade in, hold,
 * fade out, then return the object to SimplePool. Update rotates it every frame while the game
 * runs at normal speed.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class AimCone : MonoBehaviour
{
    public float targetAlpha = 0.7f;
    public float fadeIn = 0.1f;
    public float fadeOut = 0.1f;
    public float angleOffet = 90;

    private Actor actor;

    public void Setup(Actor actor, float time, float length = -1)
    {
        this.actor = actor;

        if (!actor)
        {
            SimplePool.Despawn(gameObject);
            return;
        }

        // Passing true keeps the spawn position in the world, and the scale is then set back to
        // one so the cone does not take on the actor's scaling. A length of zero or less, such as
        // the default -1, leaves the sprite's own height.
        transform.SetParent(actor.transform, true);
        transform.localScale = Vector3.one;
        if (length > 0)
        {
            SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            spriteRenderer.size = new Vector2(spriteRenderer.size.x, length);
        }
        StartCoroutine(LifeCoroutine(time));
    }

    private void Update()
    {
        // While time is slowed or paused, the cone keeps its last rotation.
        if (Time.timeScale < 1) return;
        
        transform.eulerAngles = Vector3.forward * (Vector2.SignedAngle(Vector2.up, actor.aimDir) + angleOffet);
    }

    private IEnumerator LifeCoroutine(float time)
    {
        SpriteRenderer mainRenderer = GetComponentInChildren<SpriteRenderer>();
        Color newColor = mainRenderer.color;
        newColor.a = 0;
        mainRenderer.color = newColor;
        yield return mainRenderer.DOFade(targetAlpha, fadeIn).WaitForCompletion();
        
        // The hold is whatever the fades leave of the total time. For example, time 1 with both
        // fades at 0.1 holds full alpha for 0.8 seconds.
        yield return new WaitForSeconds(time - fadeIn - fadeOut);

        yield return mainRenderer.DOFade(0, fadeOut).WaitForCompletion();
        SimplePool.Despawn(gameObject);
    }

    private void OnDisable()
    {
        // activeSelf is still true only when a parent was switched off, such as the actor being
        // disabled, so the cone then goes back to the pool on its own.
        if (gameObject.activeSelf) SimplePool.Despawn(this.gameObject);
    }
}
