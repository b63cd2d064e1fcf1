/*
 * Spawns balls in timed waves based on the enemies that carry a PoisonMarker at activation. Ult
 * runs on the owner and places one ball at each poisoned enemy's center. It then places 3 more
 * plus one per poisoned enemy at the owner, with 0.2 s between spawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills/HopHopUltSkill", order = 1)]
public class HopHopUltSkill : Skill
{
    public float radius = 5f;
    public GameObject ball;

    public override void Activate(SkillActivateInfo info)
    {
        List<Enemy> list = new List<Enemy>();
        list = GameManager.Instance.enemies.FindAll(enemy => enemy.HasTypeMarker(typeof(PoisonMarker)));
        info.own.StartCoroutine(Ult(list, info.own));
    }

    public IEnumerator Ult(List<Enemy> enemyList, Actor owner)
    {
        foreach (Enemy enemy in enemyList)
        {
            SimplePool.Spawn(ball, enemy.center.position, Quaternion.identity);
            yield return new WaitForSeconds(0.2f);
        }

        // With two poisoned enemies the loop places 5 balls at the owner, for 7 spawns over 1.4 s
        // in all.
        for (int i = 0; i < (3 + enemyList.Count); i++)
        {
            SimplePool.Spawn(ball, owner.center.position, Quaternion.identity);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
