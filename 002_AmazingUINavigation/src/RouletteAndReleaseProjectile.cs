/*
 * Spins a ring of SkillZ projectiles and then flings them outward. It moves through the states
 * None, Spin, Release and back to None. Initialize picks an anchor, optionally launches the ring
 * itself, spawns the children, starts the despawn timer and enters Spin. FixedUpdate runs the
 * logic for the current state: Spin turns the ring and may follow the anchor, and Release waits
 * releaseWait, then gives each child its own velocity. The ring despawns when the owner
 * repositions or dies while attached, or when it drifts more than 4 units from the anchor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RouletteAndReleaseProjectile : Projectile
{
	/// <summary>
	/// Target anchors to the player referenced by an Enemy owner. Self anchors to the owner's
	/// center, or to the center of a Support's owner. Free has no anchor.
	/// </summary>
	public enum AttachType
	{
		Target,
		Self,
		Free
	}

	private enum State
	{
		None,
		Spin,
		Release
	}

	[Space(10f)]
	[Header("Roulette")]
	public AttachType attachType;

	public GameObject projectilePrefab;

	public SkillStruct SkillZ;

	public bool kinematicChildrenDuringSpin;

	public float rotationRadialSpeed;

	public AnimationCurve speedCurve;

	public bool randomSpinDirection;

	public bool deactivateCollidersUntilRelease;

	[Header("Spin Values")]
	public float radius = 2f;

	public float rotationDuration = 2f;

	public float rotationSpeed = 60f;

	public float projectileLocalRotation = 90f;

	[Header("Release Values")]
	public float releaseWait = 0.3f;

	public float releaseSpeedDirection = 1f;

	public float shrinkTimeOnFadeOut = -1f;

	[Header("Self-Launch")]
	public float selfLaunchMultiplier;

	private float spinDirection = 1f;

	private float t;

	private Transform attachAnchor;

	private Support ownerSup;

	private List<Projectile> projectiles = new List<Projectile>();

	private State state;

	/// <summary>
	/// The ring follows its owner only when selfLaunchMultiplier is zero; any other value launches
	/// the ring instead.
	/// </summary>
	private bool IsAttachedToOwner => selfLaunchMultiplier == 0f;

	/// <summary>
	/// Applies the physics setup for the new state to every child and resets t, so each state is
	/// timed from its entry.
	/// </summary>
	private void SetState(State state)
	{
		this.state = state;
		switch (state)
		{
		case State.None:
		{
			foreach (Projectile projectile in projectiles)
			{
				Rigidbody2D body = projectile.GetComponent<Rigidbody2D>();
				if (body)
				{
					body.bodyType = RigidbodyType2D.Dynamic;
				}
			}
			attachAnchor = null;
			break;
		}
		case State.Spin:
		{
			foreach (Projectile projectile in projectiles)
			{
				// During Spin the children may become kinematic so physics does not pull them off
				// the ring.
				if (kinematicChildrenDuringSpin)
				{
					Rigidbody2D body = projectile.GetComponent<Rigidbody2D>();
					if (body)
					{
						body.bodyType = RigidbodyType2D.Kinematic;
					}
				}
				if (deactivateCollidersUntilRelease)
				{
					Collider2D collider = projectile.GetComponent<Collider2D>();
					if (collider)
					{
						collider.enabled = false;
					}
				}
			}
			spinDirection = ((!randomSpinDirection) ? 1 : ((UnityEngine.Random.Range(0, 2) != 0) ? 1 : (-1)));
			break;
		}
		case State.Release:
		{
			foreach (Projectile projectile in projectiles)
			{
				Rigidbody2D body = projectile.GetComponent<Rigidbody2D>();
				if (body)
				{
					body.bodyType = RigidbodyType2D.Dynamic;
				}
				// Colliders stay off through the releaseWait pause; ReleaseLogic turns them back
				// on when the children are launched.
				if (deactivateCollidersUntilRelease)
				{
					Collider2D collider = projectile.GetComponent<Collider2D>();
					if (collider)
					{
						collider.enabled = false;
					}
				}
			}
			attachAnchor = null;
			break;
		}
		}
		t = 0f;
	}

	public override void Awake()
	{
		base.Awake();
		// Runs with an empty child list, so only the state, anchor and timer are set.
		SetState(State.None);
	}

	public override void Initialize(SkillActivateInfo info)
	{
		base.Initialize(info);
		ownerSup = owner.GetComponent<Support>();
		switch (attachType)
		{
		case AttachType.Free:
			attachAnchor = null;
			break;
		case AttachType.Target:
		{
			// The anchor is set only when the owner is an Enemy; otherwise it is left unchanged.
			Enemy enemy = info.own as Enemy;
			if (enemy != null)
			{
				attachAnchor = enemy.player.center;
			}
			break;
		}
		case AttachType.Self:
			attachAnchor = ((ownerSup != null) ? ownerSup.owner.center : owner.center);
			break;
		}
		if (!IsAttachedToOwner)
		{
			// A detached ring moves along the aim: speed 5 and multiplier 2 give 10 units per
			// second.
			GetComponent<Rigidbody2D>().linearVelocity = owner.aimDir.normalized * skill.GetRandomSpeed(skillLevel) * selfLaunchMultiplier;
		}
		// A repositioning owner cancels an attached ring; the handler is unsubscribed when the ring
		// is despawned, in OnDisable.
		owner.onRepositioning += OnRepositioning;
		SpawnProjectiles(skill.GetHitsToDestroy(skillLevel));
		StartCoroutine(DestroyCorouX());
		// Spin is entered after spawning so that its kinematic and collider settings reach the new
		// children.
		SetState(State.Spin);
	}

	private void OnDisable()
	{
		if (owner != null)
		{
			owner.onRepositioning -= OnRepositioning;
		}
	}

	public void OnRepositioning()
	{
		Debug.Log("Reposicionei");
		if (IsAttachedToOwner)
		{
			SimplePool.Despawn(base.gameObject);
		}
	}

	private void SpawnProjectiles(int numberOfProjectiles)
	{
		float startAngle;
		foreach (Projectile projectile in projectiles)
		{
			// Children already destroyed elsewhere are skipped.
			if (!(projectile == null))
			{
				SimplePool.Despawn(projectile.gameObject);
			}
		}
		projectiles = new List<Projectile>();
		startAngle = UnityEngine.Random.Range(0f, 360f);
		// The center moves to the anchor first, so the children are placed around the anchor.
		if (attachAnchor)
		{
			base.transform.position = attachAnchor.position;
		}
		for (int i = 0; i < numberOfProjectiles; i++)
		{
			// With 3 children, the angles are spaced 2π/3 radians apart from a random start.
			float angle = (float)i * (float)Math.PI * 2f / (float)numberOfProjectiles + startAngle;
			Vector3 position = base.transform.position + new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			Projectile item = SpawnProjectile(SkillZ, position);
			projectiles.Add(item);
			item.transform.SetParent(base.transform);
			item.transform.localEulerAngles = Vector3.forward * (Vector2.SignedAngle(Vector2.up, item.transform.localPosition.normalized) + projectileLocalRotation);
			SpriteRenderer itemRenderer = item.GetComponent<SpriteRenderer>();
			itemRenderer.color = Color.clear;
			itemRenderer.DOColor(Color.white, 0.2f);
		}
	}

	public void Update()
	{
		if (IsAttachedToOwner && owner != null && owner.status.IsDead())
		{
			SimplePool.Despawn(base.gameObject);
		}
	}

	private void FixedUpdate()
	{
		switch (state)
		{
		case State.Spin:
			SpinLogic();
			break;
		case State.Release:
			ReleaseLogic();
			break;
		}
	}

	private void SpinLogic()
	{
		t += Time.fixedDeltaTime;
		// speedCurve is sampled at normalized time; with rotationDuration 2, t at 1 evaluates the
		// curve at 0.5.
		float speedFactor = speedCurve.Evaluate(t / rotationDuration);
		base.transform.Rotate(Vector3.forward * rotationSpeed * speedFactor * spinDirection * Time.deltaTime);
		if (attachAnchor && IsAttachedToOwner)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, attachAnchor.position, 100f * Time.deltaTime);
			// Falling more than 4 units behind the anchor despawns the ring.
			if (Vector3.Distance(base.transform.position, attachAnchor.position) > 4f)
			{
				SimplePool.Despawn(base.gameObject);
			}
		}
		if (rotationRadialSpeed != 0f)
		{
			foreach (Projectile projectile in projectiles)
			{
				// Each child moves toward the center by rotationRadialSpeed per second; a negative
				// value pushes it outward.
				Vector2 toCenter = (base.transform.position - projectile.transform.position).normalized;
				projectile.transform.position += (Vector3)toCenter * rotationRadialSpeed * Time.fixedDeltaTime;
			}
		}
		if (t >= rotationDuration)
		{
			SetState(State.Release);
		}
	}

	private void ReleaseLogic()
	{
		t += Time.fixedDeltaTime;
		// Because t was reset on entering Release, this waits releaseWait after the spin ends.
		if (!(t < releaseWait))
		{
			foreach (Projectile projectile in projectiles)
			{
				// Each child flies along its own up axis, which the spawn pose and the spin set. A
				// negative releaseSpeedDirection sends it the other way.
				projectile.transform.GetComponent<Rigidbody2D>().linearVelocity = projectile.transform.up * skill.GetRandomSpeed(skillLevel) * releaseSpeedDirection;
				if (deactivateCollidersUntilRelease)
				{
					Collider2D collider = projectile.GetComponent<Collider2D>();
					if (collider)
					{
						collider.enabled = true;
					}
				}
			}
			// Returning to None restores dynamic bodies and drops the anchor, so no state logic
			// runs afterwards.
			SetState(State.None);
		}
	}

	protected IEnumerator DestroyCorouX()
	{
		yield return new WaitForSeconds(skill.GetTime(skillLevel) - skill.fadeOutTime);
		// A negative shrinkTimeOnFadeOut fades the color over 0.2 seconds. A positive value
		// shrinks the children over that time. Zero shrinks them over 0.2 seconds.
		float fadeTime = ((shrinkTimeOnFadeOut > 0f) ? shrinkTimeOnFadeOut : 0.2f);
		if (shrinkTimeOnFadeOut < 0f)
		{
			foreach (Projectile projectile in projectiles)
			{
				projectile.GetComponent<SpriteRenderer>().DOColor(Color.clear, fadeTime);
			}
		}
		else
		{
			foreach (Projectile projectile in projectiles)
			{
				projectile.transform.DOScale(0f, fadeTime).SetEase(Ease.Linear);
			}
		}
		yield return new WaitForSeconds(fadeTime);
		SimplePool.Despawn(base.gameObject);
	}

	/// <summary>
	/// Forces None without running SetState's physics changes, despawns every child and leaves the
	/// list null.
	/// </summary>
	private void ClearStates()
	{
		state = State.None;
		if (projectiles != null)
		{
			foreach (Projectile projectile in projectiles)
			{
				SimplePool.Despawn(projectile.gameObject);
			}
			projectiles = null;
		}
	}
}
