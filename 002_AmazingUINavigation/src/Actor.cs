using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of every creature on the field. InitializeCreature sets it up from actorInfo: a cloned
/// status, its movement component, visuals and skills. Own skills fire on their cooldowns from one
/// coroutine each; support and relic skills are ticked in Update. Damage goes through invulnerability
/// and protection before reaching the status.
/// </summary>
public class Actor : MonoBehaviour
{
    [Header("Info")]
    public PokemonScriptable actorInfo;
    public ActorStatus status;
    public int team;
    public bool boss;
    public bool npc;

    [Header("State")]
    public bool dead;
    public bool walk;
    public bool protect;
    public bool ivulnerable;
    public bool damaged;
    public bool confused;
    public bool paralyzed;
    public bool burned;
    public bool lockAim;
    public bool lockMovimentInput;
    public bool adquiredSkillsBlock;

    [Header("Moviment")]
    public Vector2 aimDir;
    public Vector2 movimentDir;
    public Vector2 lastMovimentDir = Vector2.down;
    public Moviment myMoviment;
    public Coroutine currentDash;

    [Header("References")]
    public Transform center;
    public Transform centerRot;
    public Transform shadow;
    public SpriteRenderer shadowRend;
    public Color shadowColor = new Color(0, 0, 0, 0.4f);
    public SpriteRenderer rend;
    public Material spriteMaterial;
    public Animator anim;
    public Rigidbody2D rb;
    public Collider2D col;
    public Vector3 initialScale = Vector3.one;
    public SpriteTrailGenerator spriteTrailGenerator;
    public List<GameObject> visuals = new List<GameObject>();
    public List<MarkerBehaviour> markers = new List<MarkerBehaviour>();

    [Header("Skills")]
    public List<SkillStruct> Skills = new List<SkillStruct>();
    public List<SkillStruct> AdquiredSkills = new List<SkillStruct>();
    public List<SkillStruct> RelicSkills = new List<SkillStruct>();
    public List<Relic> relics = new List<Relic>();

    [Header("Events")]
    public UnityEvent<DamageInfo> onGetDamage = new UnityEvent<DamageInfo>();
    public UnityEvent<float, Actor> onHeal = new UnityEvent<float, Actor>();
    public UnityEvent<Actor> onDeath = new UnityEvent<Actor>();
    public UnityEvent<DamageInfo, Projectile> OnBeforeCauseDamage = new UnityEvent<DamageInfo, Projectile>();
    public UnityEvent<DamageInfo, Projectile> OnAfterCauseDamage = new UnityEvent<DamageInfo, Projectile>();
    public UnityEvent<List<Marker>, Projectile> OnBeforeCauseMarker = new UnityEvent<List<Marker>, Projectile>();
    public UnityEvent<DamageInfo, Actor> OnKill = new UnityEvent<DamageInfo, Actor>();
    public UnityEvent<SkillStruct, Actor> OnUseMainSkill = new UnityEvent<SkillStruct, Actor>();
    public UnityEvent<SkillStruct, Actor> OnUseSkill = new UnityEvent<SkillStruct, Actor>();
    public UnityEvent<SkillStruct, Actor> OnUseSupportSkill = new UnityEvent<SkillStruct, Actor>();
    public UnityEvent<Support> OnStartSupportSkill = new UnityEvent<Support>();
    public Action onUpdateSkills;
    public event Action<Actor> onProtect;
    public event Action onRepositioning;

    // Ends of the timed states, in scaled time, so a pause stops them too.
    float ivulnerableUntil, damagedUntil, lockAimUntil, lockMoveUntil, skillLockUntil;
    bool facingRight, facingDown;
    Vector3 visualBasePosition;
    bool visualBaseSet;
    Vector3 shadowBaseScale = Vector3.one;
    Tween jumpTween;
    Tween damagedTween;
    ActorStatus boundStatus;
    SkillStruct previousRandomSkill;

    public virtual void Start()
    {
        InitializeComponents();
    }

    public virtual void Update()
    {
        if (status == null) return;
        RefreshTimers();
        AnimatorUpdate();
        // Facing follows the aim; while the aim is locked LookAt calls keep their facing.
        if (!lockAim) LookAt(aimDir);
        SpecialEffectsUpdate();
        SupportAndRelicSkillsUpdate();
    }

    /// <summary>
    /// Blinks the sprite while invulnerable.
    /// </summary>
    public virtual void SpecialEffectsUpdate()
    {
        if (rend == null) return;
        if (ivulnerable && !dead)
        {
            rend.enabled = Mathf.FloorToInt(Time.time / 0.08f) % 2 == 0;
        }
    }

