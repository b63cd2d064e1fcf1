/*
 * Defines one step of an actor's scripted sequence. Each step is a coroutine, Apply(actor), that
 * does its effect and then usually waits waitTime, so whoever runs the steps one after another
 * gets their pacing from those waits. Some steps return at once when they lack needed data and
 * skip the wait. Steps that start longer work (attacks, the aim-line turn) run that work on the
 * actor's own coroutine so it can outlast the wait. The wish display instead blocks for the
 * canvas's whole life before its wait.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public abstract class BaseAction
{
    public int step;
    public float waitTime; // tempo para esperar dps da execução
    
    /// <summary>
    /// By default a step does nothing for a single frame.
    /// </summary>
    public virtual IEnumerator Apply(Actor actor)
    {
        yield return null;
    }
}

/// <summary>
/// Rastro viril
/// </summary>
[System.Serializable]
public class TrailAction : BaseAction
{
    public Color color;
    public float duration;
    public float spawnFrequency = 0.1f;
    public float fadeTime = 0.5f;
    public bool ownerParent = false;
    public float punchScale;
    public float punchScaleTime;

    public override IEnumerator Apply(Actor actor)
    {
        // Without a trail generator the step ends at once and does not wait waitTime.
        if (actor.spriteTrailGenerator == null) yield break;
        actor.spriteTrailGenerator.SetupAndStart(color, duration, spawnFrequency, fadeTime, actor.rend, ownerParent, punchScale, punchScaleTime);
        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class LockAction : BaseAction
{
    public bool lockMove;
    public bool lockAim;
    public float lockTime;

    public override IEnumerator Apply(Actor actor)
    {
        // Aim lock and move lock are separate flags, and both use the same lockTime when both are
        // set.
        if (lockAim) actor.LockAim(lockTime);
        if (lockMove) actor.LockMove(lockTime);
        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class SpawnVisualAction : BaseAction
{
    public GameObject specialEffectVisual;
    public bool specialEffectVisualOnOwner = false;

    public override IEnumerator Apply(Actor actor)
    {
        if (specialEffectVisual == null) yield break;
        // The visual spawns at the actor's center. When it belongs to the owner, it is parented to
        // that center and its local scale is reset to the prefab's, because reparenting keeps the
        // world scale. It is then listed in the actor's visuals.
        var visual = SimplePool.Spawn(specialEffectVisual, actor.center.position, Quaternion.identity);
        if (specialEffectVisualOnOwner)
        {
            visual.transform.SetParent(actor.center);
            visual.transform.localScale = specialEffectVisual.transform.localScale;
            actor.visuals.Add(visual);
        }
        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class VisualJumpAction : BaseAction
{
    public float jumpForce;
    public float jumpTime;

    public override IEnumerator Apply(Actor actor)
    {
        actor.DoVisualJump(jumpForce, jumpTime);
        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class EffectsAction : BaseAction
{
    [SerializeReference] public List<BaseEffect> effects = new();

    public override IEnumerator Apply(Actor actor)
    {
        // All effects are applied in the same frame. The step then waits one frame and ignores
        // waitTime.
        foreach (var effect in effects)
        {
            effect.Apply(actor);
        }
        yield return null;
    }
}

[System.Serializable]
public class SkillAction : BaseAction
{
    public SkillStruct skillStruct;
    
    public override IEnumerator Apply(Actor actor)
    {
        // The attack runs on the actor's coroutine, so the sequence waits only waitTime and not
        // the whole attack.
        actor.StartCoroutine(actor.NewAttackCoroutine(skillStruct));
        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class PlayersMarkersAction : BaseAction
{
    [SerializeReference] public List<Marker> markers = new();

    public override IEnumerator Apply(Actor actor)
    {
        // Each marker is applied once to each player in the player list, always with 0 as the last
        // argument.
        foreach (var pl in Singleton<PlayersManager>.Instance.playerList)
        {
            foreach (var mar in markers)
            {
                mar.ApplyBehaviour(actor, pl, 0);
            }
        }
        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class WaitAction : BaseAction
{
    public Vector2 randomDurationRange = Vector2.zero;
    public override IEnumerator Apply(Actor actor)
    {
        var richieWaitTime = 0f;
        // The random extra applies only when the range is not (0,0). For example, waitTime 1 with
        // range (0.5, 1.5) waits between 1.5 and 2.5 seconds.
        if (randomDurationRange != Vector2.zero) richieWaitTime = Random.Range(randomDurationRange.x, randomDurationRange.y);
        yield return new WaitForSeconds(waitTime + richieWaitTime);
    }
}

public class TurnAimAction : BaseAction
{
    public float time;
    public float size = 5f;

    public override IEnumerator Apply(Actor actor)
    {
        // Only enemies have the aim line, so other actors end the step without waiting.
        if (actor is not Enemy enemy) yield break;
        
        // The turn runs on the enemy, so it can last longer than this step's waitTime.
        enemy.StartCoroutine(Turn(enemy));
        yield return new WaitForSeconds(waitTime);
    }

    public IEnumerator Turn(Enemy enemy)
    {
        enemy.aimLineSprite.gameObject.SetActive(true);
        
        // Only the height of the aim line changes to the given size, and its width stays as it
        // was.
        var newSize = enemy.aimLineSprite.size;
        newSize.y = size;
        enemy.aimLineSprite.size = newSize;
        
        // Finishing earlier tweens first stops an old fade from overriding the new reset to
        // transparent.
        enemy.aimLineSprite.DOKill(true);
        enemy.aimLineSprite.color = new Color(1, 1, 1, 0f);
        enemy.aimLineSprite.DOFade(enemy.aimLineAlpha, 0.2f);
        
        // The line stays at its alpha for time seconds, then takes 0.2 seconds to fade out before
        // it is hidden.
        yield return new WaitForSeconds(time);
        yield return enemy.aimLineSprite.DOFade(0, 0.2f).WaitForCompletion(); // turn off the quick range hint
        enemy.aimLineSprite.gameObject.SetActive(false);
    }
}

public class AimConeAction : BaseAction
{
    public AimCone aimConePrefab;
    public float time;
    public float length = -1f;

    public override IEnumerator Apply(Actor actor)
    {
        if (aimConePrefab == null) yield break;
        if (actor is not Enemy enemy) yield break;
        
        // The cone is spawned at the enemy's center and handed the actor, the lifetime and the
        // length. The default length of -1 keeps the sprite's own height.
        SimplePool.Spawn(aimConePrefab.gameObject, enemy.center.position, Quaternion.identity).GetComponent<AimCone>().Setup(actor, time, length);
        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class WishDisplayAction : BaseAction
{
    public WishesCanvas.State state;
    public float duration = 0f;

    public WishesCanvas canvasPrefab;
    
    public override IEnumerator Apply(Actor actor)
    {
        // With no canvas prefab, or a duration of zero or less, the step ends at once.
        if (canvasPrefab == null || duration <= 0) yield break;
        var canvas = SimplePool.Spawn(canvasPrefab.gameObject, Vector2.zero, Quaternion.identity)
            .GetComponent<WishesCanvas>();
        
        // Stopping the routines of the pooled canvas clears any life routine left from its last
        // use. The new routine then runs inside this coroutine, so the step waits the full
        // duration and then waitTime.
        canvas.StopAllCoroutines();
        yield return canvas.LifeRoutine(state, duration);

        yield return new WaitForSeconds(waitTime);
    }
}

[System.Serializable]
public class PlaySFXAction : BaseAction
{
    public FMODUnity.EventReference eventReference;
    public override IEnumerator Apply(Actor actor)
    {
        // Checa se o evento eh valido
        var eventDescription = default(FMOD.Studio.EventDescription);
        // The event is played only if the Studio system can find it by its GUID. Either way the
        // step still waits waitTime.
        if (FMODUnity.RuntimeManager.StudioSystem.getEventByID(eventReference.Guid, out eventDescription) == FMOD.RESULT.OK)
        {
            FMODUnity.RuntimeManager.PlayOneShotAttached(eventReference, actor.center.gameObject);
        }
        yield return new WaitForSeconds(waitTime);
    }
}
