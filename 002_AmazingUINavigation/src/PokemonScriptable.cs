/*
 * A Unity ScriptableObject asset that holds one creature's identity, sprites, animator
 * controllers, status and one parameter block per locomotion style. When AddMovimentScript is
 * called with an actor, it removes the actor's existing Moviment components and adds the one that
 * movimentType selects. It stores the new component in actor.myMoviment and copies that mode's
 * parameters onto it, so only the chosen mode's block is read. CopyDataToClipboard is a debug
 * helper that writes a tab-separated row of base stats to the system clipboard.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.VisualScripting;
using UnityEngine;

/// <summary>
/// Lets designers create this asset from the Assets create menu under
/// ScriptableObjects/PokemonScriptable; order 1 sets its place in that menu.
/// </summary>
[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/PokemonScriptable", order = 1)]
public class PokemonScriptable : ScriptableObject
{
    public string ID;
    public string Name;
    public string NameKey;
    /// <summary>
    /// Chooses the branch of AddMovimentScript that runs: NONE adds no component, and a value with
    /// no case only logs a warning.
    /// </summary>
    public LocomotionMode movimentType;

    /// <summary>
    /// Each params field below matters only when movimentType picks its mode; most modes copy
    /// single values, DIGGER and LINKER receive the whole object, and BOSS_AIM passes it to Setup.
    /// </summary>
    public MoveWithForceParams moveWithForceParams;
    public PredictParams predictParams;
    public SurroundParams surroundParams;
    public ZigZagParams zigZagParams;
    public TeleportParams teleportParams;
    public HealerParams healerParams;
    public CowardParams cowardParams;
    public OnTreeParams onTreeParams;
    public RunawayParams runawayParams;
    public DiggerParams diggerParams;
    public SenoidalParams senoidalParams;
    public LinkerParams linkerParams;
    public BossAimParams bossAimParams;
    public bool flipLock;
    public GameObject specialPrefab;
    public Sprite sprite;
    public Sprite portraitSprite;
    public ActorStatus status;
    public RuntimeAnimatorController controllerController;
    [SerializeField] public int currentSkin;
   
    public Material specialMaterial;
    //----------DEBUG

    public void CopyDataToClipboard()
    {
        // Builds one spreadsheet-ready row with no trailing tab or newline: the Unity object name
        // (the asset's name, not the Name field), element, base HP, speed, radius, then the four
        // dash values.
        GUIUtility.systemCopyBuffer = string.Empty +
            name + "\t" +
            $"{status.element}\t" +
            $"{status.status.HP.baseValue}\t" +
            $"{status.status.Speed.baseValue}\t" +
            $"{status.radius}\t" +
            $"{status.status.DashForce.baseValue}\t" +
            $"{status.status.DashTime.baseValue}\t" +
            $"{status.status.DashInvulTime.baseValue}\t" +
            $"{status.status.DashCooldown.baseValue}";
    }

    /// <summary>
    /// Expects a non-null actor; it may be called again on the same actor to swap its movement
    /// style, because old movement components are removed first.
    /// </summary>
    public void AddMovimentScript(Actor actor)
    {
        // Detaches the actor to the scene root before its movement behaviour is replaced.
        actor.transform.SetParent(null);
        // ToList copies the components into a list first, so the loop does not depend on the
        // actor's components while they are being destroyed. Unity's Destroy is deferred until
        // later in the frame, so old and new components briefly coexist on the actor.
        foreach (var item in actor.GetComponents<Moviment>().ToList())
        {
            Destroy(item);
        }

        // In the NONE and default branches no component is added and actor.myMoviment is left as
        // it was, even though the old components were just destroyed.
        switch (movimentType)
        {
            case LocomotionMode.BASIC:
                actor.myMoviment = actor.AddComponent<BasicMoviment>();
                break;
            case LocomotionMode.MOVE_WITH_FORCE:
                ForceMoviment forceMovement = actor.AddComponent<ForceMoviment>();
                actor.myMoviment = forceMovement;

                // Copies the speed multiplier, the acceleration range and the speed cap onto the
                // new force-based mover.
                forceMovement.speedMultiplier = moveWithForceParams.SpeedMultiplier;
                forceMovement.minAcceleration = moveWithForceParams.minAcceleration;
                forceMovement.maxAcceleration = moveWithForceParams.maxAcceleration;
                forceMovement.maxSpeed = moveWithForceParams.maxSpeed;
                break;
            case LocomotionMode.PREDICT:
                PredictMoviment predictMovement = actor.AddComponent<PredictMoviment>();
                actor.myMoviment = predictMovement;
                predictMovement.predictDistanceValue = predictParams.predictDistanceValue;
                break;
            case LocomotionMode.SURROUND:
                SurroundMoviment surroundMovement = actor.AddComponent<SurroundMoviment>();
                actor.myMoviment = surroundMovement;
                surroundMovement.surroundRadius = surroundParams.surroundRadius;
                surroundMovement.orbitSpeed = surroundParams.orbitSpeed;
                surroundMovement.spiralInward = surroundParams.spiral;
                // The asset's spiral flag maps onto the component's spiralInward field.
                surroundMovement.spiralMultiplier = surroundParams.spiralMultiplier;
                break;
            case LocomotionMode.ZIGZAG:
                ZigZagMoviment zigZagMovement = actor.AddComponent<ZigZagMoviment>();
                actor.myMoviment = zigZagMovement;
                zigZagMovement.zigzagAmplitude = zigZagParams.zigzagAmplitude;
                zigZagMovement.zigzagFrequency = zigZagParams.zigzagFrequency;

                zigZagMovement.distanceApproachRatio = zigZagParams.distanceApproachRatio;
                zigZagMovement.minDistance = zigZagParams.minDistance;
                zigZagMovement.reduceLateralBelowDistance = zigZagParams.reduceLateralBelowDistance;
                zigZagMovement.minLateralMultiplier = zigZagParams.minLateralMultiplier;
                break;

            case LocomotionMode.ON_TREE:
                OnTreeMoviment onTreeMoviment = actor.AddComponent<OnTreeMoviment>();
                actor.myMoviment = onTreeMoviment;
                onTreeMoviment.yOffset = onTreeParams.yOffset;
                break;

            case LocomotionMode.TELEPORT:
                TeleportMoviment teleportMovement = actor.AddComponent<TeleportMoviment>();
                actor.myMoviment = teleportMovement;

                teleportMovement.range = teleportParams.range;
                teleportMovement.time = teleportParams.time;
                break;

            case LocomotionMode.ON_SPECIAL_POINT:
                OnSpecialPointMoviment onSpecialPoint = actor.AddComponent<OnSpecialPointMoviment>();
                actor.myMoviment = onSpecialPoint;
                break;
            case LocomotionMode.HEALER:
                HealerMoviment healerMovement = actor.AddComponent<HealerMoviment>();
                actor.myMoviment = healerMovement;

                healerMovement.surroundRadius = healerParams.surroundRadius;
                break;
            case LocomotionMode.COWARD:

                CowardMoviment cowardMovement = actor.AddComponent<CowardMoviment>();
                actor.myMoviment = cowardMovement;

                cowardMovement.surroundRadius = cowardParams.surroundRadius;
                cowardMovement.orbitSpeed = cowardParams.orbitSpeed;
                cowardMovement.behindAngleThreshold = cowardParams.behindAngleThreshold;
                break;


            case LocomotionMode.RUNAWAY:
                RunawayMoviment runwayMovement = actor.AddComponent<RunawayMoviment>();
                actor.myMoviment = runwayMovement;
                break;

            case LocomotionMode.DIGGER:
                DiggerMoviment diggerMovement = actor.AddComponent<DiggerMoviment>();
                actor.myMoviment = diggerMovement;
                // Assigns the whole DiggerParams object rather than copying single fields.
                diggerMovement.DiggerParams = diggerParams;
                break;
            case LocomotionMode.SENOIDAL:
                SineWaveMoviment sineWaveMoviment = actor.AddComponent<SineWaveMoviment>();
                actor.myMoviment = sineWaveMoviment;

                sineWaveMoviment.sineFrequency = senoidalParams.sineFrequency;
                sineWaveMoviment.sineMagnitude = senoidalParams.sineMagnitude;
                sineWaveMoviment.directionUpdateInterval = senoidalParams.directionUpdateInterval;
                // Starts the timer at 90% of the interval instead of zero; for example, an
                // interval of 2 gives a starting value of 1.8.
                sineWaveMoviment.directionUpdateTimer = senoidalParams.directionUpdateInterval * .9f;
                break;
            case LocomotionMode.LINKER:
                LinkerMoviment linkerMoviment = actor.AddComponent<LinkerMoviment>();
                actor.myMoviment = linkerMoviment;
                linkerMoviment.LinkerParams = linkerParams;
                break;
            case LocomotionMode.BOSS_AIM:
                BossAimMoviment bossAimMoviment = actor.AddComponent<BossAimMoviment>();
                actor.myMoviment = bossAimMoviment;
                // BossAimMoviment gets its settings through Setup rather than through direct field
                // assignment.
                bossAimMoviment.Setup(bossAimParams);
                break;

            case LocomotionMode.NONE:
                // No movement assigned
                break;
            // Reached for any LocomotionMode value without a case here; by then the actor's
            // previous movement components have already been destroyed.
            default:
                Debug.LogWarning("Locomotion mode not implemented!");
                break;
        }
    }

    /// <summary>
    /// Animator controllers available as skins, initialised to an empty list.
    /// </summary>
    public List<RuntimeAnimatorController> skins = new();
}