    #region Initialization

    /// <summary>
    /// Finds the components the prefab did not assign. Safe to call more than once.
    /// </summary>
    public void InitializeComponents()
    {
        if (!rb) rb = GetComponent<Rigidbody2D>();
        if (!col) col = GetComponent<Collider2D>();
        if (!anim) anim = GetComponentInChildren<Animator>();
        if (!rend) rend = GetComponentInChildren<SpriteRenderer>();
        if (!center) center = transform;
        if (!centerRot) centerRot = center;
        if (!spriteTrailGenerator) spriteTrailGenerator = GetComponentInChildren<SpriteTrailGenerator>();
        if (shadow && !shadowRend) shadowRend = shadow.GetComponent<SpriteRenderer>();
        if (rend)
        {
            if (!spriteMaterial) spriteMaterial = rend.material;
            if (!visualBaseSet)
            {
                visualBasePosition = rend.transform.localPosition;
                initialScale = rend.transform.localScale;
                visualBaseSet = true;
            }
        }
    }

    /// <summary>
    /// Sets the actor up from actorInfo for a new life: status cloned from the asset at full HP,
    /// movement component, collider, shadow and skin, then skills and start actions. Pooled actors
    /// run it on every spawn.
    /// </summary>
    public virtual void InitializeCreature()
    {
        InitializeComponents();
        StopTimedStates();
        if (rb) rb.linearVelocity = Vector2.zero;
        actorInfo.AddMovimentScript(this);

        BindStatus((ActorStatus)actorInfo.status.Clone());
        status.status.Initialize();
        status.currentHp = status.status.HP.Value;
        status.currentRevives = (int)status.status.Revive.Value;

        dead = false;
        protect = false;
        confused = false;
        paralyzed = false;
        burned = false;
        adquiredSkillsBlock = false;
        movimentDir = Vector2.zero;
        markers.Clear();
        visuals.RemoveAll(v => v == null);

        gameObject.layer = status.GetLayer(this);
        if (col)
        {
            col.enabled = true;
            CircleCollider2D circle = col as CircleCollider2D;
            if (circle)
            {
                circle.radius = status.radius;
                circle.offset = status.offset;
            }
        }
        if (center && center != transform) center.localPosition = status.centerPosition;

        if (shadow)
        {
            shadow.localPosition = status.shadowPosition;
            shadow.localScale = status.shadowScale;
            shadowBaseScale = status.shadowScale;
        }
        if (shadowRend)
        {
            shadowRend.color = shadowColor;
            if (status.shadowSprite != null) shadowRend.sprite = status.shadowSprite;
        }
        if (anim)
        {
            if (actorInfo.skins.Count > actorInfo.currentSkin) anim.runtimeAnimatorController = actorInfo.skins[actorInfo.currentSkin];
            else if (actorInfo.controllerController != null) anim.runtimeAnimatorController = actorInfo.controllerController;
        }
        ResetTransform();
        if (rend)
        {
            rend.DOKill();
            rend.enabled = true;
            rend.color = Color.white;
        }

        foreach (SkillStruct skill in Skills)
        {
            if (skill.skillCorou != null) StopCoroutine(skill.skillCorou);
        }
        Skills.Clear();
        InitializeSkills();
        ReadActions(status.OnStartActions);
    }

    /// <summary>
    /// Fills Skills from the status and starts each one on its cooldown; random-time and start
    /// skills are started too. With maxLevel every skill starts at its max level.
    /// </summary>
    public virtual void InitializeSkills(bool maxLevel = false)
    {
        foreach (SkillStruct item in status.GetSkills())
        {
            if (item == null || item.skill == null) continue;
            SkillStruct skill = (SkillStruct)SkillContains(item).Clone();
            skill.timer = 0;
            if (maxLevel) skill.skillLevel = skill.skill.maxLevel;
            Skills.Add(skill);
        }
        RecalculateCds();

        if (status.randomSkill)
        {
            StartCoroutine(RandomSkillCoroutine());
        }
        else if (status.updateSkills)
        {
            for (int i = 0; i < Skills.Count; i++)
            {
                Skills[i].skillCorou = StartCoroutine(SkillCoroutine(Skills[i], i == 0));
            }
        }

        foreach (SkillStruct item in status.randomTimeSkills)
        {
            if (item != null && item.skill != null) StartCoroutine(RandomTimeSkillCoroutine((SkillStruct)item.Clone()));
        }
        foreach (SkillStruct item in status.startSkills)
        {
            if (item != null && item.skill != null) NewAttack((SkillStruct)item.Clone());
        }
        onUpdateSkills?.Invoke();
    }

