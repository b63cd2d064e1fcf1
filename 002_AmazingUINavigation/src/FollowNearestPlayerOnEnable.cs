/*
 * Keeps its object pinned to a player's position every frame for followDuration seconds after it
 * is enabled. It targets the nearest player unless ForceTarget has set one.
 */
using UnityEngine;

public class FollowNearestPlayerOnEnable : MonoBehaviour
{
    
    [SerializeField] private float followDuration = 1f;

    private bool forcedTarget;
    private float t;
    private Transform target;

    // Auto-follow nearest player on pool wake
    private void OnEnable()
    {
        if (forcedTarget) { t = 0; return; }
        if (!Singleton<PlayersManager>.Instance) return; // safety

        Player playerInfo = Singleton<PlayersManager>.Instance.GetNearestPlayer(transform.position);
        if (!playerInfo) return;
        target = playerInfo.transform;
        t = 0;
    }

    public void ForceTarget(Transform target)
    {
        this.target = target;
        forcedTarget = true;
    }

    private void Update()
    {
        // A followDuration of -1 or less means following never stops. Otherwise following ends
        // once t passes followDuration, and it also stops if the target is missing.
        if ((t > followDuration && followDuration > -1) || !target) return;
        t += Time.deltaTime;
        transform.position = target.position;
    }
}
