/*
 * A moving wave whose trail, particles and speed are tweened in and out. Initialize clears
 * leftover tweens from pooled reuse and grows the trail back to its full length. It then launches
 * the body along the cast direction turned by a random spread and turns the waves particles to
 * match. Despawn fades the sprite, shortens the trail and slows the body to a stop together, then
 * disables the trail and returns the object to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShockwaveProjectile : Projectile
{
	[Header("Shockwave")]
	public TrailRenderer mainTrail;

	public float trailFadeIn;

	public ParticleSystem wavesPS;

	public List<ParticleSystem> particleSystems;

	public float particlesLifetime = 1.5f;

	private float baseTrailTime;

	private float baseTrailWidth;

	private Sequence fadeInSequence;

	public override void Awake()
	{
		base.Awake();
		// The base trail values are captured once, so the scaling and fading below always start
		// from the prefab's values.
		baseTrailTime = mainTrail.time;
		baseTrailWidth = mainTrail.widthMultiplier;
	}

	public override void Initialize(SkillActivateInfo info)
	{
		base.Initialize(info);
		StopAllCoroutines();
		rend.DOComplete();
		if (fadeInSequence != null)
		{
			// Kill(true) completes the previous fade-in before it is replaced, so no old tween
			// keeps writing the trail time.
			fadeInSequence.Kill(true);
		}
		ParticleSystem.MainModule main = wavesPS.main;
		col.enabled = true;
		// The trail starts empty and grows to baseTrailTime over trailFadeIn.
		mainTrail.time = 0f;
		mainTrail.widthMultiplier = baseTrailWidth * TargetScale.x;
		mainTrail.enabled = true;
		fadeInSequence = DOTween.Sequence();
		fadeInSequence.Append(DOVirtual.Float(0f, baseTrailTime, trailFadeIn, delegate(float f)
		{
			mainTrail.time = f;
		}));
		float spreadRad = skill.randomOffet * ((float)Math.PI / 180f);
		float randomAngle = UnityEngine.Random.Range(-spreadRad / 2f, spreadRad / 2f);
		float cosA = Mathf.Cos(randomAngle);
		float sinA = Mathf.Sin(randomAngle);
		// This rotates dir by randomAngle. For example, randomOffet 20 allows ±10 degrees, and at
		// 10 degrees a dir of (1,0) becomes about (0.985, 0.174), scaled by the random speed.
		Vector2 velocity = new Vector2(info.dir.x * cosA - info.dir.y * sinA, info.dir.x * sinA + info.dir.y * cosA) * skill.GetRandomSpeed(skillLevel);
		rb.linearVelocity = velocity;
		// The particle start rotation is the negated signed angle from left to the velocity, in
		// radians.
		main.startRotationZ = (float)Math.PI / 180f * (0f - Vector2.SignedAngle(Vector2.left, velocity));
		if (skill.alignDirection)
		{
			// Atan2(x, y) gives the clockwise angle from up in degrees. For a velocity of (1,0) it
			// is 90, so the z rotation becomes skill.angle minus 90.
			float angle = Mathf.Atan2(velocity.x, velocity.y) * (180f / MathF.PI);
			Quaternion rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f - angle + skill.angle));
			base.transform.rotation = rotation;
		}
		StartCoroutine(LifeCoroutine());
	}

	public override void ScaleIn()
	{
		base.transform.localScale = Vector3.zero;
		base.transform.DOScale(TargetScale, skill.scaleInitialTime);
		// The trail width follows the scale-in from almost zero up to the target width.
		DOVirtual.Float(0.001f, TargetScale.x, skill.scaleInitialTime, delegate(float f)
		{
			mainTrail.widthMultiplier = baseTrailWidth * f;
		});
	}

	public override IEnumerator Despawn(float time)
	{
		if (anim && destroyAnim)
		{
			anim.SetTrigger("Deactivate");
		}
		if (fadeInSequence != null)
		{
			fadeInSequence.Kill(true);
		}
		Vector2 movement = rb.linearVelocity;
		wavesPS.Stop();
		Sequence s = DOTween.Sequence();
		s.Append(rend.DOFade(0f, time));
		s.Join(DOVirtual.Float(baseTrailTime, 0f, time, delegate(float f)
		{
			mainTrail.time = f;
		}));
		// The body keeps its direction while its speed tweens to zero over the same time as the
		// fade.
		s.Join(DOVirtual.Float(movement.magnitude, 0f, time, delegate(float f)
		{
			rb.linearVelocity = movement.normalized * f;
		}));
		yield return s.WaitForCompletion();
		mainTrail.widthMultiplier = 0f;
		mainTrail.enabled = false;
		InvokeOnDespawn();
		SimplePool.Despawn(base.gameObject);
	}
}
