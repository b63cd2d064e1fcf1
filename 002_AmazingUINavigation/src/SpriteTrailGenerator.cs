/*
 * Leaves a fading afterimage trail behind a target SpriteRenderer by spawning pooled copies of its
 * current sprite at a fixed interval. A trail starts from OnEnable when setupOnEnable is set, or
 * from SetupAndStart or StartTrail. A single coroutine handle in routine lets restarts and
 * StopTrail cancel the running loop. Each copy runs its own fade tween and returns itself to
 * SimplePool when the fade ends, so copies already spawned outlive the generator being stopped or
 * disabled.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteTrailGenerator : MonoBehaviour
{
    [Header("Trail Settings")]
    public SpriteRenderer targetRenderer;
    public SpriteRenderer trailPrefab;

    Coroutine routine;
    public float duration = 0.3f;
    public float fadeTime = 0.5f;
    public float spawnFrequency = 0.05f;
    public Color trailColor = Color.white;
    public bool despawnAfterEnd;
    public bool setupOnEnable;

    [Header("Scale")]
    public bool ownerParent;
    public float punchScale;
    public float punchScaleTime;

    void OnEnable()
    {
        StopAllCoroutines();

        if (!setupOnEnable)
        {
            return;
        }

        // GetComponentInParent also checks this object itself, and the inspector values are passed
        // back in so the trail runs with them.
        SpriteRenderer sr = GetComponentInParent<SpriteRenderer>();
        if (sr == null)
        {
            return;
        }

        SetupAndStart(trailColor, duration, spawnFrequency, fadeTime, sr, ownerParent, punchScale, punchScaleTime);
    }

    public void SetupAndStart(Color trailColor, float duration, float spawnFrequency, float fadeTime, SpriteRenderer spriteRenderer, bool ownerParent, float punchScale = 0, float punchScaleTime = 0)
    {
        this.targetRenderer = spriteRenderer;
        this.trailColor = trailColor;
        this.duration = duration;
        this.spawnFrequency = spawnFrequency;
        this.fadeTime = fadeTime;
        this.ownerParent = ownerParent;
        this.punchScale = punchScale;
        this.punchScaleTime = punchScaleTime;

        StartTrail();
    }



    public void StartTrail()
    {
        if (targetRenderer == null)
        {
            return;
        }

        // Stopping the old loop first keeps at most one spawner running per generator.
        if (routine != null)
        {
            StopCoroutine(routine);
            routine = null;
        }

        routine = StartCoroutine(TrailRoutine());
    }

    public void StopTrail()
    {
        if (routine != null)
        {
            StopCoroutine(routine);
            routine = null;
        }
    }

    private System.Collections.IEnumerator TrailRoutine()
    {
        float elapsed = 0f;
        // A negative duration loops until stopped. Time is counted in spawnFrequency steps rather
        // than real time: duration 0.3 with spawnFrequency 0.05 gives about six spawns.
        while (duration < 0 || elapsed < duration)
        {
            SpawnTrail();
            yield return new WaitForSeconds(spawnFrequency);
            elapsed += spawnFrequency;
        }

        routine = null;
        if (despawnAfterEnd)
        {
            // Only a finite trail reaches this point, and it returns the generator's own object to
            // the pool.
            SimplePool.Despawn(this.gameObject);
        }
    }

    private void SpawnTrail()
    {
        if (targetRenderer.sprite == null)
        {
            return;
        }

        GameObject go = SimplePool.Spawn(trailPrefab.gameObject, targetRenderer.transform.position, targetRenderer.transform.rotation);
        // Finishes any scale tween left on a reused pooled copy before its scale is reset.
        go.transform.DOComplete();

        go.transform.localScale = targetRenderer.transform.lossyScale;
        if (ownerParent)
        {
            go.transform.SetParent(targetRenderer.transform);
        }
        else
        {
            go.transform.SetParent(null);
        }

        if (punchScale != 0)
        {
            // DOScale tweens to an absolute uniform scale of punchScale, not to a value relative
            // to the copied scale.
            go.transform.DOScale(punchScale, punchScaleTime).SetEase(Ease.OutCirc);
        }

        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

        if (sr != null)
        {
            // Killing the previous fade stops an old OnComplete from despawning this reused copy
            // partway through its new fade.
            sr.DOKill();

            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.7f);
            sr.sprite = targetRenderer.sprite;
            sr.flipX = targetRenderer.flipX;
            sr.flipY = targetRenderer.flipY;

            // Reading sr.material gives this renderer its own material instance, so the tint set
            // here affects only this copy.
            sr.material.SetColor("_StrongTintTint", trailColor);

            sr.DOFade(0f, fadeTime).SetDelay(0.05f).OnComplete(() =>
            {
                // Alpha is restored to 1 before the copy returns to the pool; each copy stays
                // visible for 0.05 plus fadeTime seconds.
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1f);
                SimplePool.Despawn(go);
            });
        }
    }

    void OnDisable()
    {
        StopTrail();
    }
}
