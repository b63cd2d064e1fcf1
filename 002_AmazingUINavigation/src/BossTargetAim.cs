using UnityEngine;

/// <summary>
/// Point that boss-aimed projectiles chase instead of a player while it is active.
/// </summary>
public class BossTargetAim : MonoBehaviour
{
    public static BossTargetAim ActiveAim;

    void OnEnable()
    {
        ActiveAim = this;
    }

    void OnDisable()
    {
        if (ActiveAim == this) ActiveAim = null;
    }
}
