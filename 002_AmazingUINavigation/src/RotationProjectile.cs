/*
 * Builds a ring of SkillZ projectiles that orbits the owner. Initialize chooses a spin direction,
 * spawns the children evenly around this object and starts the despawn timer. Update spins the
 * parent, so the parented children orbit with it, and pulls the ring onto the owner's center.
 * LateUpdate can undo the spin on the children's own rotation. OnDisable destroys the children so
 * a pooled ring starts empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RotationProjectile : Projectile
{
	[Header("Projectiles Info")]
	public GameObject projectilePrefab;

	public float radius = 2f;

	public float rotationSpeed = 60f;

	public bool lockProjectilesRotation = true;

	public float projectileLocalRotation = 90f;

	public bool randomInitialRotation;

	public bool allignWithAim;

	public bool randomRotationDirection;

	public bool invertRotationOnOddAttackIndexes;

	public SkillStruct SkillZ;

	private List<Projectile> projectiles = new List<Projectile>();

	private Actor ownerRot;

	private float rotationDirection;

	public override void Initialize(SkillActivateInfo info)
	{
		base.Initialize(info);
		ownerRot = owner.GetOwner();
		rotationDirection = 1f;
		// When the random roll gives 1, the else branch still runs, so the odd-index rule can set
		// the direction.
		if (randomRotationDirection && UnityEngine.Random.Range(0, 2) == 0)
		{
			rotationDirection = -1f;
		}
		else if (invertRotationOnOddAttackIndexes)
		{
			// Odd attack indexes spin at -1 (index 3 gives -1, index 2 gives 1).
			rotationDirection = ((info.attackIndex % 2 != 1) ? 1 : (-1));
		}
		// The child count comes from the skill's hits-to-destroy at level 0.
		SpawnProjectiles(skill.GetHitsToDestroy(0));
		// Clears any despawn timer left from an earlier use of this pooled object before starting
		// a new one.
		StopAllCoroutines();
		StartCoroutine(DestroyCorouX());
	}

	private void SpawnProjectiles(int numberOfProjectiles)
	{
		float startAngle;
		foreach (Projectile projectile in projectiles)
		{
			UnityEngine.Object.Destroy(projectile.gameObject);
		}
		projectiles = new List<Projectile>();
		startAngle = ((!randomInitialRotation) ? 0f : UnityEngine.Random.Range(0f, 360f));
		if (allignWithAim)
		{
			Debug.DrawLine(base.transform.position, (Vector2)base.transform.position + activateInfo.own.aimDir, Color.yellow, 0.3f);
			// SignedAngle returns degrees, so it is converted to radians measured from the x axis.
			startAngle = Vector2.SignedAngle(Vector2.right, activateInfo.own.aimDir) * Mathf.Deg2Rad;
		}
		for (int i = 0; i < numberOfProjectiles; i++)
		{
			// Children are spread evenly: 4 children get 0, π/2, π and 3π/2 radians plus
			// startAngle, each radius units from the center.
			float angle = (float)i * (float)Math.PI * 2f / (float)numberOfProjectiles;
			angle += startAngle;
			Vector3 position = base.transform.position + new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			Projectile item = SpawnProjectile(SkillZ, position);
			projectiles.Add(item);
			item.transform.parent = base.transform;
			// Turns each child to the signed angle from up to its offset, plus
			// projectileLocalRotation, so all of them share the same pose relative to the center.
			item.transform.localEulerAngles = Vector3.forward * (Vector2.SignedAngle(Vector2.up, item.transform.localPosition.normalized) + projectileLocalRotation);
			SpriteRenderer itemRenderer = item.GetComponent<SpriteRenderer>();
			itemRenderer.color = Color.clear;
			itemRenderer.DOColor(Color.white, 0.2f);
		}
	}

	public void Update()
	{
		if (owner != null && owner.status.IsDead())
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		base.transform.Rotate(Vector3.forward * rotationSpeed * rotationDirection * Time.deltaTime);
		// At 100 units per second the ring in practice snaps to the owner each frame.
		base.transform.position = Vector3.MoveTowards(base.transform.position, ownerRot.center.position, 100f * Time.deltaTime);
	}

	private void LateUpdate()
	{
		if (!lockProjectilesRotation)
		{
			return;
		}
		foreach (Transform item in base.transform)
		{
			// Resets each child's world rotation to the prefab's, cancelling the spin the children
			// inherit while their positions still orbit.
			item.rotation = projectilePrefab.transform.rotation;
		}
	}

	protected IEnumerator DestroyCorouX()
	{
		// Fading starts fadeOutTime before the skill time ends; for example, time 5 and
		// fadeOutTime 1 start it at 4 seconds. The children then fade for 0.2 seconds before the
		// ring despawns.
		yield return new WaitForSeconds(skill.GetTime(skillLevel) - skill.fadeOutTime);
		foreach (Transform item in base.transform)
		{
			item.GetComponent<SpriteRenderer>().DOColor(Color.clear, 0.2f);
		}
		yield return new WaitForSeconds(0.2f);
		SimplePool.Despawn(base.gameObject);
	}

	private void OnDisable()
	{
		if (projectiles != null && projectiles.Count > 0)
		{
			foreach (Projectile projectile in projectiles)
			{
				UnityEngine.Object.Destroy(projectile.gameObject);
			}
		}
		projectiles = new List<Projectile>();
	}
}
