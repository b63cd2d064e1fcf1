/*
 * Shield tied to an actor. InitializeProtect subscribes to the owner's onProtect event and starts
 * a timer that dims the sprite and then removes the shield. If the owner raises onProtect first,
 * OnProtected casts skillSplash at the caller's skill level and gives a short invulnerability and
 * speed buff. It also clears the protect flag and removes the shield.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ProtectEffect : MonoBehaviour
{
    Actor owner;
    SpriteRenderer spriteRenderer;
    SkillActivateInfo skillInfo;
    public SkillStruct skillSplash;
    public float cd = 0.5f;
    bool onCD;

    public void InitializeProtect(Actor owner, float time, SkillActivateInfo skillActivateInfo)
    {
        this.owner = owner;
        spriteRenderer = GetComponent<SpriteRenderer>();
        skillInfo = skillActivateInfo;
        owner.onProtect += OnProtected;
        onCD = false;
        StartCoroutine(VisualCoroutine(time));
    }

    public IEnumerator VisualCoroutine(float protectTime)
    {
        yield return new WaitForSeconds(protectTime - 1);
        spriteRenderer.DOColor(new Color(1, 1, 1, 0.5f), 0.5f);

        yield return new WaitForSeconds(1);

        Remove();
    }

    public IEnumerator Cooldown(float cd)
    {
        onCD = true;
        yield return new WaitForSeconds(cd);
        onCD = false;
    }

    public void Remove()
    {
        // Unsubscribing before Destroy stops the owner's event from calling into a destroyed
        // component.
        owner.onProtect -= OnProtected;
        Destroy(gameObject);
    }

    public void OnProtected(Actor actor)
    {
        // With no splash skill set, the hit is ignored and the shield stays until its timer ends.
        if(skillSplash.skill == null)
        {
            return;
        }
        skillSplash.skillLevel = skillInfo.skillLevel;
        owner.ResetCollider();
        owner.NewAttack(skillSplash);
        owner.protect = false;
        owner.Ivulnerability(2f);
        owner.SpeedBuff(1f, 0.4f);
        Remove();
    }

}
