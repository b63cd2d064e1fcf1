/*
 * Ends an overcharge effect on a timer. The attached AudioSource starts a half-second fade one
 * second before time runs out, and the object destroys itself when time is up. A time of 5 fades
 * at 4 and is gone at 5.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class OverchargeEffect : MonoBehaviour
{
    Actor owner;
    AudioSource source;
    SkillActivateInfo skillInfo;

    public void InitializeOvercharge(Actor owner, float time, SkillActivateInfo skillActivateInfo)
    {
        this.owner = owner;
        source = GetComponent<AudioSource>();
        skillInfo = skillActivateInfo;
        StartCoroutine(VisualCoroutine(time));
    }

    public IEnumerator VisualCoroutine(float protectTime)
    {
        yield return new WaitForSeconds(protectTime - 1);
        source.DOFade(0, 0.5f);

        yield return new WaitForSeconds(1);

        Destroy(gameObject);
    }
}