    /// <summary>
    /// Adds a support skill to the actor, or raises the level of the one it already holds.
    /// </summary>
    public void InitializeAdiquiredSkill(SkillStruct skill)
    {
        if (skill == null || skill.skill == null) return;
        SkillStruct owned = AdquiredSkills.Find(s => s.skill == skill.skill);
        if (owned != null)
        {
            if (!owned.MaxLevel()) owned.skillLevel++;
        }
        else
        {
            skill.timer = 0;
            AdquiredSkills.Add(skill);
        }
        RecalculateCds();
        onUpdateSkills?.Invoke();
        if (this is Player player) player.onNewSupport?.Invoke();
    }

    void BindStatus(ActorStatus newStatus)
    {
        if (boundStatus != null) boundStatus.onChangeHp -= OnChangeHp;
        status = newStatus;
        boundStatus = newStatus;
        // Keeps dead in step with HP, so a heal that revives clears it.
        status.onChangeHp += OnChangeHp;
    }

    void OnChangeHp()
    {
        dead = status.IsDead();
    }

    public virtual Character GetCharacter()
    {
        Actor owner = GetOwner();
        return owner != this ? owner.GetCharacter() : null;
    }

    /// <summary>
    /// The actor that controls this one; supports return the player they fight for.
    /// </summary>
    public virtual Actor GetOwner()
    {
        return this;
    }

    #endregion

    #region Damage and health

    public bool CanGetDamage()
    {
        RefreshTimers();
        return !ivulnerable && !dead && status != null && !status.IsDead();
    }

    /// <summary>
    /// Damage from hits. Blocked while invulnerable or dead; a protected actor takes nothing and
    /// raises Protected. Otherwise the damage is scaled by DamageReceivedMultiplier, reduced by
    /// Armor and written back to damageInfo. Returns true when the hit kills.
    /// </summary>
    public virtual bool GetDamage(DamageInfo damageInfo)
    {
        if (!CanGetDamage()) return false;
        damageInfo.target = this;
        if (protect)
        {
            damageInfo.damage = 0;
            Protected();
            return false;
        }

        Status stats = status.status;
        damageInfo.damage = Mathf.Max(0, damageInfo.damage * stats.DamageReceivedMultiplier.Value - stats.Armor.Value);
        ApplyDamage(damageInfo, stats.IvulnerabilityTime.Value);
        return status.IsDead();
    }

    /// <summary>
    /// Damage that ignores invulnerability, protection and armor (burn, poison, executions).
    /// </summary>
    public virtual bool GetTrueDamage(DamageInfo damageInfo)
    {
        return TrueDamage(damageInfo, status.status.IvulnerabilityTime.Value);
    }

    /// <summary>
    /// As GetTrueDamage, with customTime as the length of the damaged state.
    /// </summary>
    public virtual bool GetTrueDamage(DamageInfo damageInfo, float customTime)
    {
        return TrueDamage(damageInfo, customTime);
    }

    bool TrueDamage(DamageInfo damageInfo, float time)
    {
        if (status == null) return false;
        damageInfo.target = this;
        ApplyDamage(damageInfo, time);
        return status.IsDead();
    }

    void ApplyDamage(DamageInfo damageInfo, float damagedTime)
    {
        bool wasDead = dead || status.IsDead();
        status.Damage(damageInfo.damage, this);
        onGetDamage?.Invoke(damageInfo);
        if (!status.IsDead())
        {
            Damaged(damagedTime);
        }
        else if (!wasDead)
        {
            dead = true;
            // A hit during the invulnerability blink must not leave the sprite hidden.
            if (rend) rend.enabled = true;
            Death();
        }
    }

    /// <summary>
    /// Flashes the sprite and keeps the damaged state for time seconds.
    /// </summary>
    public virtual void Damaged(float time)
    {
        damaged = true;
        damagedUntil = Mathf.Max(damagedUntil, Time.time + time);
        if (spriteMaterial != null)
        {
            damagedTween?.Kill();
            spriteMaterial.SetFloat("_StrongTintFade", 1);
            damagedTween = spriteMaterial.DOFloat(0, "_StrongTintFade", Mathf.Max(0.1f, time));
        }
    }

    public virtual void Protected()
    {
        onProtect?.Invoke(this);
    }

