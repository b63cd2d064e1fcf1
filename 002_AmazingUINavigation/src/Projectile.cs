/*
 * Base behaviour for pooled skill projectiles. Initialize resets per-shot state from a
 * SkillActivateInfo. The trigger handler turns contacts with opposing actors into damage, markers
 * and statistics. Despawn fades the object out and returns it to SimplePool. Awake attaches the
 * virtual OnHit, OnKill, OnApplyEffect and OnDespawn handlers to the matching events, so
 * subclasses react by overriding them while other code can still subscribe. A life ends either
 * through LifeCoroutine or through Hit using up the hit budget, and both paths go through Despawn.
 * The SpawnProjectile overloads launch follow-up projectiles that inherit this one's owner, level
 * and upgrade indexes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System;

public class Projectile : MonoBehaviour
{
    public Actor owner;
    public Character character;
    public PokemonScriptable ownerInfo;
    public Actor lastHit;
    public Skill skill;
    public int skillLevel;
    public bool initialSetScaleFull;
    /// <summary>
    /// When false, an actor already in targets is ignored on later contacts, so each target is hit
    /// at most once per life.
    /// </summary>
    public bool canHitSameTarget = true;
    protected Collider2D col;
    protected SpriteRenderer rend;
    public Rigidbody2D rb;


    /// <summary>
    /// Scale captured in Awake; every rescale is computed from it, so reusing a pooled object does
    /// not compound the skill multiplier.
    /// </summary>
    public Vector3 scaleInitial;

    /// <summary>
    /// hits is the remaining hit budget from GetHitsToDestroy and counts down; hitCount counts hits
    /// landed this life.
    /// </summary>
    public int hits, hitCount;

    [Header("Animator")]
    public Animator anim;
    public bool destroyAnim;

    [Header("Skill")]
    public float elapsedTime;
    public bool keepInitialDir;
    public bool canHit;
    public bool unreflectable;

    public SkillActivateInfo activateInfo;
    /// <summary>
    /// Actors hit during the current life; cleared in Initialize.
    /// </summary>
    public List<Actor> targets = new List<Actor>();

    public event Action<Actor, Actor, Skill, SkillActivateInfo> onHit;
    public event Action<Actor, Actor> onKill;
    public event Action<Actor, Actor, Marker, bool> onApplyEffect;
    public event Action<SkillActivateInfo> onDespawn;
    public event Action<SkillActivateInfo> onBeforeLifetimeDespawn;
    public virtual void Awake()
    {
        col = GetComponent<Collider2D>();
        rend = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        // Falls back to the first SpriteRenderer in the children when the root has none.
        if (rend == null)
        {
            rend = GetComponentInChildren<SpriteRenderer>();
        }
        rb = GetComponent<Rigidbody2D>();
        scaleInitial = transform.localScale;
        // Hooked once per object here rather than in Initialize, so reuse from the pool does not
        // attach the handlers again.
        onHit += OnHit;
        onKill += OnKill;
        onApplyEffect += OnApplyEffect;
        onDespawn += OnDespawn;
    }
    /// <summary>
    /// Runs on every spawn from the pool. It clears targets, stops coroutines left from the
    /// previous life, restores canHit and recomputes the hit budget before any trigger can count.
    /// </summary>
    public virtual void Initialize(SkillActivateInfo info)
    {
        // Despawn turned the collider off in this pooled object's last life.
        if (col) col.enabled = true;
        targets.Clear();
        activateInfo = info;
        StopAllCoroutines();
        canHit = true;
        skill = info.skill;
        skillLevel = info.skillLevel;
        skill.SetSkillLevel(info.skillLevel);
        owner = info.own;
        if (owner != null)
        {
            ownerInfo = owner.actorInfo;
            character = owner.GetCharacter();

            //AIM DIR
            if (skill.aimIsMovingDir)
            {
                // Replaces the aim with the owner's last movement direction before the rotation
                // below reads info.dir.
                info.dir = owner.lastMovimentDir;
            }
        }

        hits = skill.GetHitsToDestroy(skillLevel);
        hitCount = 0;

        if (initialSetScaleFull)
        {
            // A zero-duration tween sets the full scaled size immediately instead of growing in.
            transform.DOScale(scaleInitial * skill.GetScaleMultiplier(skillLevel, info.own), 0);
        }



        if (skill.randomRotation)
        {
            float angle = UnityEngine.Random.Range(0f, 360f); // Gera um ângulo entre 0 e 360 graus

            // Converte o ângulo para graus e aplica a rotação
            Quaternion rotation = Quaternion.Euler(0f, 0f, angle);

            // Aplica a rotação ao objeto
            transform.rotation = rotation;
        }
        else if (skill.alignDirection)
        {
            // Atan2(x, y) measures the angle from the up axis toward +x, and Z rotation turns
            // counterclockwise, hence the negation. For dir (1,0) the angle is 90°, so z = -90 +
            // skill.angle turns an up-facing sprite to face right.
            float angle = Mathf.Atan2(info.dir.x, info.dir.y) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, -angle + skill.angle));
            transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Keeps the projectile alive for the skill time minus the fade, then fades over fadeOutTime,
    /// so the whole life matches GetTime. With time 3 and fadeOutTime 0.5 it waits 2.5 s and fades
    /// for 0.5 s.
    /// </summary>
    public IEnumerator LifeCoroutine()
    {
        elapsedTime = 0;
        ScaleIn();
        FadeIn();
        float time = skill.GetTime(skillLevel) - skill.fadeOutTime;
        while (elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        onBeforeLifetimeDespawn?.Invoke(activateInfo);
        yield return Despawn(skill.fadeOutTime);
    }

    public virtual void ScaleIn()
    {
        // Starts from zero so the tween always grows from nothing to TargetScale over
        // scaleInitialTime.
        transform.localScale = Vector3.zero;
        transform.DOScale(TargetScale, skill.scaleInitialTime);
    }

    public Vector3 TargetScale
    {
        get { return scaleInitial * skill.GetScaleMultiplier(skillLevel, activateInfo.own); }
    }

    public void FadeIn()
    {
        if (rend)
        {
            // Finishes any tween still running on the renderer so it cannot overwrite the colour
            // set here.
            rend.DOComplete();
            rend.color = skill.targetColor;
            // A zero-duration fade makes the renderer transparent at once; the colour tween then
            // brings alpha back to the target over fadeInTime.
            rend.DOFade(0, 0);
            rend.DOColor(skill.targetColor, skill.fadeInTime);
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // Each check bails out in turn: hitting disabled, no hits left, non-actor colliders, NPCs,
        // dead actors, same team, and, when repeats are off, an already hit target.
        if (canHit == false)
        {
            return;
        }

        if (hits <= 0) return;

        Actor target = collision.gameObject.GetComponent<Actor>();
        if (!target)
            return;

        if (target.npc)
        {
            return;
        }

        if (target.status.IsDead())
        {
            return;
        }

        int enemyTeam = target.team;
        // An ownerless projectile uses team -1, so it hits any actor whose team is not -1.
        int ownerTeam = owner != null ? owner.team : -1;
        if (enemyTeam == ownerTeam) return;

        if (!canHitSameTarget && targets.Contains(target))
        {
            return;
        }

        float damage = skill.GetDamage(skillLevel, owner != null ? owner.status: null);

        if (target.boss)
        {
            // The cast to int truncates: 10 damage with a 1.25 boss multiplier becomes 12.
            damage = (int)(damage * skill.nBossMult.Value);
        }

        //crit
        bool isCrit = false;
        if (owner != null)
        {
            isCrit = owner.status.isCrit();
            if (isCrit)
            {
                // Team 0 owners use their CRITICAL_DAMAGE stat and others a fixed 1.5, again
                // truncated, so 11 becomes 16.
                damage = (int)(damage * (owner.team == 0 ? owner.status.status.GetStatus(StatusEnum.CRITICAL_DAMAGE).Value : 1.5f));
            }

        }

        DamageInfo damageInfo = new DamageInfo
        {
            damage = damage,
            damageOwner = owner,
            target = target,
            damagePosition = transform.position,
            crit = isCrit,
            character = skill.characterIndex,
            element = skill.element,
            damageBoolTimerMultiplier = skill.nDamageBoolTimeMultiplier.Value
        };

        if (owner != null)
        {
            damageInfo.damageOwnerInfo = owner.actorInfo;
        }

        // Owner hooks receive the filled DamageInfo before the target takes damage.
        if (owner != null)
        {
            //OnBeforeCauseDamage
            owner.GetOwner().OnBeforeCauseDamage.Invoke(damageInfo, this);
        }


        //APPLY MARKERS
        if (skill.marker.Count > 0)
        {
            // Markers are cloned into a new list per hit, so owner hooks can alter this hit's list
            // without touching skill.marker.
            List<Marker> targetMarker = new List<Marker>();
            skill.marker.ForEach((m) =>
            {
                targetMarker.Add(m.Clone());
            });

            if (owner != null)
            {
                //OnBeforeCauseMarker
                owner.GetOwner().OnBeforeCauseMarker.Invoke(targetMarker, this);
            }

            SpecialEffect(target, targetMarker, damageInfo);
        }

        //DAMAGE
        bool dead = target.GetDamage(damageInfo);

        //STATS
        if (owner != null)
        {
            // Damage is recorded by origin: team 0 owners per character and skill, enemy owners
            // per enemy info, and ownerless shots as neutral damage.
            if (owner.team == 0)
            {
                Singleton<StatisticsManager>.Instance.UpdateStatistic(character, skill.characterIndex, damageInfo.damage, skill.element, target.boss);
            }
            else
            {
                Enemy eOwner = owner as Enemy;
                // A non-team-0 owner that is not an Enemy returns here, so the hit is not counted,
                // the target is not recorded and no hit or kill events fire.
                if (!eOwner)
                {
                    return;
                }
                Singleton<StatisticsManager>.Instance.UpdateEnemyDamage(ownerInfo, damageInfo.damage);
            }
        }
        else
        {
            Singleton<StatisticsManager>.Instance.UpdateNeutralDamage(skill.characterIndex, damageInfo.damage, skill.element, target.boss);
        }

        // Hit consumes the budget before the target is recorded and events fire, so handlers
        // already see the updated hits and hitCount.
        Hit();
        targets.Add(target);

        onHit?.Invoke(owner, target, skill, activateInfo);

        if (owner != null)
        {
            //OnAfterCauseDamage
            owner.GetOwner().OnAfterCauseDamage.Invoke(damageInfo, this);

            if (dead)
            {
                onKill?.Invoke(owner, target);

                //OnKill
                owner.GetOwner().OnKill?.Invoke(damageInfo, target);
            }
        }

    }

    /// <summary>
    /// Disabling the collider first stops further triggers during the fade. The object goes back to
    /// the pool only after the tween completes and onDespawn has fired.
    /// </summary>
    public virtual IEnumerator Despawn(float time)
    {
        if (col)
        {
            col.enabled = false;
        }

        if (anim && destroyAnim)
        {
            anim.SetTrigger("Deactivate");
        }

        if (skill.fadeWithScaleToZero)
        {
            // Depending on the skill, the projectile either shrinks to zero or fades the
            // renderer's alpha over the given time.
            yield return transform.DOScale(0f, time).WaitForCompletion();
        }
        else
        {
            yield return rend.DOFade(0f, time).WaitForCompletion();
        }

        InvokeOnDespawn();
        SimplePool.Despawn(gameObject);
    }

    public virtual void InvokeOnDespawn()
    {
        onDespawn?.Invoke(activateInfo);
    }

    /// <summary>
    /// Launches a pooled follow-up with the owner's normalized aim, this projectile's level and a
    /// copy of its upgrade indexes. owner must be set, since its actorInfo and aimDir are read.
    /// </summary>
    public Projectile SpawnProjectile(SkillStruct newSkill, Vector3 position)
    {
        Projectile projectile = SimplePool.Spawn(newSkill.skill.projectilePrefab.gameObject, position, newSkill.skill.projectilePrefab.transform.rotation).GetComponent<Projectile>();
        // The indexes are written onto newSkill.skill itself as well as into the activate info.
        newSkill.skill.upgradeIndexes = new List<int>(skill.upgradeIndexes);
        projectile.gameObject.SetActive(true);

        projectile.Initialize(new SkillActivateInfo
        {
            own = owner,
            ownInfo = owner.actorInfo,
            dir = owner.aimDir.normalized,
            attackIndex = 0,
            skill = newSkill.skill,
            skillLevel = activateInfo.skillLevel,
            quantity = 1,
            upgradesIndexes = new List<int>(skill.upgradeIndexes)
        });

        return projectile;
    }

    /// <summary>
    /// Same as the overload above, but with the caller's upgrade indexes instead of this
    /// projectile's.
    /// </summary>
    public Projectile SpawnProjectile(SkillStruct newSkill, Vector3 position, List<int> upgradeIndexes)
    {
        Projectile projectile = SimplePool.Spawn(newSkill.skill.projectilePrefab.gameObject, position, newSkill.skill.projectilePrefab.transform.rotation).GetComponent<Projectile>();
        newSkill.skill.upgradeIndexes = new List<int>(upgradeIndexes);
        projectile.gameObject.SetActive(true);

        projectile.Initialize(new SkillActivateInfo
        {
            own = owner,
            ownInfo = owner.actorInfo,
            dir = owner.aimDir.normalized,
            attackIndex = 0,
            skill = newSkill.skill,
            skillLevel = activateInfo.skillLevel,
            quantity = 1,
            upgradesIndexes = new List<int>(upgradeIndexes)
        });

        return projectile;
    }

    /// <summary>
    /// Passes skillInfo unchanged, so direction, owner and level all come from the caller.
    /// </summary>
    public Projectile SpawnProjectile(SkillStruct newSkill, Vector3 position, SkillActivateInfo skillInfo)
    {
        Projectile projectile = SimplePool.Spawn(newSkill.skill.projectilePrefab.gameObject, position, newSkill.skill.projectilePrefab.transform.rotation).GetComponent<Projectile>();
        newSkill.skill.upgradeIndexes = new List<int>(skill.upgradeIndexes);
        projectile.Initialize(skillInfo);

        return projectile;
    }

    /// <summary>
    /// Each landed hit uses one unit of the budget. At zero the projectile despawns at once or
    /// after 0.1 s, and OnTriggerEnter2D rejects contacts meanwhile because hits is no longer
    /// positive.
    /// </summary>
    public virtual void Hit()
    {
        hits--;
        hitCount++;
        if (hits <= 0)
        {
            StartCoroutine(Despawn(skill.destroyInsta ? 0 : 0.1f));
        }
    }

    public void SpecialEffect(Actor target, List<Marker> markers, DamageInfo damageInfo)
    {
        foreach (Marker marker in markers)
        {
            float value = UnityEngine.Random.value;
            // Random.value lies in [0, 1], so a probability of 0.25 applies the marker about a
            // quarter of the time.
            if (value < marker.GetProbability(skillLevel))
            {
                // Presence is checked before ApplyBehaviour so the event can tell a fresh marker
                // from one the target already had.
                bool alreadhy = target.HasMarker(marker) != null;
                marker.ApplyBehaviour(owner, target, skillLevel, damageInfo);

                onApplyEffect?.Invoke(owner, target, marker, alreadhy);
            }
        }
    }


    /// <summary>
    /// Empty hooks that subclasses override; Awake attaches them to the events.
    /// </summary>
    public virtual void OnHit(Actor owner, Actor target, Skill skill, SkillActivateInfo activateInfo) { }
    public virtual void OnApplyEffect(Actor owner, Actor target, Marker effect, bool already) { }
    public virtual void OnDespawn(SkillActivateInfo info) { }
    public virtual void OnKill(Actor owner, Actor target) { }
    /// <summary>
    /// Lets other code raise onHit, which also reaches the OnHit override.
    /// </summary>
    public void OnHitCall(Actor owner, Actor target, Skill skill, SkillActivateInfo activateInfo) => onHit?.Invoke(owner, target, skill, activateInfo);

    /// <summary>
    /// Returns the stored initial direction instead of the current one when keepInitialDir is set.
    /// </summary>
    public Vector2 GetDir()
    {
        if (!keepInitialDir)
        {
            return activateInfo.dir;
        }
        return activateInfo.initialDir;
    }
}
