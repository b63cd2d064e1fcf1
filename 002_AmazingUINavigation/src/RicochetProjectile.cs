/*
 * A bouncing projectile. Initialize picks the first target from the enemies near the owner, and
 * Update flies toward the current target. On each arrival GetNextTarget plays hit effects, may
 * fire a follow-up skillstruct projectile, and then either ends the chain or picks the next
 * target. Throughout, quantidade counts the bounces left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RicochetProjectile : Projectile
{
	public float range1 = 4.5f;

	public float range2 = 3f;

	public Actor target;

	public float velocidade;

	public int quantidade;

	public float porcentagemInteligencia = 30f;

	public ParticleSystem hit;

	private Coroutine nextTarg;

	public Actor lastTarget;

	public SkillStruct skillstruct;

	public FMODUnity.StudioEventEmitter emitter;

	public override void Awake()
	{
		base.Awake();
	}

	public void Update()
	{
		if (target != null)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, target.center.position, velocidade * Time.deltaTime);
			// Arrival means within 0.05 units, since 0.0025 is 0.05 squared.
			if ((base.transform.position - target.center.position).sqrMagnitude <= 0.0025f)
			{
				target = null;
				// Any earlier GetNextTarget still running is stopped, so only one retarget runs at
				// a time.
				if (nextTarg != null)
				{
					StopCoroutine(nextTarg);
					nextTarg = null;
				}
				nextTarg = StartCoroutine(GetNextTarget());
			}
		}
	}

	public override void Initialize(SkillActivateInfo info)
	{
		owner = info.own;
		ownerInfo = owner.actorInfo;
		base.Initialize(info);
		List<Enemy> nearestEnemies = Singleton<GameManager>.Instance.GetNearestEnemies(range1, info.own.center.position);
		// The bounce count is the skill time truncated, so 5.8 gives 5. It is decremented once
		// below for the first target.
		quantidade = (int)skill.GetTime(skillLevel);
		if (nearestEnemies.Count <= 0)
		{
			StartCoroutine(Despawn(0.4f));
			return;
		}
		col.enabled = true;
		float nearestDistance = float.PositiveInfinity;
		// The chosen enemy is the one closest to a point half of range1 ahead along the cast
		// direction; with range1 4.5 that point is 2.25 units out.
		Vector2 aimPoint = (Vector2)info.own.center.position + range1 / 2f * info.dir;
		foreach (Enemy item in nearestEnemies)
		{
			float distance = Vector2.Distance(item.transform.position, aimPoint);
			if (distance < nearestDistance)
			{
				target = item;
				lastTarget = target;
				nearestDistance = distance;
			}
		}
		targets.Add(target);
		rend.color = Color.white;
		quantidade--;
	}

	public IEnumerator GetNextTarget()
	{
		hit.Play();
		emitter?.Play();
		// The follow-up fires only on odd counts. With 5 bounces, the count is 4 at the first
		// arrival (no follow-up) and 3 at the second (follow-up).
		if (quantidade % 2 != 0)
		{
			// It runs on the owner, so the delayed spawn still happens if this object is
			// despawned, since a disabled object's coroutines stop.
			activateInfo.own.StartCoroutine(SkillThunder(activateInfo, lastTarget.center.position));
		}
		base.transform.DOPunchScale(new Vector2(-0.1f, -0.1f), 0.1f);
		if (quantidade <= 0)
		{
			rend.DOColor(Color.clear, 0.1f);
			yield return new WaitForSeconds(0.3f);
			SimplePool.Despawn(base.gameObject);
			yield return null;
		}
		List<Actor> nearest = new List<Actor>(Singleton<GameManager>.Instance.GetNearestEnemies(range2, base.transform.position));
		if (nearest.Count <= 0)
		{
			yield return new WaitForSeconds(0.15f);
			SimplePool.Despawn(base.gameObject);
			yield return null;
		}
		Actor actor = nearest[0];
		float nearestDistance = float.PositiveInfinity;
		// Later bounces aim from the owner's current aimDir, not the original cast direction.
		Vector2 aimPoint = (Vector2)owner.center.position + range1 / 2f * owner.aimDir;
		foreach (Enemy item in nearest)
		{
			float distance = Vector2.Distance(item.transform.position, aimPoint);
			if (distance < nearestDistance)
			{
				actor = item;
				nearestDistance = distance;
			}
		}
		// If the last target was not the player, the next target is the player; otherwise it is
		// the enemy chosen above.
		target = ((Singleton<GameManager>.Instance.player != lastTarget) ? Singleton<GameManager>.Instance.player : actor);
		lastTarget = target;
		quantidade--;
	}

	public IEnumerator SkillThunder(SkillActivateInfo info, Vector3 targetz)
	{
		yield return new WaitForSeconds(0.06f);
		SpawnProjectile(skillstruct, targetz);
	}
}
