/*
 * The live instance of an effect on one target, holding its marker clone, owner, timer and visual.
 * Subclasses start Trigger as a coroutine on the target and finish by calling RemoveMarker, which
 * takes them out of target.markers and destroys the visual.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class MarkerBehaviour
{
    [SerializeReference]
    public Marker marker;
    public Actor target;
    public Actor owner;
    public PokemonScriptable ownerInfo;
    public DamageInfo damageInfo;
    public Character character;
    public GameObject visual;
    public float elapsedTime = 0f;

    /// <summary>
    /// Reads owner.actorInfo and owner.GetCharacter(), so owner must not be null. Call it only once
    /// per clone, because each call adds the level bonus to markerTime again.
    /// </summary>
    public virtual void ApplyMarker(Actor _owner, Actor _target, Marker _marker, DamageInfo damageInfo = null)
    {
        target = _target;
        marker = _marker;
        // The level's extra time goes on this behaviour's own clone, never on the shared marker;
        // with 3 s and 0.5 s per level, level 2 gives 4 s.
        marker.markerTime = marker.GetMarkerTime(marker.level);
        owner = _owner;
        this.damageInfo = damageInfo;
        this.ownerInfo = owner.actorInfo;
        character = owner.GetCharacter();
    }

    public virtual IEnumerator Trigger(Actor target)
    {
        yield return null;
    }

    public virtual void RemoveMarker(Actor target)
    {
        // List removal is skipped when the behaviour is already gone, so RemoveMarker may run more
        // than once.
        if (target.markers.Contains(this))
        {
            target.markers.Remove(this);
        }
        RemoveVisual();
    }

    public virtual void AddVisual(Actor _target)
    {
        // With no prefab, visual stays null, so RemoveVisual and the poison stack display do
        // nothing.
        if (marker.markerVisual == null)
            return;

        visual = GameObject.Instantiate(marker.markerVisual, _target.transform);

        // The visual is a child of the target, placed at its center, so it follows the target.
        visual.transform.localPosition = _target.center.localPosition;

        _target.visuals.Add(visual);
    }

    public virtual void RemoveVisual()
    {
        if (visual != null)
            GameObject.Destroy(visual);
    }
}