    /// <summary>
    /// Marks the actor dead, stops its skills, clears its markers, fires its death skills (by the
    /// status' chance) and raises onDeath. Subclasses play the death itself.
    /// </summary>
    public virtual void Death(bool canRevive = true)
    {
        dead = true;
        damagedTween?.Kill();
        foreach (SkillStruct skill in Skills)
        {
            if (skill.skillCorou != null)
            {
                StopCoroutine(skill.skillCorou);
                skill.skillCorou = null;
            }
        }
        foreach (MarkerBehaviour marker in new List<MarkerBehaviour>(markers))
        {
            marker.RemoveMarker(this);
        }
        if (rb) rb.linearVelocity = Vector2.zero;

        if (status.onDeathSkills.Count > 0 && Utils.RandomChance(status.onDeathActivationChance))
        {
            // Run by the GameManager, so they go on after the dying actor stops its coroutines.
            MonoBehaviour runner = Singleton<GameManager>.Instance != null ? (MonoBehaviour)Singleton<GameManager>.Instance : this;
            foreach (SkillStruct skill in status.onDeathSkills)
            {
                if (skill != null && skill.skill != null) runner.StartCoroutine(NewAttackCoroutine((SkillStruct)skill.Clone()));
            }
        }
        onDeath?.Invoke(this);
    }

    public virtual void LevelUp()
    {
        status.LevelUp();
    }

    /// <summary>
    /// Heals by value (scaled by HealMultiplier, capped at max HP) and returns what was gained.
    /// The dead are not healed. autoheal picks the smaller text used for regeneration.
    /// </summary>
    public float Heal(float value, bool showText = true, bool autoheal = true)
    {
        if (status == null || status.IsDead()) return 0;
        float healed = status.Heal(value);
        if (showText && healed > 0 && Singleton<DamageTextManager>.Instance != null)
        {
            Singleton<DamageTextManager>.Instance.SpawnHealText(healed, this, autoheal);
        }
        onHeal?.Invoke(healed, this);
        return healed;
    }

    public void SetFullHp()
    {
        status.currentHp = status.status.HP.Value;
        status.ChangeHp();
    }

    public void Ivulnerability(float time)
    {
        ivulnerable = true;
        ivulnerableUntil = Mathf.Max(ivulnerableUntil, Time.time + time);
    }

    #endregion

    #region Skills

    /// <summary>
    /// The entry this actor already holds for the same skill asset, or skill itself.
    /// </summary>
    public SkillStruct SkillContains(SkillStruct skill)
    {
        SkillStruct owned = Skills.Find(s => s.skill == skill.skill);
        if (owned == null) owned = AdquiredSkills.Find(s => s.skill == skill.skill);
        if (owned == null) owned = RelicSkills.Find(s => s.skill == skill.skill);
        return owned ?? skill;
    }

    /// <summary>
    /// Cooldowns shrink with CooldownReduction: 0.2 gives 80% of each skill's cooldown, kept between
    /// 10% and 200%.
    /// </summary>
    public void RecalculateCds()
    {
        if (status == null) return;
        float multiplier = Mathf.Clamp(1 - status.status.CooldownReduction.Value, 0.1f, 2f);
        foreach (SkillStruct skill in Skills) skill.cooldownMultiplier = multiplier;
        foreach (SkillStruct skill in AdquiredSkills) skill.cooldownMultiplier = multiplier;
        foreach (SkillStruct skill in RelicSkills) skill.cooldownMultiplier = multiplier;
    }

    public void UpdateRelicSkills()
    {
        RecalculateCds();
        onUpdateSkills?.Invoke();
    }

    /// <summary>
    /// Starts one attack with skill. A secondary attack (a follow-up or a copy) does not count as a
    /// use of the skill.
    /// </summary>
    public void NewAttack(SkillStruct skill, bool isSecondary = false)
    {
        if (skill == null || skill.skill == null) return;
        StartCoroutine(NewAttackCoroutine(skill, !isSecondary));
    }

    /// <summary>
    /// Activates the skill GetQuantity times, GetDelayBetween apart, along the current aim. A
    /// primary attack adds one to timesUsed when it ends.
    /// </summary>
    public virtual IEnumerator NewAttackCoroutine(SkillStruct skill, bool primarySkill = false)
    {
        if (skill == null || skill.skill == null) yield break;
        int level = skill.skillLevel;
        int quantity = skill.skill.GetQuantity(level);
        float delay = skill.skill.GetDelayBetween(level);
        Vector2 initialDir = GetAttackDir();
        for (int i = 0; i < quantity; i++)
        {
            skill.skill.Activate(new SkillActivateInfo
            {
                own = this,
                ownInfo = actorInfo,
                initialDir = initialDir,
                dir = GetAttackDir(),
                attackIndex = i,
                attackTimes = quantity,
                skill = skill.skill,
                upgradesIndexes = new List<int>(skill.skill.upgradeIndexes),
                skillLevel = level,
                quantity = quantity,
                timesUsed = skill.timesUsed
            });
            if (i < quantity - 1 && delay > 0) yield return new WaitForSeconds(delay);
        }
        if (primarySkill) skill.timesUsed++;
    }

