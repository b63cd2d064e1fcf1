/*
 * Repeatedly makes an enemy appear at a ground point near the player, attack with a random skill
 * halfway through its visible time, then disappear. Per-frame movement does nothing.
 */
using System.Collections;
using UnityEngine;

public class TeleportMoviment : Moviment
{
    public float range = 4f;
    public float time = 5f;
    public Enemy actor;
    float myTime;
    void OnEnable()
    {
        StartCoroutine(MovimentCorou());
        // With time 5, myTime is 2.5 plus a random value from 1 to 2.5, so each half of the
        // visible phase lasts about 1.75 to 2.5 seconds.
        myTime = (time / 2) + Random.Range(1, (time / 2));
    }
    void Awake()
    {
        this.actor = GetComponent<Enemy>();
    }
    void Update()
    {
        MovimentUpdate();
    }

    public void MovimentUpdate()
    {

    }

    public IEnumerator MovimentCorou()
    {
        while (true)
        {
            actor.anim.SetTrigger("aparecer");
            transform.position = Singleton<GameManager>.Instance.GetRandomGroundPosition(actor.player.center.position, 4);
            yield return new WaitForSeconds(myTime / 2);
            if (actor.Skills.Count > 0)
            {
                actor.StartCoroutine(actor.NewAttackCoroutine(actor.Skills.GetRandomElement()));
            }
            yield return new WaitForSeconds(myTime / 2);
            actor.anim.SetTrigger("sumir");
            yield return new WaitForSeconds(.5f);
        }
    }
}
