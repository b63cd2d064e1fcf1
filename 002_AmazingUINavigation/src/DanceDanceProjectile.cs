/*
 * Runs a rhythm mini-game that follows the owner. After a short intro it spawns ten arrow notes,
 * one per beat, and counts a hit whenever the owner moves in a note's direction while the note is
 * inside a distance window. Each hit fires skillZ at once through Certo and bumps the on-screen
 * counter. At the end, if any hits landed, skillZ fires once more with skillLevel set to the hit
 * count, and then the object is destroyed. dirs, rots and setas are all indexed by the same random
 * 0..3 value, so each needs four entries in matching order.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DanceDanceProjectile : Projectile
{
    public GameObject NotePrefab; 
    public Transform noteParent; 
    public Transform pointsParent;  
    public List<Vector2> dirs = new List<Vector2>()
    {
        Vector2.up,
        Vector2.right,
        Vector2.down,
        Vector2.left
    };
    public List<Quaternion> rots = new List<Quaternion>();
    public List<Transform> setas = new List<Transform>();
    public float dirMult = 2f;
    public int acertos;
    public TextMeshProUGUI contadorText;

    public SkillStruct skillZ;

    public override void Awake()
    {
        base.Awake();
    }

    public void Update()
    {
        // Chases the owner's center at 100 units per second, so the arrows stay around the owner.
        transform.position = Vector3.MoveTowards(transform.position, owner.GetOwner().center.transform.position, 100 * Time.deltaTime);
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        StopAllCoroutines();

        acertos = 0;
        UpdateAcertos();
        pointsParent.localScale = Vector3.zero;
        pointsParent.DOScale(1, 0.3f);

        StartCoroutine(DanceCorou());
    }

    public void UpdateAcertos()
    {
        // Zero hits clears the text and skips the punch; Initialize resets to this state.
        if(acertos == 0)
        {
            contadorText.text = "";
            return;
        }

        contadorText.text = $"{acertos}x";
        contadorText.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 10, 1f);
    }

    public IEnumerator DanceCorou()
    {
        yield return new WaitForSeconds(2.2f);

        // Ten beats of 0.99 seconds each, with a pulse at the start and middle of each beat; a
        // note spawns at the start of every beat.
        for (int i = 0; i < 10; i++)
        {
            transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 10, 1f);

            StartCoroutine(GenerateRandomNote());

            yield return new WaitForSeconds(0.495f);

            transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 10, 1f);

            yield return new WaitForSeconds(0.495f);
        }

        pointsParent.DOScale(0, 0.5f);

        yield return new WaitForSeconds(1.5f);

        if (acertos > 0)
        {
            skillZ.skillLevel = acertos;
            owner.GetOwner().DoVisualJump(0.15f);
            owner.GetOwner().NewAttack(skillZ);
        }

        Destroy(gameObject);
    }

    public IEnumerator GenerateRandomNote()
    {
        int randomDir = Random.Range(0, 4);

        // Generating Note and getting it's renderer;
        GameObject notaSpawned = SimplePool.Spawn(NotePrefab.gameObject, noteParent.transform.position, rots[randomDir]);
        SpriteRenderer spr = notaSpawned.GetComponentInChildren<SpriteRenderer>();

        Vector2 pos = (Vector2)transform.position;
        Vector2 targetPos = dirs[randomDir] * dirMult;

        notaSpawned.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 0.2f, 10, 1f);

        notaSpawned.transform.SetParent(noteParent.transform, false);
        notaSpawned.transform.position = pos;
        spr.color = new Color(1, 1, 1, 0);
        var seq = DOTween.Sequence(notaSpawned);
        // Fades in for 0.5 s, holds for 1 s and fades out for 0.5 s, matching the 2-second move
        // below.
        seq.Append(spr.DOFade(1, .5f));
        seq.AppendInterval(1f);
        seq.Append(spr.DOFade(0, .5f));
        notaSpawned.transform.DOLocalMove(targetPos, 2f).SetEase(Ease.Linear);

        while (Vector3.Distance(notaSpawned.transform.localPosition, targetPos) > 0.01f)
        {
            // Check if it's in the hit window
            float dist = Vector3.Distance(notaSpawned.transform.localPosition, targetPos);
            float min = 0.9f;
            float max = 1.1f;
            // A hit needs the note to be between 0.9 and 1.1 units from its end point.
            if (dist >= min && dist <= max)
            {
                // The owner's movement must point along the note: moving right against the right
                // arrow gives 1, while a diagonal (0.707, 0.707) gives 0.707 and misses.
                float dot = Vector2.Dot(owner.GetOwner().movimentDir, dirs[randomDir]);
                float dotDiff = 0.9f;
                if (dot >= dotDiff)
                {
                    Transform seta = setas[randomDir];

                    seta.DOPunchScale(Vector3.one * 0.15f, 0.2f, 10, 1f);

                    ParticleSystem hitFeedback = seta.GetComponentInChildren<ParticleSystem>();

                    if (hitFeedback)
                    {
                        hitFeedback.Play();
                    }

                    Certo();

                    Destroy(notaSpawned);
                    yield break;
                }
            }

            yield return null;
        }

        // Reached when the note arrives without being hit.
        if (notaSpawned != null)
            Destroy(notaSpawned);
    }

    public void Certo()
    {
        acertos++;
        UpdateAcertos();
        owner.GetOwner().DoVisualJump(0.15f);
        owner.GetOwner().NewAttack(skillZ);
    }
}
