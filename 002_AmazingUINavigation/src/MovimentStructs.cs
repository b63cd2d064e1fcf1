/*
 * Serializable parameter classes that hold inspector-tuned numbers for different movement styles,
 * plus a BaseMovimentParams hierarchy that swaps an Actor's movement component. The base
 * ApplyMoviment destroys every Moviment component on the actor. A subclass calls it first and then
 * attaches its own component, as BasicMovimentParam does with BasicMoviment.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using ZLinq;
using Unity.VisualScripting;
[System.Serializable]
public class MoveWithForceParams
{
    public float SpeedMultiplier = 30f;
    public float minAcceleration = 1f;
    public float maxAcceleration = 5f;
    public float maxSpeed = 5;
}
[System.Serializable]
public class PredictParams
{
    public float predictDistanceValue = 1;
}
[System.Serializable]
public class SurroundParams
{
    public bool spiral = false;
    public float surroundRadius = 5f;
    public float orbitSpeed = 300;
    public float spiralMultiplier = 1;
}
[System.Serializable]
public class ZigZagParams
{
    public float distanceApproachRatio;
    public float minDistance = 0f;
    public float zigzagFrequency = 2f;
    public float zigzagAmplitude = 6f;
    public float reduceLateralBelowDistance = 2f;
    public float minLateralMultiplier = 0.3f;
}
[System.Serializable]
public class TeleportParams
{
    public float range = 5;
    public float time = 6;
}

[System.Serializable]
public class HealerParams
{
    public float surroundRadius = 5f;
}

[System.Serializable]
public class CowardParams
{
    public float surroundRadius = 3;
    public float orbitSpeed = 200f;
    public float behindAngleThreshold = 90;
}
[System.Serializable]
public class OnTreeParams
{
    public float yOffset = 1.3f;
}
//Medroso. Vai embora se player chegar perto
[System.Serializable]
public class RunawayParams
{
    public float predictDistanceValue = 1;
}


//Enterrando
[System.Serializable]
public class DiggerParams
{
    public Vector2 waitTime;
    public GameObject visual;
    public float DigDistanceToPlayer = 1;
    /// <summary>
    /// SerializeReference makes Unity keep each entry's concrete BaseAction subclass when it
    /// serializes the list.
    /// </summary>
    [SerializeReference]
    public List<BaseAction> OnEndDigActions = new();
}

//Se move no formato de oscilação horizontal+vertial
[System.Serializable]
public class SenoidalParams
{
    public float sineFrequency = 2f;
    public float sineMagnitude = 1f;
    public float directionUpdateInterval = 0.5f;
}
[System.Serializable]
public class LinkerParams
{
    /// <summary>
    /// Kept by reference so the concrete Marker type survives serialization.
    /// </summary>
    [SerializeReference]
    public Marker linkMarker;
    public float LinkDistance = 0.5f;
    public float timerForNextTarget = 20;
}
[System.Serializable]
public class BossAimParams
{
    public float speed;
    public float steerRatio;
    public float maxLifeTime = 30;
}

[System.Serializable]
public abstract class BaseMovimentParams
{
    public virtual void ApplyMoviment(Actor actor)
    {
        // ToList copies the components before the loop, so destroying them does not disturb the
        // iteration. Unity's Destroy only takes effect after the current update, so the old
        // components still exist for the rest of this frame.
        foreach (var item in actor.GetComponents<Moviment>().AsValueEnumerable().ToList())
        {
            UnityEngine.Object.Destroy(item);
        }
    }
}

[System.Serializable]
public class BasicMovimentParam : BaseMovimentParams
{

    public override void ApplyMoviment(Actor actor)
    {
        // The base call runs before the add, so the new BasicMoviment is not in the snapshot of
        // Moviment components the base destroys.
        base.ApplyMoviment(actor);
        ComponentHolderProtocol.AddComponent<BasicMoviment>(actor);
    }
}
