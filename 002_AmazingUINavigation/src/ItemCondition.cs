/*
 * Serializable conditions that EffectItem checks before allowing pickup. The base condition always
 * passes. The health condition passes when at least one alive player is below full HP alpha, and
 * it fails if no player is alive.
 */
using System;
using UnityEngine;
using ZLinq;

[Serializable]
public abstract class ItemCondition
{
    public virtual bool ConditionCheck()
    {
        return true;
    }
}
    
[Serializable]
public class HealthPlayerItemCondition : ItemCondition
{
    public override bool ConditionCheck()
    {
        return Singleton<PlayersManager>.Instance.ListAlivePlayers().AsValueEnumerable().Any(x => x.status.GetHPAlphaValue() < 1);
    }
}
