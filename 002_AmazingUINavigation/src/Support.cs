/*
 * Runs a summoned helper in three steps. Setup binds it to an owner, a SupportSkill and a level,
 * loads its actor data from the matching DataCarrier character, puts it on the owner's team with
 * its collider off and pops it in. SupportRoutine then casts each of the skill's skills in turn,
 * aiming before each cast through GetSupportAim. After that it waits the skill's time, shrinks the
 * helper and returns it to SimplePool. Setup must run after every spawn, because it resets what a
 * pooled instance kept from its last life.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Support creature called by a SupportSkill. It stands beside its owner on the owner's team,
/// cannot be hit, casts the skill's skills one after another toward its aim and leaves after the
/// skill's time.
/// </summary>
public class Support : Actor
{
    public Actor owner;
    public Character character;
    public SupportSkill supportSkill;
    public int skillLevel;
    public float searchRange = 8f;

    public void Setup(Actor owner, SupportSkill supportSkill, int skillLevel)
    {
        this.owner = owner;
        this.supportSkill = supportSkill;
        this.skillLevel = skillLevel;
        // A reused support may still be running the routine from its last life; stopping it
        // prevents two routines from casting at once.
        StopAllCoroutines();

        if (Singleton<DataCarrier>.Instance != null)
        {
            character = Singleton<DataCarrier>.Instance.GetCharacter(supportSkill.characterIndex);
            if (character != null && character.character != null) actorInfo = character.character;
        }
        if (actorInfo != null)
        {
            InitializeCreature();
        }
        else
        {
            InitializeComponents();
        }

        team = owner.team;
        npc = true;
        // The collider is turned off on every Setup so the support cannot be hit.
        if (col) col.enabled = false;
        // Kills any scale tween left over from the previous life, such as the final shrink, so it
        // cannot fight the pop-in.
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.2f);
        StartCoroutine(SupportRoutine());
    }

    /// <summary>
    /// A support's skills come from its SupportSkill, not from its status.
    /// </summary>
    public override void InitializeSkills(bool maxLevel = false)
    {
    }

    public override Actor GetOwner()
    {
        return owner != null ? owner : this;
    }

    IEnumerator SupportRoutine()
    {
        foreach (Skill skill in supportSkill.GetSkills())
        {
            LookAndAimAt(GetSupportAim());
            // Waits for each attack to finish before the next one, so the aim is taken again right
            // before every cast.
            yield return NewAttackCoroutine(new SkillStruct { skill = skill, skillLevel = skillLevel }, true);
        }
        yield return new WaitForSeconds(supportSkill.GetTime(skillLevel));
        yield return transform.DOScale(0, 0.2f).WaitForCompletion();
        SimplePool.Despawn(gameObject);
    }

    Vector2 GetSupportAim()
    {
        // Fallback aim for every mode: the owner's aim as a unit vector, for example (3,4) becomes
        // (0.6,0.8), or straight down when the owner has no aim.
        Vector2 ownerAim = owner.aimDir != Vector2.zero ? owner.aimDir.normalized : Vector2.down;
        switch (supportSkill.aimType)
        {
            case SupportAimType.SuppToMouse:
                Player player = owner as Player;
                if (player != null && player.playerInputType == InputType.KEYBOARD)
                {
                    // Points from the support to the cursor. A zero vector, when the cursor sits
                    // on the support, falls back to the owner's aim.
                    Vector2 toCursor = player.cursorMousePosicao - center.position;
                    if (toCursor != Vector2.zero) return toCursor.normalized;
                }
                return ownerAim;
            case SupportAimType.Random:
                return Random.insideUnitCircle.normalized;
            case SupportAimType.Closest:
                // With no GameManager, or no enemy within searchRange, the owner's aim is used.
                Enemy enemy = Singleton<GameManager>.Instance != null ? Singleton<GameManager>.Instance.GetNearestEnemy(searchRange, center.position) : null;
                if (enemy != null) return ((Vector2)(enemy.center.position - center.position)).normalized;
                return ownerAim;
            default:
                return ownerAim;
        }
    }
}
