using System;
using UnityEngine;
using UnityEngine.Events;

public class PathFollower : MonoBehaviour
{
    [SerializeField]
    private GameObject targetHighlight;
    [SerializeField] 
    private float speed = 1f;
    
    private bool moving;
    
    /// Path stuff!
    private float pathT;
    private int pathIndex;
    
    private NPCPath path;
    
    private Vector2 A;
    private Vector2 B;
    private Vector2 C;

    [HideInInspector]
    public UnityEvent OnPathCompleteEvent;

    private void OnEnable()
    {
        path = FindFirstObjectByType<NPCPath>();
        if (!path)
        {
            Debug.LogError("Unable to find path.");
            gameObject.SetActive(false);
            return;
        }

        if (targetHighlight)
        {
            targetHighlight.transform.SetParent(null);
            // Unparenting keeps the highlight fixed on the last waypoint while this object moves.
            targetHighlight.transform.position = path.pathways[path.pathways.Count - 1].position;
        }
        
        pathIndex = 0;
        // UpdatePoints reads pathways[pathIndex + 1], so the path needs at least two waypoints.
        UpdatePoints();
    }

    private void UpdatePoints()
    {
        // Each curve starts from the follower's actual position, with B as the Bezier control
        // point and C as the end.
        A = transform.position;
        B = path.pathways[pathIndex].position;
        C = path.pathways[pathIndex + 1].position;
        pathT = 0;
    }

    public void SetMoving(bool value)
    {
        moving = value;
    }

    private void FixedUpdate()
    {
        if (!moving)
            return;

        pathT += Time.fixedDeltaTime * speed;
        // Dividing by the length of A to B to C makes t roughly distance-based: with lengths 3 and
        // 5 at speed 1, t reaches 1 after 8 seconds.
        float t = pathT / (Vector2.Distance(A, B) + Vector2.Distance(B, C));
        Vector2 AB = Vector2.Lerp(A, B, t);
        Vector2 BC = Vector2.Lerp(B, C, t);
        Vector2 final = Vector2.Lerp(AB, BC, t);
        transform.position = final;

        // Halfway along a curve the follower starts the next curve from where it is, so it cuts
        // corners. Only the final curve runs to t = 1 and ends on the last waypoint.
        if (t > 0.5f && pathIndex + 2 < path.pathways.Count)
        {
            pathIndex++;
            UpdatePoints();
        }
        else if (t >= 1f)
        {
            enabled = false;
            OnPathCompleteEvent?.Invoke();
            DestroyHighlight();
        }
    }

    public void DestroyHighlight()
    {
        if (targetHighlight) 
            Destroy(targetHighlight);
    }
}
