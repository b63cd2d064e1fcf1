/*
 * Sits beside a Projectile and fires skillToSpawn quantity times, rate seconds apart, through that
 * projectile's SpawnProjectile, so the spawned shots share its owner and level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileSpawner : MonoBehaviour
{
    public int quantity = 1;
    public float rate = 0.5f;
    public Vector3 offset;
    public SkillStruct skillToSpawn;
    Projectile Projectile;

    private void Start()
    {
        Projectile = GetComponent<Projectile>();
    }

    private void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(SpawnCorou());
    }

    public IEnumerator SpawnCorou()
    {
        // OnEnable runs before Start, and this wait lets Start assign Projectile before its first
        // use.
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < quantity; i++)
        {
            Projectile.SpawnProjectile(skillToSpawn, transform.position + offset);
            yield return new WaitForSeconds(rate);
        }
    }
}
