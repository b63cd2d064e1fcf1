/*
 * Runs map props that charge while players stand in their trigger area and then hand out rewards.
 * Enter and exit triggers keep the list of players inside. Update advances the charge, faster when
 * the bonus applies, and calls Finish when the charge reaches timeToComplete. Finish runs every
 * configured reward against the players still inside, and then Despawn returns the prop to the
 * pool. A coroutine despawns the prop early if nobody charges it for maxIdleTimeBeforeDespawn
 * seconds. OnEnable resets all state, so a pooled prop starts fresh on each spawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base for the rewards a prop hands out. Each subclass calls base.Apply first, so every reward
/// also gives each player in the area a speed buff and short invulnerability.
/// </summary>
[Serializable]
public abstract class ChargeCollectRewardBase
{
    /// <summary>
    /// Distance from the drop point within which XPChargeCollectReward picks a player to receive
    /// the spawned XP. This is separate from the prop's own bonusRange.
    /// </summary>
    public float bonusRange = 0.85f;
    public virtual void Apply(List<Player> playerList, Vector3 position)
    {
        foreach (Player p in playerList)
        {
            p.SpeedBuff(1f, 0.5f);
            p.Ivulnerability(0.5f);
        }
    }
}
[Serializable]
public class XPChargeCollectReward : ChargeCollectRewardBase
{
    public Vector2 xpQuantity;

    public override void Apply(List<Player> playerList, Vector3 position)
    {
        base.Apply(playerList, position);

        // The float overload of Random.Range is truncated by the cast. For example, (3, 6) gives 3
        // to 5, and gives 6 only when the result lands exactly on the upper bound.
        int xpAmount = (int)UnityEngine.Random.Range(xpQuantity.x, xpQuantity.y);

        // Find player close or inside bonusRange

        Player playerCloseToCenter = null;
        // Takes the first player in list order who is within bonusRange. If none is,
        // playerCloseToCenter stays null and the items are just dropped.
        foreach (Player p in playerList)
        {
            if (Vector2.Distance(p.center.position, position) < bonusRange)
            {
                playerCloseToCenter = p;
                break;
            }
        }

        for (int i = 0; i < xpAmount; i++)
        {
            GameObject xpItem = SimplePool.Spawn(Singleton<GameManager>.Instance.GetXPItem(), position, Quaternion.identity);
            // The collider stays off during the jump, so the item has no trigger contacts until it
            // lands. The OnComplete callback turns it back on.
            Collider2D coll2D = xpItem.GetComponent<Collider2D>();
            if (coll2D) coll2D.enabled = false;
            Item itemScript = xpItem.GetComponent<Item>();
            if (itemScript != null)
            {
                // Normalizing the random unit-circle point puts every item on a ring of radius 2
                // around the source.
                Vector2 newPosition = UnityEngine.Random.insideUnitCircle.normalized * 2f + (Vector2)position; // Offset to avoid spawning items exactly at spawn source
                xpItem.transform.DOJump(newPosition, 0.5f, 1, 0.5f).OnComplete(() =>
                {
                    if (coll2D) coll2D.enabled = true;
                    // The item is only homed onto the nearby player if it can currently be
                    // collected. Otherwise it stays where it landed.
                    if (playerCloseToCenter != null && itemScript.CanGet())
                    {
                        itemScript.target = playerCloseToCenter;
                    }
                });
            }
        }
    }
}
[Serializable]
public class HealCollectReward : ChargeCollectRewardBase
{
    public int healValue = 10;

    public override void Apply(List<Player> playerList, Vector3 position)
    {
        base.Apply(playerList, position);
        foreach (Player p in playerList)
        {
            // Heals every player inside the area by the same fixed amount.
            p.Heal(healValue, true, false);
        }
    }

}
[Serializable]
public class ItemOrSuppUpgradeCollectReward : ChargeCollectRewardBase
{

    public int healValue = 10;

    public override void Apply(List<Player> playerList, Vector3 position)
    {
        base.Apply(playerList, position);
        // Iterates over every player known to PlayersManager, not the playerList argument, so
        // players outside the area are upgraded too.
        foreach (Player p in Singleton<PlayersManager>.Instance.playerList)
        {
            List<Upgrade> itemUpgrades = p.GetItensUpgrades();
            List<Upgrade> supportUpgrades = p.GetSuppsUpgrades();

            List<Upgrade> upgradeCandidates = new List<Upgrade>();
            upgradeCandidates.AddRange(itemUpgrades);
            upgradeCandidates.AddRange(supportUpgrades);

            // Item and support upgrades share one pool, so each player gets exactly one upgrade
            // picked from both. A player with no upgrades is skipped.
            if (upgradeCandidates.Count > 0)
            {
                // Choose random upgrade and apply
                Upgrade randomCandidate = upgradeCandidates.GetRandomElement();
                randomCandidate.ApplyUpgrade(p);
            }

        }
    }
}
[Serializable]
public class LevelCollectReward : ChargeCollectRewardBase
{
    public override void Apply(List<Player> playerList, Vector3 position)
    {
        base.Apply(playerList, position);
        // Grants the XP amount from GetRareCandyXp through PlayersManager after a one-second
        // delay.
        DG.Tweening.DOVirtual.DelayedCall(1f, () =>
        {
            Singleton<PlayersManager>.Instance.GetXp(Singleton<PlayersManager>.Instance.GetRareCandyXp());
        });
    }
}
[Serializable]
public class MoneyCollectReward : ChargeCollectRewardBase
{
    public int moneyValue = 10;

    public override void Apply(List<Player> playerList, Vector3 position)
    {
        base.Apply(playerList, position);
        // Only the first player in the area list receives the money.
        playerList[0].SetMoney(moneyValue);
    }

}
/// <summary>
/// Script create to be used for interactive objects spawned in map that charge while a player is colliding in area and reward player after complete
/// </summary>
public class ChargeCollectProp : MonoBehaviour
{
    /// <summary>
    /// Visual and timing settings for the prop. timeToComplete is in seconds of charge at a
    /// multiplier of 1.
    /// </summary>
    public SpriteRenderer mainRenderer, outlineVisuals;
    public ParticleSystem completionPS;
    public Transform chargeAnchor;
    public float timeToComplete = 10;
    /// <summary>
    /// With a single player inside, bonus charging applies only when that player's center is within
    /// this distance of the prop. With two or more players it always applies.
    /// </summary>
    public float bonusRange = 0.85f;
    public float bonusChargeMultiplier = 1f;
    /// <summary>
    /// Number of idle seconds before despawn at which the outline starts its warning effect. With
    /// the defaults of 10 and 5, it starts after 5 idle seconds.
    /// </summary>
    public float runningOutOfTimeRange = 5f;
    [SerializeField]
    private float maxIdleTimeBeforeDespawn = 10f;
    /// <summary>
    /// Distinct players currently inside the trigger. Rewards are applied to this list when the
    /// charge finishes.
    /// </summary>
    public List<Player> playerList = new List<Player>();
    /// <summary>
    /// Holds one entry per player collider inside the trigger. A player with several colliders
    /// therefore stays in playerList until all of them have left.
    /// </summary>
    List<Collider2D> playerColliders = new List<Collider2D>();
    [SerializeReference]
    public List<ChargeCollectRewardBase> chargeCollectRewardBases = new List<ChargeCollectRewardBase>();
    public List<SpriteRenderer> chargeCircleSprites;
    /// <summary>
    /// Accumulated charge in seconds. It does not decay when players leave.
    /// </summary>
    public float cd;
    private Player lastPlayer;
    public bool finish;
    public UnityEvent OnChargeStart, OnChargeStop, onFinish;
    /// <summary>
    /// Invoked with this GameObject when despawning starts. FinalStageMap uses it to free the
    /// plant's tile.
    /// </summary>
    public UnityEvent<GameObject> onDespawn;
    Material mainMaterial;
    /// <summary>
    /// Drives the main material tint. It rises while charging and falls back when the area is
    /// empty.
    /// </summary>
    float tintT = 0;
    bool despawning = false;
    bool isEnergizing = false;
    /// <summary>
    /// Grid tile this prop occupies, set by the spawner and read back when the prop is
    /// unregistered.
    /// </summary>
    public Vector2 RegisteredTile;
    float idleTimer = 0;


    /// <summary>
    /// Runs on each spawn from the pool. It resets charge, tint, visuals and flags, then pops the
    /// prop in from scale zero and restarts the idle-despawn coroutine.
    /// </summary>
    private void OnEnable()
    {
        if (mainRenderer)
        {
            mainRenderer.enabled = true;
            mainRenderer.color = Color.white;
            mainMaterial = mainRenderer.material;
            if(mainMaterial) mainMaterial.SetFloat("_StrongTintFade", 0);
        }
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f);

        if (chargeAnchor)
        {
            chargeAnchor.localScale = Vector3.zero;
            chargeAnchor.localEulerAngles = Vector3.zero;
        }

        if (outlineVisuals)
        {
            outlineVisuals.material.SetFloat("_ShiftingFade", 0);
        }

        cd = 0;
        tintT = 0;
        ChangeCirclesAlpha(1);
        finish = false;
        despawning = false;

        StartCoroutine(AutoDespawnRoutine());
    }

    private void ChangeCirclesAlpha(float a)
    {
        // Sets the alpha of each charge-circle sprite and keeps its RGB. Despawn calls this while
        // fading the circles out.
        if (chargeCircleSprites == null) return;
        foreach (SpriteRenderer sr in chargeCircleSprites)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, a);
        }
    }

    void Update()
    {
        // Once finished, the prop stops charging and changing visuals while its despawn tweens
        // run.
        if (finish) return;
        if (playerList.Count > 0)
        {
            bool isBonus = false;
            if(playerList.Count > 1)
            {
                isBonus = true;
            }
            else if(playerList[0] && Vector2.Distance(transform.position, playerList[0].center.position) <= bonusRange)
            {
                isBonus = true;
            }


            // Charge rate is 1 per second, or bonusChargeMultiplier per second under the bonus.
            cd += Time.deltaTime * (isBonus ? bonusChargeMultiplier: 1f);

            // Normalized progress. For example, with timeToComplete 10 and cd 5, v is 0.5, so the
            // anchor is scaled to 0.45 and rotated 180 degrees.
            float v = cd / timeToComplete;
            if (chargeAnchor)
            {
                chargeAnchor.localScale = Vector3.one * v * 0.9f;
                chargeAnchor.localEulerAngles = Vector3.forward * 360f * v;
            }

            if (tintT < timeToComplete)
            {
                tintT += Time.deltaTime * (isBonus ? bonusChargeMultiplier : 1f);
            }

            if (outlineVisuals)
            {
                outlineVisuals.material.SetFloat("_ShiftingFade", 0);
            }

            // OnChargeStart and OnChargeStop fire only on transitions between empty and occupied,
            // not every frame.
            if (!isEnergizing)
            {
                isEnergizing = true;
                OnChargeStart?.Invoke();
            }
        }
        else
        {
            if(tintT > 0)
            {
                tintT -= Time.deltaTime;
            }

            if (outlineVisuals)
            {
                // idleTimer is advanced by AutoDespawnRoutine. The outline warns once the prop is
                // within runningOutOfTimeRange seconds of its idle despawn.
                if (idleTimer > (maxIdleTimeBeforeDespawn - runningOutOfTimeRange))
                {
                    outlineVisuals.material.SetFloat("_ShiftingFade", 1);
                }
                else
                {
                    outlineVisuals.material.SetFloat("_ShiftingFade", 0);
                }
            }

            if (isEnergizing)
            {
                isEnergizing = false;
                OnChargeStop?.Invoke();
            }
        }
        if(mainMaterial) mainMaterial.SetFloat("_StrongTintFade", tintT /timeToComplete);

        // Completion is checked after the visuals are updated, so the frame that crosses the
        // threshold still shows full progress.
        if (cd >= timeToComplete && !finish)
        {
            Finish();
        }
    }

    /// <summary>
    /// Applies each reward in list order to the players currently inside, then marks the prop
    /// finished. Setting finish also ends the idle coroutine's loop.
    /// </summary>
    public void Finish()
    {
        if (completionPS) completionPS.Play();

        foreach (ChargeCollectRewardBase rew in chargeCollectRewardBases)
        {
            rew.Apply(playerList, transform.position);
        }
        onFinish?.Invoke();

        finish = true;
        Despawn(true);
    }

    public void Despawn(bool finished)
    {
        // The despawning flag makes repeated calls, whether from Finish or the idle timeout, fire
        // onDespawn and the tweens only once per spawn.
        if (despawning) return;

        onDespawn?.Invoke(gameObject);

        despawning = true;
        if (mainRenderer) mainRenderer.enabled = false;
        if(mainMaterial) mainMaterial.SetFloat("_StrongTintFade", 0);
        float dt = 0f; 
        // An idle despawn shrinks the prop to zero over 0.5s and returns it to the pool when the
        // shrink ends. A finished prop grows by 0.25 over 0.2s and is returned to the pool after a
        // fixed 1.5s.
        if (!finished)
        {
            dt = 0.5f;
            DOVirtual.Float(1, 0, dt, (float f) =>
            {
                ChangeCirclesAlpha(f);
            });
            transform.DOScale(Vector3.zero, dt).OnComplete(() =>
            {
                SimplePool.Despawn(gameObject);
            });
        }
        else
        {
            dt = 0.2f;
            DOVirtual.Float(1, 0, dt, (float f) =>
            {
                ChangeCirclesAlpha(f);
            }).SetEase(Ease.OutCirc);
            transform.DOScale(transform.localScale + Vector3.one * 0.25f, dt).SetEase(Ease.OutCirc);
            DOVirtual.DelayedCall(1.5f, () =>
            {
                SimplePool.Despawn(gameObject);
            });
        }


    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player p = collision.gameObject.GetComponent<Player>();
        // Every collider belonging to a player is recorded, even when that player is already in
        // the list.
        if (p != null) playerColliders.Add(collision);
        if (p != null && !playerList.Contains(p))
        {
            playerList.Add(p);
            lastPlayer = p;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        Player p = collision.gameObject.GetComponent<Player>();
        playerColliders.Remove(collision);
        // The player is removed only when no other tracked collider still belongs to them. Null
        // entries are skipped during this check.
        if (p != null && playerList.Contains(p) && !playerColliders.Exists(c => c != null && c.gameObject.GetComponent<Player>() == p))
        {
            playerList.Remove(p);
        }
    }

    /// <summary>
    /// Counts time only while nobody is charging, and resets to zero whenever charging is active.
    /// Reaching maxIdleTimeBeforeDespawn despawns the prop as unfinished.
    /// </summary>
    private IEnumerator AutoDespawnRoutine()
    {
        idleTimer = 0f;

        while (!finish)
        {
            if (!isEnergizing)
            {
                idleTimer += Time.deltaTime;

                if (idleTimer >= maxIdleTimeBeforeDespawn)
                {
                    Despawn(false);
                    yield break;
                }
            }
            else
            {
                // Reset timer when active
                idleTimer = 0f;
            }

            yield return null;
        }
    }
}
