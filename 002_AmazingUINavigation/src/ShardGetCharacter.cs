/*
 * Animates a shard that attaches to target, rises and shakes, then grants a specific character.
 * target must be set before the Start coroutine runs. At the end, ApplyItem applies the effects,
 * calls the UI capture for Type and Character, clears target and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShardGetCharacter : Item
{
    public PokeballType Type;
    public CharacterEnum Character;
    public SpriteRenderer Renderer;
    public bool onAir;

    public override void Awake()
    {
        Renderer = GetComponent<SpriteRenderer>();
    }

    private IEnumerator Start()
    {
        transform.SetParent(target.transform);
        // 1080 degrees is three full turns over 2 seconds. Only the 1 second move is awaited, so
        // the spin continues into the shake.
        transform.DORotate(new Vector3(0, 0, 1080), 2, RotateMode.FastBeyond360);
        yield return transform.DOLocalMove(new Vector3(0, 2, 0), 1).WaitForCompletion();
        yield return transform.DOShakeScale(2, 0.5f).WaitForCompletion();
        yield return transform.DOPunchScale(Vector3.one * 1f, 0.25f, 10, 1f);
        Singleton<AudioManager>.Instance.PlaySfx(Sfx.PokeballHit, gameObject);
        Renderer = this.GetComponent<SpriteRenderer>();
        Renderer.DOFade(0f, 0.2f);
        // The 0.35 second wait lets the 0.2 second fade finish before the object is destroyed.
        yield return new WaitForSeconds(0.35f);
        ApplyItem();
    }

    /// <summary>
    /// Left empty so the inherited homing does not move the shard during its animation.
    /// </summary>
    public override void Update()
    {
    }

    public override void ApplyItem()
    {
        base.ApplyItem();
        Singleton<UIManager>.Instance.CaptureSpecificCharacter(Type, Character);
        target = null;
        Destroy(gameObject);
    }

    public override bool CanGet()
    {
        return !onAir;
    }
}
