/*
 * Each time this object is enabled, schedules its SimplePool despawn after time seconds.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float time = 2;

    private void OnEnable()
    {
        Invoke("Destroy", time);
    }

    public void Destroy()
    {
        SimplePool.Despawn(gameObject);
    }
}
