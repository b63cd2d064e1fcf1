/*
 * Two timed actor steps: one fires a named animator trigger, and one passes charge and roar
 * durations to a Melkar. Each then waits its waitTime. For any other actor the Melkar step only
 * waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimationAction : BaseAction
{
    public string triggerName = "Skill";
    public override IEnumerator Apply(Actor actor)
    {
        actor.anim.SetTrigger(triggerName);
        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class MelkarAnimationAction : BaseAction
{
    public float chargeDuration;
    public float roarDuration;
    public override IEnumerator Apply(Actor actor)
    {
        if (actor is Melkar melkar) melkar.SetAnimationState(chargeDuration, roarDuration);
        yield return new WaitForSeconds(waitTime);
    }
}
