/*
 * Drives one player-controlled actor: input callbacks store cursor, stick and movement values, and
 * Update turns them into aim, dash and movement each frame, unless the game is finished or paused.
 * Initialize must run before play to apply relics and blessings, set HP, revives and rerolls, and
 * hook the heal and damage counters to the status events. LevelUp alternates between offering
 * main-skill options and a random mix of support and item upgrades, then hands them to the UI.
 * Death either spends a revive or leaves the player downed; in multiplayer the partner standing
 * close fills a timer until MultiplayerRevive brings them back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using ZLinq;

public class Player : Actor
{
    /// <summary>
    /// Indexes the per-player auto-aim setting, picks cyan for index 0 and magenta otherwise, and
    /// picks the partner in DeathUpdate (0 looks at 1, any other value at 0).
    /// </summary>
    public int playerIndex;
    public Character character;
    public bool autoAim;
    public int currentRerolls;
    public LayerMask xpLayer;
    public float collectRadius = 2f;
    public Transform seta;
    /// <summary>
    /// Cached from seta in Start; tinted yellow while auto-aim is on and white otherwise.
    /// </summary>
    SpriteRenderer setaRenderer;
    public ParticleSystem healParticle;
    /// <summary>
    /// Flipped on every LevelUp. Starting false, the first level-up sets it true and offers
    /// main-skill options, and the second sets it false and offers the support and item pool.
    /// </summary>
    public bool skillLevel;

    public List<PassiveUpgrade> passiveUpgrades = new List<PassiveUpgrade>();
    public List<Upgrade> upgradesAvaiable = new List<Upgrade>();
    /// <summary>
    /// Last non-zero stick direction, normalized, so joystick aim holds its heading when the stick
    /// is released.
    /// </summary>
    Vector2 ultimaDirecao = Vector2.one.normalized;
    public float damageTaken;
    public float healed;
    public SpriteRenderer setaMini;

    [Header("Death")]
    public GameObject deathObject;
    public GameObject deathObjectTimer;
    public ParticleSystem ParticleSystem;
    public ParticleSystem CompleteParticleSystem;
    /// <summary>
    /// Revive progress in seconds, filled only in DeathUpdate while the partner is close.
    /// </summary>
    public float deathTimer;
    /// <summary>
    /// Raised by 5 on each downed Death before the timer starts, so the first downed state needs 35
    /// and the next 40.
    /// </summary>
    public float deathTimeToRevive = 30;

    [Header("New Input")]
    public Vector3 cursorMousePosicao;
    public Vector2 joystickAimDir;
    public PlayerInput playerInput;
    public InputType playerInputType;
    public UnityEvent onStartPress;
    public UnityEvent onSquarePress;
    public UnityEvent onDashPress;

    [Header("Dash")]
    public bool playerDashing;

    public List<ParticleSystem> dashParticles = new List<ParticleSystem>();

    public bool canDash;
    /// <summary>
    /// Seconds since the last dash, capped in effect at DashCooldown because DashUpdate stops
    /// adding once it is reached.
    /// </summary>
    public float dashCounter;

    /// <summary>
    /// When above 0 it is multiplied by DashTime and replaces the stat jumpHeight.
    /// </summary>
    public float customDashHeight;

    public UnityEvent<DashJumpSkillParams> onBeforeDash;
    public UnityEvent<DashJumpSkillParams,Player> onAfterDash;

    public UnityEvent<Enemy> onDashCollision;
    public UnityEvent<Player> onReroll;
    public UnityEvent<Player> onAddReroll;

    public CooldownBar dashCdBar;

    [Header("Lvl Up")]
    public LvlUp lvlUpUI;
    public UnityEvent onNewPlayerSkillLevel;

    [Header("Events")]
    public CanvasGroup eventCanvasGroup;
    public TextMeshProUGUI eventProgressDisplay;
    public float eventProgressShowDuration = 3;

    public bool surfing;
    public UnityEvent<PassiveUpgrade> onUpdateUpgrades;
    public UnityEvent onNewSupport;
    public UnityEvent onRevive;


    void Awake()
    {
    }



    public override void Start()
    {
        // seta must be assigned. The event display starts hidden until ShowEventProgress fades it
        // in.
        setaRenderer = seta.GetComponent<SpriteRenderer>();
        eventCanvasGroup.alpha = 0;
        base.Start();


        // Item pickup scan runs every 0.1 s after a 1 s delay, separate from the frame loop.
        InvokeRepeating(nameof(CollectXP), 1, .1f);
        StartCoroutine(LifeRegenCorou());
        // Set after base.Start, so the value left in place is 0.
        team = 0;
    }

    public IEnumerator LifeRegenCorou()
    {
        while (true)
        {
            // The wait time is read again on every loop, so a changed HpRegenTime takes effect
            // from the next cycle. The loop keeps ticking while dead and only skips the heal.
            yield return new WaitForSeconds(status.status.HpRegenTime.Value);
            if (status.status.HpRegen.Value > 0)
            {
                if (!status.IsDead()) Heal(status.status.HpRegen.Value);
            }
        }
    }

    public void OnControlsChanged(PlayerInput input)
    {
        string currentControlScheme = input.currentControlScheme;
        // Any scheme other than "Keyboard" counts as joystick, which switches aim to the stick
        // branch of PlayerAimInput.
        playerInputType = currentControlScheme == "Keyboard" ? InputType.KEYBOARD : InputType.JOYSTICK;
    }

    public void Initialize()
    {
        // Clears onGetDamage before adding the damage counter, so calling Initialize again does
        // not stack that listener.
        status.onGetDamage.RemoveAllListeners();

       // Relics and blessings run before HP, revives and rerolls are read from the stats below.
       InitializeRelics();
       InitializeBlessings();

        status.currentHp = status.status.HP.Value;
        status.ChangeHp();
        // The stat is a float and the cast truncates, so 2.7 gives 2 revives.
        status.currentRevives = (int)status.status.Revive.Value;

        status.onHeal.AddListener(value =>
        {
            healParticle.Play();
            healed += value;
        });
        status.onGetDamage.AddListener((value, actor) => damageTaken += value);
        // Starts the dash counter at 10 so the first dash is ready at once for any cooldown of 10
        // seconds or less.
        dashCounter = 10;
        currentRerolls = (int)status.status.Rerolls.Value;
    }

    public void Reroll()
    {
        SaveManager.AddInt("UsedRerolls");
        // The usage stat is saved even when no rerolls are left, and the count is clamped so it
        // never goes below 0.
        currentRerolls--;
        if (currentRerolls < 0) currentRerolls = 0;
        onReroll?.Invoke(this);
    }

    public void TurnArrowAndOutline()
    {
        // Toggles from the arrow's current active state, and the outline enable flag follows the
        // same value.
        bool show = !setaMini.gameObject.activeSelf;
        setaMini.gameObject.SetActive(show);

        Color color = (playerIndex == 0) ? Color.cyan : Color.magenta;
        setaMini.color = color;

        spriteMaterial.SetFloat("_EnablePixelOutline", show ? 1f : 0f);

        if (show) spriteMaterial.SetColor("_PixelOutlineColor", color);

    }

    /// <summary>
    /// Unlike TurnArrowAndOutline, this drives the outline width, and it sets the arrow color even
    /// when hiding it.
    /// </summary>
    public void InitializeSetaMini(bool active, Color color)
    {
        setaMini.gameObject.SetActive(active);
        setaMini.color = color;
        if (!active) spriteMaterial.SetFloat("_PixelOutlineWidth", 0);
        else
        {
            spriteMaterial.SetFloat("_PixelOutlineWidth", 1);
            spriteMaterial.SetColor("_PixelOutlineColor",color);
        }
    }


    public bool AutoAim()
    {
        return Singleton<SettingsManager>.Instance.autoAim[playerIndex];
    }

    public void OnAutoAimPress(InputAction.CallbackContext context)
    {
       if(context.performed) Singleton<SettingsManager>.Instance.ChangeAutoAim(playerIndex);
        
    }

    public void OnDashPress(InputAction.CallbackContext context)
    {
        // Fires on every callback phase, even while paused or on cooldown, before any of the
        // checks below.
        onDashPress?.Invoke();
        if (Singleton<SettingsManager>.Instance.isPaused) return;
        // A dash needs the performed phase, a cooldown that DashUpdate has marked ready, and no
        // dash already running in currentDash.
        if (context.performed && canDash && currentDash == null)
        {
            DashJumpSkillParams dashJumpSkillParams = new DashJumpSkillParams()
            {
                dashForce = status.status.DashForce.Value,
                dashTime = status.status.DashTime.Value,
                dashInvulTime = status.status.DashInvulTime.Value,
                jumpHeight = customDashHeight > 0 ? customDashHeight * status.status.DashTime.Value : status.status.jumpHeight,            };


            // Listeners get the params object before DashJumpSkill receives it.
            onBeforeDash?.Invoke(dashJumpSkillParams);

            DashJumpSkill(dashJumpSkillParams);
            StartCoroutine(DashVisual(dashJumpSkillParams));
            Ivulnerability(status.status.DashInvulTime.Value);
            spriteTrailGenerator.SetupAndStart(status.status.dashTrailColor, status.status.DashTime.Value, .05f, .6f, rend, false);
            
       

            // Resets the cooldown. DashUpdate counts it back up and hides the bar once it reaches
            // DashCooldown.
            dashCounter = 0;

            playerDashing = true;

            // playerDashing stays true for dashTime, the window in which OnTriggerEnter2D reports
            // enemy hits. The tween timer then fires onAfterDash and clears the flag.
            DOVirtual.DelayedCall(dashJumpSkillParams.dashTime, () =>
            {
                onAfterDash?.Invoke(dashJumpSkillParams,this);
                playerDashing = false;
            });

            SaveManager.AddInt("DashCount");
        }
    }

    public IEnumerator DashVisual(DashJumpSkillParams dashJumpSkillParams)
    {
        spriteMaterial.SetFloat("_StrongTintFade",.3f);
        // The tint fades from 0.3 to 0 over dashTime plus 0.3 s, so it outlasts the dash by 0.3 s.
        // The wait after it does nothing further.
        spriteMaterial.DOFloat(0, "_StrongTintFade", (dashJumpSkillParams.dashTime + .3f));
        yield return new WaitForSeconds(dashJumpSkillParams.dashTime);

    }

    public void OnStartPress(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            onStartPress?.Invoke();
            Singleton<UIManager>.Instance.StartButton(this);
        }
    }

    public void TryPause()
    {
        // Unlike OnStartPress, this only calls StartButton when not already paused, so it can open
        // the pause but never toggle it off.
        if (!Singleton<SettingsManager>.Instance.isPaused) Singleton<UIManager>.Instance.StartButton(this);
    }

    public void OnSelectPress(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            Singleton<UIManager>.Instance.SelectButtonPress(this);
        }
    }
    public void OnSquarePress(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            onSquarePress?.Invoke();
        }
    }

    public void OnMouse(InputAction.CallbackContext context)
    {
        cursorMousePosicao = context.ReadValue<Vector2>();
        // Without a main camera the value stays in screen pixels.
        if (Camera.main) cursorMousePosicao = Camera.main.ScreenToWorldPoint(cursorMousePosicao);
        // Matching z keeps the cursor minus center vector in PlayerAimInput flat on the 2D plane.
        cursorMousePosicao.z = transform.position.z;
    }


    public void OnPlayerMove(InputAction.CallbackContext context)
    {
        SetMovingDir(context.ReadValue<Vector2>());
    }

    public void OnPlayerMoveDir(InputAction.CallbackContext context)
    {
        joystickAimDir = context.ReadValue<Vector2>();
    }

    public override void Update()
    {
        // A finished game or a pause stops all per-frame logic, including base.Update. A dead
        // player runs only DeathUpdate.
        if(Singleton<GameManager>.Instance.gameFinished) return;

        if (Singleton<SettingsManager>.Instance.isPaused) return;
        if (dead)
        {
            DeathUpdate();
            return;
        }

        DashUpdate();
        PlayerAimInput();
        base.Update();
        // While surfing, movement and aim are pinned to the last movement direction and the walk
        // animation is cleared. LateUpdate repeats this after every Update has run, so it wins
        // over changes made earlier in the frame.
        if (surfing)
        {
            SetMovingDir(lastMovimentDir);
            SetAimDir(lastMovimentDir);
            anim.SetBool("Walk", false);
        }
    }

    private void LateUpdate()
    {
        if (surfing)
        {
            SetMovingDir(lastMovimentDir);
            SetAimDir(lastMovimentDir);
            anim.SetBool("Walk", false);
        }
    }

    public void DashUpdate()
    {
        // Recomputed each frame. With counter 1.5 and cooldown 3 the bar shows 0.5, and the bar
        // hides once the counter reaches the cooldown.
        canDash = dashCounter >= status.status.DashCooldown.Value;
        dashCdBar.gameObject.SetActive(!canDash);
        dashCdBar.UpdateValue(dashCounter / status.status.DashCooldown.Value);
        if (canDash) return;
        dashCounter += Time.deltaTime;
    }

    void PlayerAimInput()
    {
        // The per-player setting in SettingsManager decides the mode, not the autoAim field.
        if (Singleton<SettingsManager>.Instance.autoAim[playerIndex])
        {
            setaRenderer.color = Color.yellow;
            Enemy nearEnemy = Singleton<GameManager>.Instance.GetNearestEnemy(100, center.transform.position);
            // With no enemy found, aim and arrow keep last frame's values, and speedSide is not
            // updated because of the early return.
            if (nearEnemy == null)
            {

                return;
            }
            Vector3 dir = (nearEnemy.center.position - center.position);
            // Blends toward the target by deltaTime times 7, about 0.117 per frame at 60 fps, then
            // renormalizes.
            SetAimDir((Vector2.Lerp(aimDir, dir.normalized, Time.deltaTime * 7)).normalized);
            // Atan2(x, y) measures from +Y. For aimDir (1,0) it gives 90°, and a z rotation of
            // -90° turns the arrow's up to the right.
            float angleDirRot = Mathf.Atan2(aimDir.x, aimDir.y) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.Euler(new Vector3(0f, 0f, -angleDirRot));
            centerRot.rotation = rotation;
        }
        else
        {
            setaRenderer.color = Color.white;
            // Mouse aim uses the vector from center to cursor. In joystick mode it is replaced by
            // the last non-zero stick direction.
            Vector3 cusorJoyPosition = cursorMousePosicao - center.position;
            //com qual mover a mira a partir do input

            if (playerInputType == InputType.JOYSTICK)
            {
                if (joystickAimDir != Vector2.zero) ultimaDirecao = joystickAimDir.normalized;
                cusorJoyPosition = ultimaDirecao;
            } 

            // TurnSpeed sets how fast manual aim swings toward its target.
            SetAimDir(Vector2.Lerp(aimDir, cusorJoyPosition.normalized, Time.deltaTime * status.status.TurnSpeed.Value));
            float angleDirRot = Mathf.Atan2(aimDir.x, aimDir.y) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -angleDirRot));
            centerRot.rotation = rotation;
        }

        // -1 when aim and movement point to opposite horizontal sides. Mathf.Sign(0) is 1, so zero
        // movement counts as facing right.
        anim.SetFloat("speedSide", Mathf.Sign(aimDir.x) != Mathf.Sign(movimentDir.x) ? -1 : 1);
    }

    void CollectXP()
    {
        // The radius comes from the PICKUP_RANGE stat, not collectRadius. If both players reach
        // the same item, whichever scans later in the tick becomes its target.
        foreach (Collider2D target in Physics2D.OverlapCircleAll(center.position, status.status.GetStatus(StatusEnum.PICKUP_RANGE).Value, xpLayer))
        {
            Item item = target.GetComponent<Item>();

            if (item != null && item.CanGet()) item.target = this;
        }
    }

    public void LifeRegen()
    {
        if (status.status.HpRegen.Value > 0)
        {
            Heal(status.status.HpRegen.Value);
        }
    }

    public void DeathUpdate()
    {
        // Only multiplayer makes revive progress here, so in single player the downed state has no
        // timer.
        if (!Singleton<DataCarrier>.Instance.isMultiplayer) return;
        float duelTimeReviveMultiplier = 3;
        // sqrMagnitude under 4 means the partner is within 2 units. At a ReviveSpeedMultiplier of
        // 1 the timer fills 3 per second, so the first downed state (35) takes about 11.7 s.
        if ((center.position - Singleton<PlayersManager>.Instance.playerList[playerIndex == 0 ? 1 : 0].center.position).sqrMagnitude < 4)
        {
            deathTimer += Time.deltaTime * duelTimeReviveMultiplier * status.status.ReviveSpeedMultiplier.Value;
            if (!ParticleSystem.isPlaying) ParticleSystem.Play();
        }
        else
        {
            // Leaving the range only stops the particles. Progress already made is kept.
            ParticleSystem.Stop();
        }

        if (deathTimer < 0) deathTimer = 0;
        if (deathTimer >= deathTimeToRevive)
        {
            CompleteParticleSystem.Play();
            MultiplayerRevive();
        }

        // The timer ring grows from scale 0 to 9.12 as progress goes from 0 to full.
        deathObjectTimer.transform.localScale = Vector3.one * 9.12f * (deathTimer / deathTimeToRevive);
    }


    public override void LevelUp()
    {
        base.LevelUp();
        Singleton<AudioManager>.Instance.PlaySfx(6);
        skillLevel = !skillLevel;
        var upgrades = GetUpgrades();
        // Only the list is used. The flag that says whether skill options were chosen is dropped.
        Singleton<UIManager>.Instance.OpenUpgradesMenu(upgrades.Item1, this);
        // Each level-up also gives a 2-second additive speed buff of 0.5 and a heal of
        // HealAtLvlUp.
        StatusBuff(new UpgradeStatInfo() { StackMode = StackMode.Additive, Status = StatusEnum.SPEED, value = .5f, time = 2 });
        Heal(status.status.HealAtLvlUp.Value);
        
    }

    public List<Upgrade> GetSuppsUpgrades()
    {
        List<Upgrade> upgrades = new List<Upgrade>();
        foreach (var item in AdquiredSkills)
        {

            // Only skills below max level qualify. A skill at level 2 of 5 yields a card at level
            // 3, built for the character that DataCarrier returns for the skill's characterIndex.
            if (item.skill.maxLevel - item.skillLevel > 0)
            {
                UpgradeSkill newUpgradeSkill = new UpgradeSkill(Singleton<DataCarrier>.Instance.GetCharacter(item.skill.characterIndex));
                newUpgradeSkill.maxLevel = item.skill.maxLevel;
                newUpgradeSkill.currentLevel = item.skillLevel + 1;
                upgrades.Add(newUpgradeSkill);
            }
        }
        return upgrades;
    }

    public List<Upgrade> GetItensUpgrades()
    {
        List<Upgrade> upgrades = new List<Upgrade>();
        // Reads indexes 0 to 6, so passiveUpgrades must hold at least seven entries.
        for (int i = 0; i < 7; i++)
        {
            if (passiveUpgrades[i].currentLevel < passiveUpgrades[i].maxLevel)
            {
                Upgrade upgrade = passiveUpgrades[i].upgrade;
                // The levels are written onto the referenced Upgrade object itself, so every
                // holder of that reference sees them.
                upgrade.maxLevel = passiveUpgrades[i].maxLevel;
                upgrade.currentLevel = passiveUpgrades[i].currentLevel;
                upgrades.Add(upgrade);
            }

        }
        return upgrades;
    }
    public List<Upgrade> GetElementsUpgrades()
    {
        List<Upgrade> upgrades = new List<Upgrade>();
        // Reads indexes 5 to 9, so the list needs at least ten entries here. Levels are not copied
        // onto these upgrades.
        for (int i = 5; i < 10; i++)
        {
            if (passiveUpgrades[i].currentLevel < passiveUpgrades[i].maxLevel)
            {
                upgrades.Add(passiveUpgrades[i].upgrade);
            }
        }
        return upgrades;
    }


    public (List<Upgrade>, bool) GetUpgrades()
    {
        // Four slots set the menu's size. They are filled, and empty slots are stripped before
        // returning.
        List<Upgrade> upgrades = new List<Upgrade>()
        {
            null,
            null,
            null,
            null,

        };

        List<Upgrade> suppsUpgrades = GetSuppsUpgrades();
        List<Upgrade> itensUpgrades = GetItensUpgrades();


        // Skill options go in slot i for possibility i, so UpgradesPossibilities may hold at most
        // four entries.
        if (skillLevel && !Skills[0].MaxLevel())
        {
            for (int i = 0; i < Skills[0].skill.UpgradeSkillStatsPossibility.UpgradesPossibilities.Count; i++)
            {
                int selectedOption = i;
                UpgradeSkill newUpgradeSkill = ScriptableObject.CreateInstance<UpgradeSkill>();
                newUpgradeSkill.maxLevel = Skills[0].skill.maxLevel;
                newUpgradeSkill.currentLevel = Skills[0].skillLevel + 1;
                newUpgradeSkill.character = character;
                newUpgradeSkill.color = Color.green;
                // Records which possibility this card applies when chosen.
                newUpgradeSkill.selectedOption = selectedOption;
                newUpgradeSkill.skill = Skills[0].skill;

                newUpgradeSkill.upgradeExtraText = Skills[0].skill.UpgradeSkillStatsPossibility.UpgradesPossibilities[i].text;

                upgrades[selectedOption] = newUpgradeSkill;
            }

            // Retorna a lista sem nulls, mesmo sendo menos que 4

            return (upgrades.AsValueEnumerable().Where(item => item != null).ToList(), true);
        }
        else
        {
            // Draws without replacement from supports and then items, so a card can't repeat in
            // one menu unless the same object is in the pool twice. A pool of 2 fills slots 0 and
            // 1 and returns two cards.
            List<Upgrade> upgradesChoices = new List<Upgrade>();
            upgradesChoices.AddRange(suppsUpgrades);
            upgradesChoices.AddRange(itensUpgrades);

            for (int i = 0; i < upgrades.Count; i++)
            {
                if (upgrades[i] == null && upgradesChoices.Count > 0)
                {
                    Upgrade random = upgradesChoices.GetRandomElement();
                    upgradesChoices.Remove(random);
                    upgrades[i] = random;
                }
            }

            // Retorna a lista sem nulls, mesmo sendo menos que 4

            return (upgrades.AsValueEnumerable().Where(item => item != null).ToList(), false);
        }
    }
    
    public override void Damaged(float time)
    {
        base.Damaged(time);
    }

    public override void Protected()
    {
        base.Protected();
        // Adds the player-specific screen effect after the base protect handling.
        Singleton<ScreenEffectsManager>.Instance.PlayerProtect();
    }

    public override bool GetDamage(DamageInfo damageInfo)
    {
        //ESCUDO
        if (!CanGetDamage()) return false;

        // A hit that goes through while unprotected gives a speed buff of SpeedAtGetDamage for as
        // long as the invulnerability lasts.
        if (!protect) StatusBuff(new UpgradeStatInfo() { StackMode = StackMode.Additive, Status = StatusEnum.SPEED, value = status.status.SpeedAtGetDamage.Value, time = status.status.IvulnerabilityTime.Value });
        //DANO
        base.GetDamage(damageInfo);
        // After the base applies damage, the source is credited in statistics, text and screen
        // effects play, and invulnerability starts. The return value says whether the player is
        // now dead.
        Singleton<StatisticsManager>.Instance.UpdateEnemyDamage(damageInfo.damageOwnerInfo, damageInfo.damage);
        Singleton<DamageTextManager>.Instance.SpawnCombatPlayerText(damageInfo, this);
        Singleton<ScreenEffectsManager>.Instance.PlayerDamage();
        Ivulnerability(status.status.IvulnerabilityTime.Value);
        return status.IsDead();
    }

    public override bool GetTrueDamage(DamageInfo damageInfo)
    {
        // True damage only shows the text and delegates, with no speed buff or added
        // invulnerability here.
        Singleton<DamageTextManager>.Instance.SpawnCombatPlayerText(damageInfo, this);
        return base.GetTrueDamage(damageInfo);
    }


    public override bool GetTrueDamage(DamageInfo damageInfo, float customTime)
    {
        Singleton<DamageTextManager>.Instance.SpawnCombatPlayerText(damageInfo, this);
        return base.GetTrueDamage(damageInfo, customTime);
    }

    public override void Death(bool canRevive = true)
    {
        // A revive is spent only when one is left and canRevive is true. Passing false forces the
        // downed state even with revives remaining.
        if (status.currentRevives > 0 & canRevive)
        {

            onRevive?.Invoke();
            Revive();
        }
        else
        {
            // As Actor.Death, which this override does not call: PlayerDeath counts the dead.
            dead = true;
            anim.speed = 0;
            rb.isKinematic = true;
            rb.linearVelocity = Vector2.zero;
            deathObject.SetActive(true);
            // With a single player, children 2 and 3 of the death object stay hidden.
            if (Singleton<PlayersManager>.Instance.playerList.Count == 1)
            {
                deathObject.transform.GetChild(2).gameObject.SetActive(false);
                deathObject.transform.GetChild(3).gameObject.SetActive(false);
            }

            // The death object pops in from zero to full scale over 0.4 s.
            deathObject.transform.localScale = Vector3.zero;
            deathObject.transform.DOScale(Vector3.one, .4f);
            deathTimer = 0;
            deathTimeToRevive += 5;
            Singleton<PlayersManager>.Instance.PlayerDeath(this);
        }
    }

    public void MultiplayerRevive()
    {
        deathObject.SetActive(false);
        // HP is zeroed, then healed by 25% truncated, so 150 max HP gives 37. Unlike Revive, this
        // spends no revive count.
        status.currentHp = 0;
        status.Heal((int)(status.status.HP.Value * .25f));
        rb.isKinematic = false;

        StatusBuff(new UpgradeStatInfo() { StackMode = StackMode.Additive, Status = StatusEnum.SPEED, value = 2, time = 2 });
        Ivulnerability(2);
        // Stops tweens on the transform and restores the sprite to its initial scale, so the punch
        // starts from the base size.
        DOTween.Kill(transform);
        rend.transform.localScale = initialScale;
        rend.transform.DOPunchScale(new Vector3(.3f, .3f), 0.15f, 10);
        anim.speed = 1;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Reports only living enemies, and only during the dash window.
        if (!playerDashing) return;
        if (collision.gameObject.TryGetComponent(out Enemy enemy) && !enemy.status.IsDead())
            onDashCollision?.Invoke(enemy);
    }

    public void Revive()
    {
        status.currentHp = 0;
        status.currentRevives--;
        status.Heal((int)(status.status.HP.Value * .25f));
        rb.isKinematic = false;

        StatusBuff(new UpgradeStatInfo() { StackMode = StackMode.Additive, Status = StatusEnum.SPEED, value = 2, time = 2 });
        // Gives 6 s of invulnerability, against 2 s in MultiplayerRevive. The pooled effect is
        // parented to center so it follows the player.
        Ivulnerability(6);
        var spawn = SimplePool.Spawn(Resources.Load<GameObject>("Revive"),center.position,Quaternion.identity);
        spawn.transform.SetParent(center);
        DOTween.Kill(transform);
        rend.transform.localScale = initialScale;
        rend.transform.DOPunchScale(new Vector3(.3f, .3f), 0.15f, 10);
        anim.speed = 1;
    }

    public void InitializeRelics()
    {
        // Takes DataCarrier's relic collection as this actor's relics and skips null entries.
        relics = Singleton<DataCarrier>.Instance.relics;
        foreach (var item in relics)
        {
            if (item != null) item.ApplyRelic(this);
        }
    }

    public void InitializeBlessings()
    {
        foreach (var item in Singleton<DataCarrier>.Instance.characterInfo.blessings)
        {
            if (item != null) item.ApplyBlessing(this);
        }
    }

    public void StartSurfing(MoveWithForceParams surfParams)
    {
        myMoviment.enabled = false;
        // Each call adds a new ForceMoviment, and EndSurfing removes only the one GetComponent
        // finds, so starts and ends must pair up. The normal movement component stays off until
        // then.
        ForceMoviment forceMoviment = gameObject.AddComponent<ForceMoviment>();
        forceMoviment.speedMultiplier = surfParams.SpeedMultiplier;
        forceMoviment.minAcceleration = surfParams.minAcceleration;
        forceMoviment.maxAcceleration = surfParams.maxAcceleration;
        forceMoviment.maxSpeed = surfParams.maxSpeed;
        surfing = true;
        Ivulnerability(5);
    }

    public void EndSurfing()
    {
        myMoviment.enabled = true;
        ForceMoviment forceMoviment = GetComponent<ForceMoviment>();
        if (forceMoviment != null) Destroy(forceMoviment);
        myMoviment.enabled = true;
        surfing = false;
        // Clears walk so the animator doesn't stay in the walking state after surfing.
        walk = false;
    }

    public override Character GetCharacter()
    {
        return character;
    }

    public void ShowEventProgress(string s)
    {
        // Identical text returns early, so repeated progress updates don't restart the pop and
        // fade.
        if (eventProgressDisplay.text == s) return;
        eventProgressDisplay.text = s;
        eventCanvasGroup.DOKill();
        eventCanvasGroup.transform.localScale = Vector3.one;
        eventCanvasGroup.transform.DOPunchScale(Vector3.one * .1f, .2f, 1);
        eventCanvasGroup.alpha = 1;
        // The display stays fully visible for eventProgressShowDuration, then fades out over 0.25
        // s.
        eventCanvasGroup.DOFade(0, .25f).SetEase(Ease.Linear).SetDelay(eventProgressShowDuration);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Draws the PICKUP_RANGE radius that CollectXP uses, and needs status set even in the
        // editor.
        Gizmos.DrawWireSphere(center.position, status.status.GetStatus(StatusEnum.PICKUP_RANGE).Value);
    }

    public void SetMoney(int value)
    {
        if (value == 0) return;
        Singleton<DamageTextManager>.Instance.SpawnMoneyText(value, this);
        // Zero is ignored. A negative amount is passed to RemoveCoins as is, still negative.
        if (value > 0) Singleton<DataCarrier>.Instance.AddCoins(value);
        else Singleton<DataCarrier>.Instance.RemoveCoins(value);
    }

    public void AddReroll(int value)
    {
        // Not clamped, so a negative value lowers the count. The event fires in every case.
        currentRerolls += value;
        onAddReroll?.Invoke(this);
    }

}
