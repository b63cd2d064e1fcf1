/*
 * Replays each DOTweenAnimation on this GameObject every time the object is enabled, and rewinds
 * and pauses them on disable, so a reused object animates from the start each time it appears.
 * Auto-kill is turned off on enable so the tweens survive completion and can still be rewound
 * later.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(DOTweenAnimation))]
public class DOTweenController : MonoBehaviour
{
    private DOTweenAnimation[] dotweenAnimations;

    void Awake()
    {
        // Pega todos os componentes DOTweenAnimation presentes no mesmo GameObject
        dotweenAnimations = GetComponents<DOTweenAnimation>();
    }

    void OnEnable()
    {
        if (dotweenAnimations == null || dotweenAnimations.Length == 0)
            return;

        foreach (var dota in dotweenAnimations)
        {
            if (dota != null)
            {
                dota.tween.SetAutoKill(false);
                dota.DORewind();
                dota.DOPlay();
            }
        }
    }

    void OnDisable()
    {
        if (dotweenAnimations == null || dotweenAnimations.Length == 0)
            return;

        foreach (var dota in dotweenAnimations)
        {
            if (dota != null)
            {
                dota.DORewind();
                dota.DOPause();
            }
        }
    }
}