    Vector2 GetAttackDir()
    {
        if (aimDir != Vector2.zero) return aimDir.normalized;
        if (lastMovimentDir != Vector2.zero) return lastMovimentDir.normalized;
        return Vector2.down;
    }

    bool CanUseSkills()
    {
        if (dead || status == null) return false;
        GameManager gameManager = Singleton<GameManager>.Instance;
        return gameManager == null || !gameManager.gameFinished;
    }

    /// <summary>
    /// Counts the skill's timer up by this frame's time; true when it reached the cooldown, which
    /// starts it again from zero.
    /// </summary>
    bool TickSkill(SkillStruct skill)
    {
        if (skill == null || skill.skill == null || !CanUseSkills()) return false;
        skill.timer += Time.deltaTime;
        if (skill.timer < skill.Cooldown) return false;
        skill.timer = 0;
        return true;
    }

    /// <summary>
    /// One use of a skill: the use events first (listeners may change level or aim), then the
    /// attack, then a copy by the duplication chance of main or support skills.
    /// </summary>
    void UseSkill(SkillStruct skill, bool mainSkill, bool supportSkill)
    {
        OnUseSkill?.Invoke(skill, this);
        if (mainSkill) OnUseMainSkill?.Invoke(skill, this);
        if (supportSkill) OnUseSupportSkill?.Invoke(skill, this);
        NewAttack(skill);

        float duplicationChance = 0;
        if (mainSkill) duplicationChance = status.status.MainSkillDuplicationChance.Value;
        else if (supportSkill) duplicationChance = status.status.SuppSkillDuplicationChance.Value;
        if (Utils.RandomChance(duplicationChance)) NewAttack(skill, true);
    }

    IEnumerator SkillCoroutine(SkillStruct skill, bool mainSkill)
    {
        while (true)
        {
            yield return null;
            if (TickSkill(skill)) UseSkill(skill, mainSkill, false);
        }
    }

