/*
 * Base asset for relics. It holds localization keys for name, description and unlock text, plus
 * the sprite, apply-time actions, an optional stack counter with its UI, and an optional effect
 * prefab. Subclasses override ApplyRelic to hook game events and call SpawnVisual to show the
 * effect on an actor. GetText returns the unlock instructions while the relic is locked and the
 * description otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/BaseRelic", order = 1)]
public class Relic : ScriptableObject
{
    public string id;
    [Space]
    public string relicName = "Relics/relic_name_000";
    [TextArea(3, 5)]
    public string description = "Relics/relic_desc_000";
   
    public string unlockInstructions = "Relics/relic_unlock_000";

    public Sprite relicSprite;

    [Header("OnApplyActions")]
    [SerializeReference] public List<BaseAction> OnApplyActions = new List<BaseAction>();

    public bool hasStacks;
    public int stacks;
    public RelicGameUI gameUI;

    [Header("Visual")]
    public GameObject specialEffectVisual;
    public bool specialEffectVisualOnOwner;

     public virtual void ApplyRelic(Actor actor)
    {
        if (hasStacks)
        {
            // Only relics flagged hasStacks clear the count; overrides that don't call this leave
            // stacks untouched.
            stacks = 0;
        }
    }

    public string GetText(UnlockState unlockState)
    {
        if (unlockState == UnlockState.LOCKED)
        {
            return GetUnlockText();
        }
        else
        {
            return GetDescription();
        }
    }

    public string  GetUnlockText()
    {
        return I2.Loc.LocalizationManager.GetTranslation(unlockInstructions);
    }
    public virtual string GetDescription()
    {
        return I2.Loc.LocalizationManager.GetTranslation(description);
    }

    public void SpawnVisual(Actor actor)
    {
        if(specialEffectVisual == null) { return; }


        GameObject obj = SimplePool.Spawn(specialEffectVisual, actor.center.position, Quaternion.identity);

        if (specialEffectVisualOnOwner)
        {
            obj.transform.SetParent(actor.center);

            // SetParent keeps world scale by changing local scale, so the prefab's local scale is
            // restored so the effect scales with the actor.
            obj.transform.localScale = specialEffectVisual.transform.localScale;
            actor.visuals.Add(obj);
        }
    }
}
