/*
 * Makes an enemy burrow and resurface near the player. Dig runs as a coroutine on the owner. It
 * picks a target point, shows an optional marker and locks the enemy's movement for the whole
 * sequence. It then shrinks the enemy, turns off its collider, picks a new point, teleports, waits
 * hidden and grows back. Finally it restores the collider and, after afterTime, starts onEndSkill
 * if one is set. Owners that are not Enemy end the coroutine at once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "DigIntoPositionData", menuName = "ScriptableObjects/Skills/DigIntoPositionSkill", order = 2)]
public class DigIntoPositionSkill : Skill
{
    [Header("Dig skill params")]
    public float radius = 2f;
    public float maxDistance = 6f;
    public bool normalized;
    public bool overshoot;
    public float digInTime = 1;
    public float hiddenTime = 1;
    public float digOutTime = 2;
    public float afterTime = 0.5f;
    public float locationAreaScale = 1;

    public ParticleSystem digInPS;
    public ParticleSystem digOutPS;
    public SkillStruct onEndSkill;

    public GameObject location;

    /// <summary>
    /// With the defaults, 1 + 1 + 2 + 0.5 gives a movement lock of 4.5 seconds.
    /// </summary>
    private float TotalTime => digInTime + hiddenTime + digOutTime + afterTime;

    public override void Activate(SkillActivateInfo info)
    {
        info.own.StartCoroutine(Dig(info));
    }

    public IEnumerator Dig(SkillActivateInfo info)
    {
        Enemy eny = info.own as Enemy;
        if (eny == null) yield break;

        Vector3 point = GameManager.Instance.GetRandomPosition(eny.player.transform.position, radius, normalized, true);
        float distance = Vector3.Distance(eny.transform.position, point);

        // A point beyond maxDistance, or any point when overshoot is set, is moved to exactly
        // maxDistance from the enemy's center along the line toward the picked point. With
        // maxDistance 6 and a point 10 away, the new point lies 6 units along that line. If that
        // point is invalid, the dig ends before anything is shown or locked.
        if (distance > maxDistance || overshoot)
        {
            distance = maxDistance;
            Vector3 dirToPoint = (point - eny.center.position).normalized;
            point = eny.center.position + dirToPoint * distance;
            if(!GameManager.Instance.IsPositionValid(point, 0.1f))
            {
                yield break;
            }
        }

        if (location)
        {
            GameObject go = SimplePool.Spawn(location, point, Quaternion.identity);
            go.SetActive(true);

            SkillTargetArea area = go.GetComponent<SkillTargetArea>();
            if (area)
            {
                // The marker lasts through the dig-in and hidden phases, 2 seconds with the
                // defaults, and ends as the enemy resurfaces.
                area.Setup(digInTime + hiddenTime, locationAreaScale);
            }
        }

        eny.LockMove(TotalTime, true);


        if (digInPS)
        {
            SimplePool.Spawn(digInPS.gameObject, eny.center.position, Quaternion.identity).GetComponent<ParticleSystem>().Play();
        }

        yield return new WaitForSeconds(digInTime / 2);

        eny.transform.localScale = Vector3.one;
        yield return eny.transform.DOScale(0, digInTime / 2).WaitForCompletion();

        if (eny.col)
        {
            eny.col.enabled = false;
        }

        // A second point is picked while the enemy is hidden, so it follows where the player has
        // moved since. If the new point is invalid, the first point is kept.
        Vector3 newPoint = GameManager.Instance.GetRandomPosition(eny.player.transform.position, radius, normalized, true);
        distance = Vector3.Distance(eny.transform.position, newPoint);

        if (distance > maxDistance || overshoot)
        {
            distance = maxDistance;
            Vector3 dirToPos = (newPoint - eny.center.position).normalized;
            newPoint = eny.center.position + dirToPos * distance;
        }
        if (GameManager.Instance.IsPositionValid(newPoint, 0.1f))
        {
            point = newPoint;
        }
        eny.transform.position = point;

        yield return new WaitForSeconds(hiddenTime);

        if (digOutPS)
        {
            SimplePool.Spawn(digOutPS.gameObject, point, Quaternion.identity).GetComponent<ParticleSystem>().Play();
        }

        yield return new WaitForSeconds(digOutTime / 2);

        eny.transform.localScale = Vector3.zero;
        // The grow-back tween lasts half of digInTime.
        yield return eny.transform.DOScale(1, digInTime / 2).WaitForCompletion();

        if (eny.col)
        {
            eny.col.enabled = true;
        }

        yield return new WaitForSeconds(afterTime);

        if (onEndSkill != null && onEndSkill.skill != null)
        {
            eny.NewAttack(onEndSkill, false);
        }

    }
}
