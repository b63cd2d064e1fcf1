/*
 * Clears the TrailRenderer whenever the object is enabled or disabled, so a reused object starts
 * without an old trail.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailResetter : MonoBehaviour {
    public TrailRenderer trail;

    private void Awake() {
        trail = GetComponent<TrailRenderer>();
    }

    private void OnDisable() {
        trail.Clear();
    }

    private void OnEnable() {
        trail.Clear();
    }
}