    /// <summary>
    /// Random skill mode: every randomSkillminMaxValues seconds one of the skills is used, not the
    /// previous one when dontRepeatPreviousRandom is set.
    /// </summary>
    IEnumerator RandomSkillCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Mathf.Max(0.1f, status.randomSkillminMaxValues.RandomBetween()));
            if (!CanUseSkills() || Skills.Count == 0) continue;
            List<SkillStruct> options = new List<SkillStruct>(Skills);
            if (status.dontRepeatPreviousRandom && options.Count > 1) options.Remove(previousRandomSkill);
            SkillStruct skill = options.GetRandomElement();
            previousRandomSkill = skill;
            UseSkill(skill, skill == Skills[0], false);
        }
    }

    /// <summary>
    /// Uses the skill at random moments: first after firstRandomSkillTime (when set), then after
    /// a random time up to twice its cooldown.
    /// </summary>
    IEnumerator RandomTimeSkillCoroutine(SkillStruct skill)
    {
        float wait = status.firstRandomSkillTime >= 0 ? status.firstRandomSkillTime : UnityEngine.Random.Range(0, skill.Cooldown * 2);
        while (true)
        {
            yield return new WaitForSeconds(wait);
            if (CanUseSkills()) UseSkill(skill, false, false);
            wait = UnityEngine.Random.Range(0, skill.Cooldown * 2);
        }
    }

    /// <summary>
    /// Support skills (unless blocked) and relic skills, whose lists other code edits directly, are
    /// ticked here.
    /// </summary>
    void SupportAndRelicSkillsUpdate()
    {
        if (!adquiredSkillsBlock)
        {
            foreach (SkillStruct skill in AdquiredSkills.ToArray())
            {
                if (TickSkill(skill)) UseSkill(skill, false, true);
            }
        }
        foreach (SkillStruct skill in RelicSkills.ToArray())
        {
            if (TickSkill(skill)) UseSkill(skill, false, false);
        }
    }

    /// <summary>
    /// Runs the actions by step: the actions of one step run together and the next step starts
    /// when they have all ended.
    /// </summary>
    public void ReadActions(List<BaseAction> actions)
    {
        if (actions == null || actions.Count == 0) return;
        StartCoroutine(ReadActionsCoroutine(actions.Where(a => a != null).OrderBy(a => a.step).ToList()));
    }

    IEnumerator ReadActionsCoroutine(List<BaseAction> actions)
    {
        int i = 0;
        while (i < actions.Count)
        {
            int step = actions[i].step;
            int running = 0;
            for (; i < actions.Count && actions[i].step == step; i++)
            {
                running++;
                StartCoroutine(RunAction(actions[i], () => running--));
            }
            while (running > 0) yield return null;
        }
    }

    IEnumerator RunAction(BaseAction action, Action onEnd)
    {
        yield return action.Apply(this);
        onEnd();
    }

    #endregion

    #region Dashes

    /// <summary>
    /// Dashes dashTimes times along the moving direction (the aim when forced or standing), each
    /// after initialTime and followed by endTime, casting the start and end skills. A running dash
    /// is replaced unless the params forbid it.
    /// </summary>
    public void DashJumpSkill(DashJumpSkillParams dashParams)
    {
        if (currentDash != null)
        {
            if (!dashParams.canUseWhileOtherDash) return;
            StopDash();
        }
        currentDash = StartCoroutine(DashJumpCoroutine(dashParams));
    }

    IEnumerator DashJumpCoroutine(DashJumpSkillParams dashParams)
    {
        int jumps = Mathf.Max(1, Mathf.RoundToInt(dashParams.jumpTimes));
        for (int d = 0; d < dashParams.dashTimes; d++)
        {
            if (dashParams.initialTime > 0)
            {
                LockMove(dashParams.initialTime);
                yield return new WaitForSeconds(dashParams.initialTime);
            }

            Vector2 dir = GetDashDir(dashParams.forceAimDir);
            if (dashParams.jumpAngleOffset != 0)
            {
                bool clockwise = dashParams.randomizeJumpAngleSide && UnityEngine.Random.value < 0.5f;
                dir = Utils.RotateVector(dir, dashParams.jumpAngleOffset, clockwise).normalized;
            }
            StartDash(dir, dashParams.lookAtDashPos, dashParams.dashInvulTime, dashParams.ignoreEnemyCollisions, dashParams.onStartSkill, dashParams.skillLevel);

            float jumpTime = dashParams.dashTime / jumps;
            int jumpsDone = 0;
            float elapsed = 0;
            while (elapsed < dashParams.dashTime)
            {
                if (dashParams.jumpHeight > 0 && jumpsDone < jumps && elapsed >= jumpsDone * jumpTime)
                {
                    DoVisualJump(dashParams.jumpHeight, jumpTime);
                    jumpsDone++;
                }
                SetVelocity(dir * dashParams.dashForce);
                elapsed += Time.deltaTime;
                yield return null;
            }

            EndDash(dashParams.ignoreEnemyCollisions, dashParams.onEndSkill, dashParams.skillLevel);
            if (dashParams.endTime > 0)
            {
                LockMove(dashParams.endTime);
                yield return new WaitForSeconds(dashParams.endTime);
            }
        }
        currentDash = null;
    }

    /// <summary>
    /// As DashJumpSkill, with the speed following dashCurve over the dash (times dashMaxSpeed).
    /// </summary>
    public void DashCurveSkill(DashCurveSkillParams dashParams)
    {
        if (currentDash != null)
        {
            if (!dashParams.canUseWhileOtherDash) return;
            StopDash();
        }
        currentDash = StartCoroutine(DashCurveCoroutine(dashParams));
    }

    IEnumerator DashCurveCoroutine(DashCurveSkillParams dashParams)
    {
        for (int d = 0; d < dashParams.dashTimes; d++)
        {
            if (dashParams.initialTime > 0)
            {
                LockMove(dashParams.initialTime);
                yield return new WaitForSeconds(dashParams.initialTime);
            }

            Vector2 dir = GetDashDir(dashParams.forceAimDir);
            StartDash(dir, dashParams.lookAtDashPos, 0, dashParams.ignoreEnemyCollisions, dashParams.onStartSkill, dashParams.skillLevel);

            float elapsed = 0;
            while (elapsed < dashParams.dashDuration)
            {
                float speed = dashParams.dashCurve.Evaluate(elapsed / dashParams.dashDuration) * dashParams.dashMaxSpeed;
                SetVelocity(dir * speed);
                elapsed += Time.deltaTime;
                yield return null;
            }

            EndDash(dashParams.ignoreEnemyCollisions, dashParams.onEndSkill, dashParams.skillLevel);
            if (dashParams.endTime > 0)
            {
                LockMove(dashParams.endTime);
                yield return new WaitForSeconds(dashParams.endTime);
            }
        }
        currentDash = null;
    }

    Vector2 GetDashDir(bool forceAimDir)
    {
        Vector2 dir = forceAimDir || movimentDir == Vector2.zero ? aimDir : movimentDir;
        if (dir == Vector2.zero) dir = lastMovimentDir;
        if (dir == Vector2.zero) dir = Vector2.down;
        return dir.normalized;
    }

    void StartDash(Vector2 dir, bool lookAtDashPos, float invulTime, bool ignoreEnemyCollisions, List<SkillStruct> onStartSkill, int skillLevel)
    {
        if (lookAtDashPos) LookAt(dir);
        if (invulTime > 0) Ivulnerability(invulTime);
        // Without the collider the dash passes through enemies; ResetCollider brings it back.
        if (ignoreEnemyCollisions && col) col.enabled = false;
        lockMovimentInput = true;
        CastDashSkills(onStartSkill, skillLevel);
    }

    void EndDash(bool ignoreEnemyCollisions, List<SkillStruct> onEndSkill, int skillLevel)
    {
        LockRigidbody();
        lockMovimentInput = false;
        if (ignoreEnemyCollisions) ResetCollider();
        CastDashSkills(onEndSkill, skillLevel);
    }

    void CastDashSkills(List<SkillStruct> skills, int skillLevel)
    {
        if (skills == null) return;
        foreach (SkillStruct skill in skills)
        {
            if (skill == null || skill.skill == null) continue;
            skill.skillLevel = skillLevel;
            NewAttack(skill, true);
        }
    }

    void StopDash()
    {
        if (currentDash != null) StopCoroutine(currentDash);
        currentDash = null;
        lockMovimentInput = false;
        ResetCollider();
    }

    /// <summary>
    /// Pushes the actor along direction (pulls it with a negative force), slowing to a stop over
    /// time while its own movement input is locked.
    /// </summary>
    public IEnumerator GrabOrPush(float force, float time, Vector3 direction)
    {
        Vector2 dir = ((Vector2)direction).normalized;
        lockMovimentInput = true;
        float elapsed = 0;
        while (elapsed < time)
        {
            SetVelocity(dir * force * (1 - elapsed / time));
            elapsed += Time.deltaTime;
            yield return null;
        }
        LockRigidbody();
        lockMovimentInput = false;
    }

    #endregion

    #region Markers and buffs

    /// <summary>
    /// The behaviour the actor carries for a marker of the same type, or null.
    /// </summary>
    public MarkerBehaviour HasMarker(Marker marker)
    {
        if (marker == null) return null;
        return markers.Find(m => m.marker != null && m.marker.GetType() == marker.GetType());
    }

    /// <summary>
    /// True when a marker of markerType, or of a type derived from it, is on the actor.
    /// </summary>
    public bool HasTypeMarker(Type markerType)
    {
        return markers.Exists(m => m.marker != null && markerType.IsInstanceOfType(m.marker));
    }

    public UpgradeStatData StatusBuff(UpgradeStatInfo info)
    {
        return StatusBuff(new List<UpgradeStatInfo> { info });
    }

    /// <summary>
    /// Puts each stat change on the status. Changes with a positive time come off by themselves
    /// after it; the returned handle takes them all off at once.
    /// </summary>
    public UpgradeStatData StatusBuff(List<UpgradeStatInfo> infos)
    {
        UpgradeStatData data = new UpgradeStatData(this);
        foreach (UpgradeStatInfo info in infos)
        {
            StatusValue value = status.status.GetStatus(info.Status);
            if (value == null) continue;
            string key = value.AddModifier(info.value, info.StackMode);
            data.Add(info.Status, key);
            if (info.time > 0) StartCoroutine(RemoveBuffAfter(info.Status, key, info.time));
        }
        status.UpdateHp();
        RecalculateCds();
        return data;
    }

    IEnumerator RemoveBuffAfter(StatusEnum stat, string key, float time)
    {
        yield return new WaitForSeconds(time);
        status.status.GetStatus(stat)?.RemoveModifier(key);
        status.UpdateHp();
        RecalculateCds();
    }

    public void SpeedBuff(float value, float time)
    {
        StatusBuff(new UpgradeStatInfo { Status = StatusEnum.SPEED, value = value, StackMode = StackMode.Additive, time = time });
    }

    #endregion

    #region Moviment and aim

    public bool CanMove()
    {
        RefreshTimers();
        float now = Time.time;
        return !dead && !paralyzed && !(status != null && status.lockMov) && now >= lockMoveUntil && now >= skillLockUntil;
    }

    public void SetMovingDir(Vector2 dir)
    {
        movimentDir = dir;
        if (dir != Vector2.zero) lastMovimentDir = dir.normalized;
    }

    public void SetAimDir(Vector2 dir)
    {
        if (lockAim) return;
        aimDir = dir;
    }

    public void SetVelocity(Vector2 velocity)
    {
        if (rb) rb.linearVelocity = velocity;
    }

    public void LockRigidbody()
    {
        if (rb) rb.linearVelocity = Vector2.zero;
    }

    /// <summary>
    /// Turns the sprite toward dir. Small x values are ignored so it does not flicker on vertical
    /// moves; creatures with flipLock never flip.
    /// </summary>
    public void LookAt(Vector2 dir)
    {
        if (rend && !(actorInfo != null && actorInfo.flipLock))
        {
            if (facingRight && dir.x < -0.1f || !facingRight && dir.x > 0.1f)
            {
                facingRight = !facingRight;
                rend.flipX = facingRight;
            }
        }
        if (dir.y < 0) facingDown = true;
        else if (dir.y > 0) facingDown = false;
    }

    public void LookAndAimAt(Vector2 dir)
    {
        LookAt(dir);
        SetAimDir(dir);
    }

    void AnimatorUpdate()
    {
        walk = movimentDir != Vector2.zero && CanMove();
        if (!anim) return;
        anim.SetFloat("Vertical", facingDown ? -1 : 1);
        anim.SetBool("Walk", walk);
    }

    /// <summary>
    /// Stops moving for time seconds (a longer lock already running is kept); resetVelocity also
    /// stops the body at once.
    /// </summary>
    public void LockMove(float time, bool resetVelocity = false)
    {
        lockMoveUntil = Mathf.Max(lockMoveUntil, Time.time + time);
        if (resetVelocity) LockRigidbody();
    }

    /// <summary>
    /// Stops moving while a skill is cast; kept apart from LockMove so the two do not cut each
    /// other short.
    /// </summary>
    public void SkillLockMove(float time)
    {
        skillLockUntil = Mathf.Max(skillLockUntil, Time.time + time);
    }

    public void LockAim(float time)
    {
        lockAim = true;
        lockAimUntil = Mathf.Max(lockAimUntil, Time.time + time);
    }

    void RefreshTimers()
    {
        float now = Time.time;
        if (ivulnerable && now >= ivulnerableUntil)
        {
            ivulnerable = false;
            if (rend) rend.enabled = true;
        }
        if (damaged && now >= damagedUntil) damaged = false;
        if (lockAim && now >= lockAimUntil) lockAim = false;
    }

    void StopTimedStates()
    {
        ivulnerableUntil = damagedUntil = lockAimUntil = lockMoveUntil = skillLockUntil = 0;
        ivulnerable = false;
        damaged = false;
        lockAim = false;
        lockMovimentInput = false;
        currentDash = null;
    }

    public void OnRepositioning()
    {
        onRepositioning?.Invoke();
    }

    #endregion

    #region Visuals

    /// <summary>
    /// Hops the sprite up by height and back over time (along curve when given, a parabola
    /// otherwise) while the shadow shrinks; the body itself does not move.
    /// </summary>
    public void DoVisualJump(float height = 0.3f, float time = 0.3f, AnimationCurve curve = null)
    {
        InitializeComponents();
        Transform visual = GetVisual();
        if (!visual) return;
        jumpTween?.Kill();
        visual.localPosition = visualBasePosition;
        if (shadow) shadow.localScale = shadowBaseScale;
        jumpTween = DOVirtual.Float(0, 1, time, t =>
        {
            float k = curve != null ? curve.Evaluate(t) : 4 * t * (1 - t);
            visual.localPosition = visualBasePosition + Vector3.up * height * k;
            if (shadow) shadow.localScale = shadowBaseScale * (1 - 0.3f * Mathf.Clamp01(k));
        }).OnComplete(() =>
        {
            visual.localPosition = visualBasePosition;
            if (shadow) shadow.localScale = shadowBaseScale;
        });
    }

    /// <summary>
    /// Puts the sprite back at its resting place, scale and rotation, ending any jump.
    /// </summary>
    public void ResetTransform()
    {
        jumpTween?.Kill();
        if (shadow) shadow.localScale = shadowBaseScale;
        Transform visual = GetVisual();
        if (!visual) return;
        visual.DOKill();
        visual.localPosition = visualBasePosition;
        visual.localScale = initialScale;
        visual.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// The sprite's own transform when it is a child; a sprite on the root moves with the body and
    /// is left alone.
    /// </summary>
    Transform GetVisual()
    {
        return rend && rend.transform != transform ? rend.transform : null;
    }

    /// <summary>
    /// Turns the collider back on and restores the layer the status gives.
    /// </summary>
    public void ResetCollider()
    {
        if (col) col.enabled = true;
        if (status != null) gameObject.layer = status.GetLayer(this);
    }

    #endregion
}
