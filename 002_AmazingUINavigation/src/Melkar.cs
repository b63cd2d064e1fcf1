/*
 * Runs a three-phase boss on top of Enemy. Damage events compare status.GetHPAlphaValue() with
 * phaseChangeRange to raise currentPhase. LifeCoroutine, started in InitializeCreature, loops
 * forever through waits, cooldown-driven spawn and teleport skills, and single or paired attacks.
 * gameplayPhase trails currentPhase, so the loop notices a raise on its next pass and plays a
 * transition skill first. Death stops every coroutine and runs MelkarDeath, which plays the defeat
 * effects and returns the object to SimplePool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ZLinq;
using UnityEngine;
using UnityEngine.Events;

public class Melkar : Enemy
{
    /// <summary>
    /// Set through EnterPhase: 0 in InitializeCreature, then raised to 1 or 2 by OnGetDamageList,
    /// which only moves it upward.
    /// </summary>
    [SpaceAttribute(50)]
    public int currentPhase;
    /// <summary>
    /// x is the threshold for phase 2 and y the threshold for phase 1, both compared with
    /// status.GetHPAlphaValue(); the assist thresholds in OnGetDamageList are spread between y and
    /// x.
    /// </summary>
    public Vector2 phaseChangeRange;
    /// <summary>
    /// Rolled and rounded to whole numbers; the cooldowns count passes of LifeCoroutine, not
    /// seconds.
    /// </summary>
    public Vector2 teleportCooldownRange = new Vector2(2, 3);
    public Vector2 spawnCooldownRange = new Vector2(2, 3);
    public SkillStruct teleportSkill1;
    public SkillStruct spawnSkill1;
    public SkillStruct startUpSkill;
    public SkillStruct phaseChangeSkill;
    
    public List<SkillStruct> skillsPhaseOne = new List<SkillStruct>();
    
    [System.Serializable]
    public class SkillPair
    {
        public SkillStruct skill1;
        public SkillStruct skill2;
        public float delayBetween = 1f;
    }

    /// <summary>
    /// PairedAttackCoroutine draws from skillPairs only; auxPairs is a second set that
    /// SwapPairListsContent exchanges with it.
    /// </summary>
    public List<SkillPair> skillPairs = new List<SkillPair>();
    public List<SkillPair> auxPairs = new List<SkillPair>();

    /// <summary>
    /// Each marker is applied to this boss when damage moves it into phase 2.
    /// </summary>
    [SerializeReference]
    public List<Marker> markersPhase3 = new List<Marker>();
    
    public List<SkillStruct> skillsPhaseThree = new List<SkillStruct>();

    public enum AnimationState
    {
        Idle,
        Charge,
        Roar
    }
    private const string CHARGE_STATE = "chargeX";
    private const string ROAR_STATE = "roar";

    public UnityEvent<int> OnChangePhase;
    
    /// <summary>
    /// Random wait range per pass, chosen through WaitTime by gameplayPhase.
    /// </summary>
    public Vector2 phaseOneWaitTime;
    public Vector2 phaseTwoWaitTime;
    public Vector2 phaseThreeWaitTime;

    private int teleportCooldown;
    private int spawnCooldown;
    /// <summary>
    /// The phase LifeCoroutine has acted on; it trails currentPhase so the loop can detect a raise
    /// and play the transition skill.
    /// </summary>
    private int gameplayPhase;
    /// <summary>
    /// Counts assist grants made during phase 1; each grant lowers the next threshold.
    /// </summary>
    private int assistsQuant;
    private int maxAssists;
    private PlayersManager playersManager;
    private Coroutine animationCoroutine;
    
    /// <summary>
    /// Each holds at most the last three picks, oldest first, so the Get methods can prefer options
    /// not used recently.
    /// </summary>
    private List<SkillStruct> previousSkills = new List<SkillStruct>();
    private List<SkillPair> previousPairs = new List<SkillPair>();
    
    private Coroutine currentRoutine;

    /// <summary>
    /// Swaps the contents of skillPairs and auxPairs
    /// </summary>
    public void SwapPairListsContent()
    {
        // Salve temporariamente os itens de skillPairs
        var tempPairs = new List<SkillPair>();
        foreach (var pair in skillPairs)
        {
            tempPairs.Add(pair);
        }

        // Limpe skillPairs e preencha com os dados de auxPairs
        skillPairs = new List<SkillPair>();
        // skillPairs now refers to a new list, so code that kept the previous list object still
        // sees the old pairs.
        foreach (var pair in auxPairs)
        {
            skillPairs.Add(pair);
        }

        // Limpe auxPairs e preencha com os dados salvos
        auxPairs = new List<SkillPair>();
        foreach (var pair in tempPairs)
        {
            auxPairs.Add(pair);
        }
    }
    public override void InitializeCreature()
    {
        base.InitializeCreature();
        spawnCooldown = Mathf.RoundToInt(RandomUtils.RandomBetween(spawnCooldownRange));
        teleportCooldown = Mathf.RoundToInt(RandomUtils.RandomBetween(teleportCooldownRange));
        // EnterPhase(0) followed by gameplayPhase -1 makes the first loop pass see a raise and
        // play startUpSkill, provided phaseChangeSkill and its skill are set.
        EnterPhase(0);
        gameplayPhase = -1;
        assistsQuant = 0;
        playersManager = PlayersManager.Instance;
        // One player allows five assist steps, more players four, and one when no player list is
        // available.
        if(playersManager != null && playersManager.playerList != null)
            maxAssists = (playersManager.playerList.Count == 1) ? 5: 4;
        else
            maxAssists = 1;
        StartCoroutine(LifeCoroutine());
        status.onGetDamage.AddListener(OnGetDamageList);
    }
    public void SetAnimationState(float chargeDuration, float roarDuration)
    {
        // Stopping the running loop first keeps two loops from setting the same Animator
        // parameters.
        if(animationCoroutine != null)
            StopCoroutine(animationCoroutine);
        
        animationCoroutine = StartCoroutine(AnimationLoop(chargeDuration, roarDuration));
    }

    IEnumerator AnimationLoop(float chargeDuration, float roarDuration)
    {
        // Reset flags
        anim.SetBool(CHARGE_STATE, false);
        anim.SetBool(ROAR_STATE, false);
        yield return new WaitForEndOfFrame(); // Espera 1 frame para o Animator processar os resets

        // Inicia Charge
        anim.SetTrigger(CHARGE_STATE);
        yield return new WaitForSeconds(chargeDuration);

        // Inicia Roar
        anim.SetBool(ROAR_STATE, true);
        yield return new WaitForSeconds(roarDuration);

        // Retorna ao Idle
        anim.SetBool(CHARGE_STATE, false);
        anim.SetBool(ROAR_STATE, false);
    }
    /// <summary>
    /// gameplayPhase 1 and 2 pick their own ranges; -1 and 0 fall through to phaseOneWaitTime.
    /// </summary>
    Vector2 WaitTime => (gameplayPhase) switch
    {
        1 => phaseTwoWaitTime,
        2 => phaseThreeWaitTime,
        _ => phaseOneWaitTime,
    };

    /// <summary>
    /// Yielded from LifeCoroutine, so the caller also waits out the delay before the action runs.
    /// </summary>
    public IEnumerator DelayedCall(float time, UnityAction action)
    {
        yield return new WaitForSeconds(time);
        action();
    }
    public IEnumerator LifeCoroutine()
    {
        yield return new WaitForEndOfFrame();
        int actionsCount = 0;
        while (true)
        {
            // gameplayPhase jumps straight to currentPhase, so going from 0 to 2 between passes
            // plays one transition, not two.
            if (gameplayPhase < currentPhase && phaseChangeSkill != null && phaseChangeSkill.skill != null)
            {
                gameplayPhase = currentPhase;
                // Only the first entry, from -1 into phase 0, lands here and uses startUpSkill;
                // later raises use phaseChangeSkill.
                if (gameplayPhase < 1)
                {
                    NewAttack(startUpSkill, isSecondary:false);
                    yield return DelayedCall(0.6f,delegate { OnChangePhase.Invoke(currentPhase);});
                    yield return new WaitForSeconds(1.5f);
                }
                else
                {
                    NewAttack(phaseChangeSkill, isSecondary:false);
                    yield return DelayedCall(1.5f,delegate { OnChangePhase.Invoke(currentPhase);});
                }
                yield return new WaitForSeconds(5f);
            }
            else
            {
                // Without a transition, each pass starts with a random wait drawn from the current
                // phase's range.
                var waitTime = WaitTime;
                yield return new WaitForSeconds(UnityEngine.Random.Range(waitTime.x,
                    waitTime.y));
            }
            
            // Post-decrement tests the old value: a cooldown of 2 skips two passes (reading 2,
            // then 1) and fires on the third, when it reads 0.
            if (spawnCooldown-- < 1)
            {
                // A missing spawn skill still rerolls the cooldown.
                if (spawnSkill1 != null)
                {
                    NewAttack(spawnSkill1, isSecondary:false);
                    yield return new WaitForSeconds(1f);
                }
                spawnCooldown = Mathf.RoundToInt(RandomUtils.RandomBetween(spawnCooldownRange));
            }
            
            if (teleportCooldown-- < 1)
            {
                if (teleportSkill1 != null)
                {
                    NewAttack(teleportSkill1, isSecondary:false);
                    // Waits for the time that teleportSkill1.skill.GetTime(0) returns before
                    // attacking.
                    yield return new WaitForSeconds(teleportSkill1.skill.GetTime(0));
                }
                teleportCooldown = Mathf.RoundToInt(RandomUtils.RandomBetween(teleportCooldownRange));
            }
            
            // Phase 0 uses only single attacks; higher phases alternate, starting with a paired
            // attack, because actionsCount begins at 0 and toggles between 0 and 1.
            if (gameplayPhase == 0)
            {
                yield return SingleAttackCoroutine();
            }
            else if (gameplayPhase == 1)
            {   
                if (actionsCount%2 ==0)
                {
                    yield return PairedAttackCoroutine();                    
                }
                 else 
                {
                    yield return SingleAttackCoroutine();
                }
                actionsCount = (actionsCount + 1) % 2;
            }
            else
            {
                if (actionsCount%2 ==0)
                {
                    yield return PairedAttackCoroutine();
                }
                else 
                {
                    yield return SingleAttackCoroutine();
                }
                actionsCount = (actionsCount + 1) % 2;
            }

            // If damage raised the phase during this pass, an extra random wait plus 2 seconds
            // runs before the next pass plays the transition; these checks match the transition
            // branch's own condition.
            if (gameplayPhase < currentPhase)
            {
                if (phaseChangeSkill != null)
                {
                    if (phaseChangeSkill.skill != null)
                    {
                        var waitTime = WaitTime;
                        yield return new WaitForSeconds(UnityEngine.Random.Range(waitTime.x,
                            waitTime.y));
                        yield return new WaitForSeconds(2);
                    }
                }
            }
            
        }
    }

    SkillStruct GetSkill(List<SkillStruct> options)
    {
        // Needs at least one option; a single option is returned regardless of history.
        if (options.Count < 2)
            return options[0];
        
        var list = new List<SkillStruct>();
        for (int i = 0; i < options.Count; i++)
        {
            if (!previousSkills.Contains(options[i]))
            {
                list.Add(options[i]);
            }
        }

        // When every option was used recently, history is ignored: options A, B, C with recent
        // picks A, B, C choose from all three, while recent picks A, B leave only C.
        if (list.Count < 1)
            return options.GetRandomElement();
        
        return list.GetRandomElement();
    }
    IEnumerator SingleAttackCoroutine()
    {
        var skill = GetSkill(skillsPhaseOne);
        if (skill != null)
        {
            previousSkills.Add(skill);
            // Caps the history at three entries by dropping the oldest.
            if (previousSkills.Count > 3)
            {
                previousSkills.RemoveAt(0);   
            }
            NewAttack(skill,isSecondary:false);
        }
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Same selection rules as GetSkill, using previousPairs as history.
    /// </summary>
    SkillPair GetSkillPair(List<SkillPair> options)
    {
        if (options.Count < 2)
            return options[0];
        
        var list = new List<SkillPair>();
        for (int i = 0; i < options.Count; i++)
        {
            if (!previousPairs.Contains(options[i]))
            {
                list.Add(options[i]);
            }
        }

        if (list.Count < 1)
            return options.GetRandomElement();
        
        return list.GetRandomElement();
    }

    IEnumerator PairedAttackCoroutine()
    {
        var pair = GetSkillPair(skillPairs);
        if (pair != null)
        {
            previousPairs.Add(pair);
            if (previousPairs.Count > 3)
            {
                previousPairs.RemoveAt(0);   
            }
            NewAttack(pair.skill1, isSecondary:false);
            // delayBetween separates the two skills of a pair, and a fixed 2 seconds follow.
            yield return new WaitForSeconds(pair.delayBetween);
            NewAttack(pair.skill2, isSecondary:false);
        }
        yield return new WaitForSeconds(2f);
    }


    
    public void StopCurrent()
    {
        if (currentRoutine != null)
            StopCoroutine(currentRoutine);
    }

    public void OnGetDamageList(float damage, Actor actor)
    {
        float value = status.GetHPAlphaValue();
        // Phase 2 is tested first, so a single hit crossing both thresholds goes straight to phase
        // 2 and skips phase 1.
        if (value <= phaseChangeRange.x && currentPhase < 2)
        {
            EnterPhase(2);
            Singleton<FinalStageMap>.Instance.Characters();

            foreach (var mark in markersPhase3)
            {
                mark.ApplyBehaviour(this,this, 0, null);
            }
        }
        else if (value <= phaseChangeRange.y && currentPhase < 1)
        {
            EnterPhase(1);
        }

        // Uses gameplayPhase, so assists start only after LifeCoroutine has taken up phase 1 and
        // stop once it takes up phase 2.
        if (gameplayPhase == 1)
        {
            // Splits the span from y to x into maxAssists + 1 steps. With x 0.3, y 0.7 and four
            // assists, dif is 0.08, and grants come as the value drops below 0.7, 0.62, 0.54 and
            // onward, at most one per damage event.
            float dif = (phaseChangeRange.y - phaseChangeRange.x) / (maxAssists + 1);
            if (value < phaseChangeRange.y - dif * assistsQuant)
            {
                assistsQuant++;
                Singleton<FinalStageMap>.Instance.GetAdquiredSkill();
            }
        }
    }
    void RestoreAssist()
    {
        List<Character> characters = new List<Character>();

        foreach (Character skill in Singleton<PlayersManager>.Instance.skills)
        {
            if (skill.unlocked)
            {
                characters.Add((Character)skill.Clone());
            }
        }
        characters.Shuffle();

        //filter the skill not avaible to the player
        characters = characters.AsValueEnumerable().Where(skill => !PlayersManager.Instance.playerToCollect.AdquiredSkills.AsValueEnumerable().Any(ps => ps.skill == skill.characterSupp.skill)).ToList();
        
        //give a random avaiable skill
        Character characterToGive = characters.GetRandomElement();
        
        PlayersManager.Instance.playerToCollect.InitializeAdiquiredSkill((SkillStruct)characterToGive.characterSupp.Clone());
        PlayersManager.Instance.RemoveCharacterFromList(characterToGive.characterEnum);
    }
    private void EnterPhase(int newPhase)
    {
        currentPhase = newPhase;
        Debug.Log($"Boss entrou na fase {newPhase}");
    }
    public override void Death(bool canRevive = true)
    {
        onDeath?.Invoke(this);
        // Stopping all coroutines ends LifeCoroutine and any animation loop before the death
        // sequence starts.
        StopAllCoroutines();
        StartCoroutine(MelkarDeath());
    }
    
    public IEnumerator MelkarDeath()
    {
        Defeat();
        ResetTransform();

        // Disabling the collider and making the body kinematic keeps the dying boss from being hit
        // or pushed during the effects.
        col.enabled = false;
        alvo.SetActive(false);
        rb.isKinematic = true;
        
        anim.speed = 0;
        rend.color = Color.red;
        yield return rend.transform.DOShakePosition(0.5f, 0.1f,20,90,false).WaitForCompletion();
        rend.color = Color.white;
        // Resets the tint to 0 so the fade to 1 below starts from no tint.
        spriteMaterial.SetFloat("_StrongTintFade",0);
        
        killBoss.Play();
        yield return spriteMaterial.DOFloat(1, "_StrongTintFade",0.75f).WaitForCompletion();
        rend.transform.DOScale(1.5f, 0.4f).SetEase(Ease.InQuad);
        Drop();
        shadow.DOScale(0, 0.4f);
        rend.DOFade(0, 0.4f);
        yield return new WaitForSeconds(1);
        SimplePool.Despawn(gameObject);
    }
}
