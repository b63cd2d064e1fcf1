/*
 * Drives a boss enemy with a coroutine loop that restarts itself: a chasing phase of random length
 * between minTime and maxTime hands over to an idle phase, which fires one random skill through
 * useSkill and then restarts chasing. Update calls Rage once health falls below half. Rage
 * shortens both bounds, adds speed and raises skill levels. Clone calls InstantiateClone with the
 * player's center and then runs Teleport.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
public class Boss : Enemy
{
    public BossState state;
    Coroutine coroutine;
    public float minTime = 5;
    public float maxTime = 10;
    public bool rage = false;
    public override void Start()
    {
        base.Start();

        // Assigning skillCorou through the foreach variable compiles only because SkillStruct is a
        // reference type. After base setup, each recorded skill coroutine is stopped and cleared.
        foreach (SkillStruct item in Skills)
        {
            if (item.skillCorou != null)
            {
                StopCoroutine(item.skillCorou);
                item.skillCorou = null;
            }
        }

        // The null check keeps a second life loop from starting if one is already recorded.
        if (coroutine == null)
            coroutine = StartCoroutine(LifeCoroutine(BossState.CHASING));

    }
    public override void InitializeSkills(bool maxLevel = false)
    {
        foreach (var item in status.skills)
        {
            Skills.Add((SkillStruct)SkillContains(item).Clone());
        }
    }
    public override void Update()
    {
        base.Update();

        // Health fraction: for example, 40 of 100 HP gives 0.4, which triggers Rage, and the rage
        // flag limits it to one call.
        float h = status.currentHp / status.status.HP.Value;

        if (h < 0.5f && rage == false)
        {
            Rage();
        }
    }
    public IEnumerator LifeCoroutine(BossState _state)
    {
        state = _state;
        // Below 100 current HP the requested state is ignored and chasing is forced, so the idle
        // skill phase no longer runs and each chase is followed by another chase.
        if (status.currentHp < 100)
        {
            state = BossState.CHASING;
        }
        switch (state)
        {
            case BossState.IDLE:
                rb.linearVelocity = Vector2.zero;
                anim.SetTrigger("Skill");
                SkillLockMove(0.5f);
                yield return new WaitForSeconds(0.5f);
                // Random.Range with ints excludes the upper bound, so the index runs from 0 to
                // Count-1. The skill coroutine is not awaited, so chasing restarts while its shots
                // are still firing.
                StartCoroutine(useSkill(Random.Range(0, Skills.Count)));
                coroutine = StartCoroutine(LifeCoroutine(BossState.CHASING));
                break;
            case BossState.CHASING:
                if (rage)
                {
                    StatusBuff(new UpgradeStatInfo
                    {
                        StackMode = StackMode.Additive,
                        Status = StatusEnum.SPEED,
                        value = 0.5f,
                        time = 2,
                    });
                }
                yield return new WaitForSeconds(GetRandomTime());
                coroutine = StartCoroutine(LifeCoroutine(BossState.IDLE));
                break;
        }
    }
    public IEnumerator useSkill(int index)
    {

        transform.DOKill();
        rend.transform.localScale = initialScale;
        rend.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0), 0.15f, 10, 1);

        // Fires GetQuantity shots with attackIndex counting up, waiting GetDelayBetween seconds
        // after each. For example, 3 shots with a 0.2 s delay fire at 0, 0.2 and 0.4 s. Quantity
        // is re-read on every pass, so a level change during the burst changes the count.
        for (int i = 0; i < Skills[index].skill.GetQuantity(Skills[index].skillLevel); i++)
        {
            Skills[index].skill.Activate(new SkillActivateInfo
            {
                own = this,
                dir = aimDir,
                attackIndex = i,
                skill = Skills[index].skill,
                skillLevel = Skills[index].skillLevel,
                quantity = Skills[index].skill.GetQuantity(Skills[index].skillLevel)
            });
            yield return new WaitForSeconds(Skills[index].skill.GetDelayBetween(Skills[index].skillLevel));
        }
    }
    public float GetRandomTime()
    {
        return Random.Range(minTime, maxTime);
    }
    public IEnumerator Teleport()
    {
        rend.DOColor(Color.clear, 0.4f);
        yield return new WaitForSeconds(0.4f);
        transform.position = Singleton<GameManager>.Instance.GerarPosicaoSpawn(actorInfo, Singleton<GameManager>.Instance.distance);
        yield return new WaitForSeconds(0.2f);
        rend.DOColor(Color.white, 0.2f);
    }
    public override void Clone(PokemonScriptable clone, float distancia, GameObject specialEffect)
    {
        Singleton<GameManager>.Instance.InstantiateClone(clone, true, distancia, player.center, specialEffect, false, 100000f, false, false);
        StartCoroutine(Teleport());
    }
    public void Rage()
    {
        rage = true;
        // With the default values this narrows the random chase window from 5–10 s to 3–8 s.
        minTime -= 2;
        maxTime -= 2;

        StatusBuff(new UpgradeStatInfo
        {
            StackMode = StackMode.Additive,
            Status = StatusEnum.SPEED,
            value = 0.2f,
            time = -1,
        });

        foreach (var skill in Skills)
        {
            skill.skillLevel += 2;
        }
    }
}
public class BuffVFX : MonoBehaviour { }
