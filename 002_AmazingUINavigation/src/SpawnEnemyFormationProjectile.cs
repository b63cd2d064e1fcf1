/*
 * On Initialize, unless spawnOnInitialize is off, calls InstantiateClone quantity times with an
 * entry from clones picked by GetRandomElement, this transform, the distance and the HP, boss and
 * effect options. There are timeBetweenSpawns seconds between calls; for example, 3 spawns at 1
 * second start the 0.5 second despawn at 3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnEnemyFormationProjectile : Projectile
{
	public bool spawnOnInitialize = true;

	public List<PokemonScriptable> clones = new List<PokemonScriptable>();

	[Header("Values")]
	public int quantity = 1;

	public float timeBetweenSpawns = 1f;

	public bool boss;

	public GameObject specialEffect;

	public bool forceMaxHP;

	public float maxHp = 100000f;

	public float distanceFromOrigin;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Initialize(SkillActivateInfo info)
	{
		base.Initialize(info);
		if (spawnOnInitialize)
		{
			StartCoroutine(SpawnRoutine());
		}
	}

	public IEnumerator SpawnRoutine()
	{
		GameManager inst = Singleton<GameManager>.Instance;
		// Without a GameManager instance the routine ends here, so it neither spawns nor despawns.
		if (!inst)
		{
			yield break;
		}
		for (int i = 0; i < quantity; i++)
		{
			inst.InstantiateClone(clones.GetRandomElement(), false, distanceFromOrigin, base.transform, specialEffect, true, maxHp, forceMaxHP, boss);
			yield return new WaitForSeconds(timeBetweenSpawns);
		}
		StartCoroutine(Despawn(0.5f));
	}
}
