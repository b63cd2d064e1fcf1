/*
 * Defines the enemy actor. On Start it joins team 1, targets the nearest player and runs
 * LightUpdate once per second, which re-targets and teleports enemies that stay far away. Each
 * frame, Update points movement and aim at the taunt target if one is active, or else at the
 * player, and rotates centerRot to face that way. The damage entry points spawn combat text and
 * report death. Death runs a boss or normal death coroutine that plays effects, drops loot and
 * returns the object to SimplePool, and InitializeCreature resets that state for reuse.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Enemy : Actor
{
    public Player player;
    public Transform tauntTarget;
    public SpriteRenderer aimLineSprite;
    public bool cantBeDespawn;
    /// <summary>
    /// Counts consecutive LightUpdate ticks spent far from the player, and resets to 0 when the
    /// enemy is close or after repositioning.
    /// </summary>
    public float distanceTime;
    public float aimLineAlpha = 0.6f;
    public bool pacific;
    public GameObject drop;
    public GameObject alvo;

    public Material materialNormal;
    public Material materialBoss;
    public ParticleSystem killBoss;
    public ParticleSystem skillParticle;
    private Transform playerTransform;
    private Transform myTransform;
    public Vector3 direction;

    public UnityEvent onBossKill;
    public override void Start()
    {
        base.Start();
        team = 1;
        player = Singleton<PlayersManager>.Instance.GetNearestPlayer(center.position);
        playerTransform = player.transform;
        myTransform = transform;
        InvokeRepeating("LightUpdate",0,1);
    }
    
    public void LightUpdate()
    {
        // With one player the cached target is kept, so LightUpdate re-targets only when several
        // players exist.
        if (Singleton<PlayersManager>.Instance.playerList.Count > 1)
        {
            player = Singleton<PlayersManager>.Instance.GetNearestPlayer(center.position);
            playerTransform = player.transform;  // atualiza referência
        }
        if(!gameObject.activeSelf) return;
        if (cantBeDespawn) return;
        // The squared distance is compared with 15 × 15 to test a 15-unit range without a square
        // root.
        if ((player.transform.position - transform.position).sqrMagnitude > 15 * 15)
        {
            distanceTime++;
        }
        else
        {
            distanceTime = 0;
        }
        // distanceTime must exceed 10, so repositioning happens on the 11th consecutive far tick,
        // about 10 s after the first far check.
        if (distanceTime > 10)
        {
            distanceTime = 0;
            Repositioning();
        }
    }

    public void Repositioning()
    {
        OnRepositioning();
        transform.position = Singleton<GameManager>.Instance.GerarPosicaoSpawn(actorInfo, Singleton<GameManager>.Instance.distance);
        // Each TrailResetter's trail is cleared after the teleport so that no streak is drawn from
        // the old position.
        foreach (GameObject v in visuals)
        {
            if (v != null)
            {
                foreach (TrailResetter trail in v.GetComponentsInChildren<TrailResetter>())
                {
                    if (trail != null)
                    {
                        trail.trail.Clear();
                    }
                }
            }
        }
    }

    public void Taunt(Transform target, float time)
    {
        tauntTarget = target;
        // The delayed call clears the taunt after time seconds, and CaculateTargetDirection drops
        // it sooner if the target object is deactivated.
        DOVirtual.DelayedCall(time, ()=>tauntTarget = null);
    }

    public override void Update()
    {
        CaculateTargetDirection();
        
        // Apply direction
        SetMovingDir(direction.normalized);
        SetAimDir(movimentDir);

        // Apply transforms
        float angle = Mathf.Atan2(aimDir.x, aimDir.y) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(new Vector3(0f, 0f, -angle));
        centerRot.rotation = rotation;
        
        base.Update();
    }

    public void CaculateTargetDirection()
    {
        // With no player transform, movement and aim become zero vectors.
        if (playerTransform == null)
        {
            // Caso o player tenha sido destruído
            direction = Vector3.zero;
            return;
        }
        // The player direction is the default. An active taunt target overrides it, and an
        // inactive one is cleared so that later frames fall back to the player.
        direction = playerTransform.position - myTransform.position;
        
        if (tauntTarget != null)
        {
            if (tauntTarget.gameObject.activeSelf)
            {
                direction = tauntTarget.position - myTransform.position;
                return;
            }
            else
            {
                tauntTarget = null;
            }
        }
    }

    public Transform GetTargetTransform()
    {
        if(tauntTarget != null) return tauntTarget.transform;
        return player.transform;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Contact damage comes only from non-pacific enemies with positive base damage, and
        // hitting a player locks the enemy's own movement for 0.5 s.
        if ( status.status.BaseDamage.Value <= 0) return;
        if (pacific) return;
        var player = collision.gameObject.GetComponent<Player>();
        if (player != null)
        {
            player.GetDamage(new DamageInfo()
            {
                damage = status.status.BaseDamage.Value, damageOwner = this, damageOwnerInfo = actorInfo, 
                damagePosition = transform.position
            });
            LockMove(0.5f);
        }
    }

    public override void Death(bool canRevive = true)
    {
        // StopAllCoroutines runs before the death coroutine starts, so coroutines already running
        // on this component stop during the death sequence.
        Singleton<GameManager>.Instance.onBeforeKilledEnemy?.Invoke(this);
        base.Death();
        StopAllCoroutines();
        if (boss)
        {
            onBossKill?.Invoke();
            StartCoroutine(BossDeath());
            return;
        }
        StartCoroutine(NormalDeath());
    }

    public void Drop()
    {
        if (drop != null)
        {
            var d = SimplePool.Spawn(drop, center.position, Quaternion.identity);
            // Pooled Pokeball and ShardGetCharacter drops are aimed at the player set to collect
            // them.
            if (d.GetComponent<Pokeball>() != null)
            {
                d.GetComponent<Pokeball>().target = Singleton<PlayersManager>.Instance.playerToCollect;
            }

            if (d.GetComponent<ShardGetCharacter>() != null)
            {
                d.GetComponent<ShardGetCharacter>().target = Singleton<PlayersManager>.Instance.playerToCollect;
            }
        }
    }
    
    public System.Collections.IEnumerator NormalDeath()
    {
        // The normal death freezes physics and animation, flashes red, drops loot after 0.1 s,
        // then fades for 0.3 s before despawn: about 0.4 s in total.
        Defeat();
        ResetTransform();
        col.enabled = false;
        rb.isKinematic = true;
        anim.speed = 0;
        spriteMaterial.SetFloat("_StrongTintFade", 0.75f);
        rend.color = Color.red;
        rend.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.3f), 0.2f, 10, 1);
        yield return new WaitForSeconds(0.1f);
        anim.speed = 0;
        Drop();

        shadow.DOScale(0, 0.3f);
        rend.DOFade(0, 0.3f);
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(gameObject);
    }

    public System.Collections.IEnumerator BossDeath()
    {
        // The boss death lasts about 2.25 s: a 0.5 s shake, a 0.75 s tint ramp, then 1 s of
        // scale-up and fade, with loot dropped after the tint ramp.
        Defeat();
        ResetTransform(); 
        col.enabled = false;
        alvo.SetActive(false);
        rb.isKinematic = true;
        anim.speed = 0;
        rend.color = Color.red;
        yield return rend.transform.DOShakePosition(0.5f, 0.1f, 20).WaitForCompletion();
        rend.color = Color.white;
        spriteMaterial.SetFloat("_StrongTintFade", 0);
        killBoss.Play();
        yield return spriteMaterial.DOFloat(1, "_StrongTintFade", 0.75f).WaitForCompletion();
        rend.transform.DOScale(1.5f, 0.4f).SetEase(Ease.InBack);
        Drop();
        shadow.DOScale(0, 0.4f);
        rend.DOFade(0, 0.4f);
        yield return new WaitForSeconds(1f);
        SimplePool.Despawn(gameObject);
    }

    public void Defeat()
    {
        Singleton<GameManager>.Instance.DefeatEnemy(this);
    }

    public override bool GetDamage(DamageInfo damageInfo)
    {
        if (!CanGetDamage()) return false;
        
        base.GetDamage(damageInfo);
        // The stagger time is IvulnerabilityTime × (1 − Tenacity) × damageBoolTimerMultiplier. For
        // example, 0.5 × (1 − 0.2) × 1 = 0.4 s. The method returns whether the enemy is dead after
        // the hit.
        LockMove(status.status.IvulnerabilityTime.Value * (1-status.status.Tenacity.Value)*damageInfo.damageBoolTimerMultiplier);
       
        Singleton<DamageTextManager>.Instance.SpawnCombatText(damageInfo, this, damageInfo.crit, status.IsDead());
        if (damageInfo.crit)
        {
            Singleton<StatisticsManager>.Instance.statisticsData.critical_hit_quantity++;
        }
        return status.IsDead();
    }
    
    public override bool GetTrueDamage(DamageInfo damageInfo)
    {
        // True damage skips CanGetDamage and the movement lock, and only checks that the enemy is
        // not already dead.
        if (status.IsDead()) return false;
        base.GetTrueDamage(damageInfo);
        Singleton<DamageTextManager>.Instance.SpawnCombatText(damageInfo, this, damageInfo.crit, status.IsDead());
        return status.IsDead();
    }

    public override bool GetTrueDamage(DamageInfo damageInfo, float customTime)
    {
        if (status.IsDead()) return false;
        // Here the combat text is spawned before the damage is applied, so its dead flag shows the
        // state before this hit.
        Singleton<DamageTextManager>.Instance.SpawnCombatText(damageInfo, this, damageInfo.crit, status.IsDead());
        base.GetTrueDamage(damageInfo, customTime);
        return status.IsDead();
        
    }
    public void SetBoss(bool boss)
    {
        this.boss = boss;
        alvo.SetActive(boss);
        // A specialMaterial on actorInfo overrides both the boss and normal materials.
        // spriteMaterial is re-read so that later tint tweens act on the renderer's current
        // material.
        if (actorInfo.specialMaterial != null)
        {
            rend.material = actorInfo.specialMaterial;
            
        }
        else
        {
            rend.material = boss ? materialBoss : materialNormal;
        }

        spriteMaterial = rend.material;
    }

    public void SetBossVisual(bool boss)
    {
        // Applies the boss marker and material without changing the boss flag.
        alvo.SetActive(true);
        if (actorInfo.specialMaterial != null)
        {
            rend.material = actorInfo.specialMaterial;
            
        }
        else
        {
            rend.material = materialBoss;
        }

        spriteMaterial = rend.material;
    }

    public virtual void Clone(PokemonScriptable clone, float distancia, GameObject specialEffect)
    {
        Singleton<GameManager>.Instance.InstantiateClone(clone, true, distancia, center, specialEffect);
    }

    public override void Protected()
    {
        base.Protected();
        LockMove(0.025f);
    }

    public override void InitializeCreature()
    {
        // Undoes what a death froze: physics and animation are restored, the enemy scales in from
        // zero over 0.3 s, the aim line is hidden and transparent, and the taunt and pacific
        // states are cleared.
        rb.isKinematic = false;
        anim.speed = 1;
        base.InitializeCreature();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f);
        aimLineSprite.gameObject.SetActive(false);
        aimLineSprite.color = new Color(1f, 1f, 1f, 0);
        tauntTarget = null;
        pacific = false;
    }
    
    public override System.Collections.IEnumerator NewAttackCoroutine(SkillStruct skill, bool primarySkill = false)
    {
        // Before the skill, a warning particle plays and the enemy waits enemyWaitTimeToUseSkill
        // seconds. With lockWhileWait, its movement is also locked and its velocity zeroed for
        // that wait.
        if (skill.skill.enemyWaitTimeToUseSkill > 0)
        {
            skillParticle.Play();
            if (skill.skill.lockWhileWait)
            {
                SkillLockMove(skill.skill.enemyWaitTimeToUseSkill);
                rb.linearVelocity = Vector2.zero;
            }
            yield return new WaitForSeconds(skill.skill.enemyWaitTimeToUseSkill);
        }

        yield return base.NewAttackCoroutine(skill, primarySkill);
    }
}
