/*
 * Forwards Unity's OnDisable and OnDestroy callbacks to UnityEvents assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class DestroyDisableEvents : MonoBehaviour
{
    public UnityEvent onDisable;
    public UnityEvent onDestroy;

    void OnDestroy()
    {
        onDestroy?.Invoke();
    }
    
    void OnDisable()
    {
        onDisable?.Invoke();
    }
}
