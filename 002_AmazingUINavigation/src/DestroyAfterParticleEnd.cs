/*
 * Returns this object to SimplePool once Unity reports its particle system stopped.
 */
using UnityEngine;

public class DestroyAfterParticleEnd : MonoBehaviour
{
    public void OnParticleSystemStopped()
    {
        SimplePool.Despawn(gameObject);
    }
}
