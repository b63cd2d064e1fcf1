/*
 * On Initialize, unless spawnOnInitialize is off, calls InstantiateClone once with an entry from
 * clones picked by GetRandomElement, distancia, this transform and the HP, boss and effect
 * options. It then despawns itself over 0.5 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnEnemyProjectile : Projectile
{
	public bool forceMaxHP;

	public float maxHp = 100000f;

	public List<PokemonScriptable> clones = new List<PokemonScriptable>();

	public bool spawnOnInitialize = true;

	public float distancia;

	public GameObject specialEffect;

	public bool boss;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Initialize(SkillActivateInfo info)
	{
		base.Initialize(info);
		if (spawnOnInitialize)
		{
			Spawn();
		}
	}

	public void Spawn()
	{
		Singleton<GameManager>.Instance.InstantiateClone(clones.GetRandomElement(), false, distancia, base.transform, specialEffect, true, maxHp, forceMaxHP, boss);
		StartCoroutine(Despawn(0.5f));
	}
}
