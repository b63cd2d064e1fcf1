/*
 * A spinning 2D trigger that absorbs enemy projectiles. When one hits, it disables the incoming
 * projectile and plays an animation trigger, a particle burst aligned to its current angle and an
 * event. It then fires its configured skill from the anchor, along the anchor's up direction, on
 * behalf of the stored owner. Activate must run first so that owner and team are set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class ReflectorRelic : MonoBehaviour
{
    [SerializeField] private float rotationSpeed = 180f;
    [SerializeField] private float interactionCooldown = 2f;
    [SerializeField] private int team;
    [SerializeField] private Actor owner;
    [SerializeField] private Transform reflectorAnchor;
    [SerializeField] private ParticleSystem directionalPS;
    [SerializeField] private UnityEvent OnActivation;
    [Space(10)]
    [SerializeField] private SkillStruct skillZ;
    private Animator animator;
    List<(Projectile projectile, float remainCD)> projectilesData = new List<(Projectile, float)>();
    void OnEnable()
    {
        animator = GetComponent<Animator>();
    }
    public void Activate(Actor owner)
    {
        this.owner = owner;
        team = owner.team;
        projectilesData = new List<(Projectile, float)>();
    }
    void Update()
    {
        // When the game is paused, a zero delta would age nothing, so the frame is skipped.
        if (Time.deltaTime <= 0f)
        {
            return;
        }
        if (projectilesData.Count < 1)
        {
            return;
        }
        // Only the last expired entry is removed each frame. If entries 0 and 2 are both below
        // zero, entry 2 goes now and entry 0 goes on the next frame.
        int targetIndex = -1;
        for (int i = 0; i < projectilesData.Count; i++)
        {
            var projData = projectilesData[i];
            projData.remainCD -= Time.deltaTime;
            // The tuple is a value copy, so the reduced cooldown must be written back into the
            // list.
            projectilesData[i] = projData;
            if (projData.remainCD < 0f)
            {
                targetIndex = i;
            }
        }
        if (targetIndex > -1)
        {
            projectilesData.RemoveAt(targetIndex);
        }
    }
    private void FixedUpdate()
    {
        // Rotates about Z in degrees per second. At 180 with a 0.02 fixed step, that is 3.6
        // degrees per step.
        transform.eulerAngles += Vector3.forward * rotationSpeed * Time.fixedDeltaTime;
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        var projectile = collision.GetComponent<Projectile>();
        if (projectile && projectile.owner)
        {
            if (projectile.owner.team == team) // bypass allies
            {
                return; 
            }
            // Unreflectable and melee projectiles return here, before being disabled, so they pass
            // through unchanged.
            if (projectile.unreflectable || projectile.GetType() == typeof(MeleeeProjectile))
            {
                var target = projectilesData.Find(p => p.projectile == projectile);
                return;
            }
            projectile.gameObject.SetActive(false); // disable it
            if (animator)
            {
                animator.SetTrigger("Activate");
            }
            if (directionalPS)
            {
                var main = directionalPS.main;
                // startRotationZ takes radians, and the angle is negated to match the reflector's
                // facing.
                main.startRotationZ = (Mathf.Deg2Rad * -transform.eulerAngles.z);
                directionalPS.Play();
            }
            OnActivation?.Invoke();
            // With no skill set, the projectile is still absorbed, but nothing is fired back.
            if (skillZ == null)
            {
                return;
            }
            SpawnProjectile(skillZ, reflectorAnchor.position);
        }
    }
    public Projectile SpawnProjectile(SkillStruct newSkill, Vector3 position)
    {
        GameObject newProjectile = SimplePool.Spawn(newSkill.skill.projectilePrefab.gameObject, position, newSkill.skill.projectilePrefab.transform.rotation);
        var projectile = newProjectile.GetComponent<Projectile>();
        // The list constructor copies the elements, so the skill and the projectile each keep
        // their own index list.
        newSkill.skill.upgradeIndexes = new List<int>(newSkill.skill.upgradeIndexes);
        newProjectile.gameObject.SetActive(true);
        projectile.Initialize(new SkillActivateInfo
        {
            own = owner,
            ownInfo = owner.actorInfo,
            dir = reflectorAnchor.up,
            attackIndex = 0,
            skill = newSkill.skill,
            skillLevel = 1,
            quantity = 1,
            upgradesIndexes = new List<int>(newSkill.skill.upgradeIndexes)
        });

        return projectile;

    }
}
