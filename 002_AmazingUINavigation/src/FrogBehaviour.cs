/*
 * Moves a frog actor toward a target point that tracks a chosen player, setting movimentDir and
 * aimDir for the base Actor to act on. Touching a player switches which player it follows.
 * Touching an enemy makes it flee two units away at fleeSpeed with its collider off. Coming within
 * 1.5 units of endPoint starts a two-jump exit and destruction. Fail sends it running to failPoint
 * instead. Both paths set end, which stops following and trigger handling.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.PlayerLoop;

public class FrogBehaviour : Actor
{

    public bool end = false;
    public Vector3 targetPoint;
    public Player playerToFollow;
    public SpriteRenderer seta;

    [Header("Speed")]
    public float baseSpeed = 1.5f;
    public float fleeSpeed = 2.5f;

    [Header("Points")]
    public Vector3 endPoint;
    public Vector3 jumpPoint1;
    public Vector3 jumpPoint2;
    public Vector3 failPoint;
    public override void Start()
    {
        base.Start();
        SetSpeed(baseSpeed);
        seta.color = Color.yellow;

        StartCoroutine(StartCorou());
    }

    public IEnumerator StartCorou()
    {
        yield return new WaitForSeconds(0.3f);
        // The nearest player is chosen after a 0.3 second delay rather than directly in Start.
        playerToFollow = Singleton<PlayersManager>.Instance.GetNearestPlayer(transform.position);
    }

    public IEnumerator EndCorou()
    {
        end = true;
        yield return new WaitForSeconds(0.3f);
        playerToFollow = null;
        movimentDir = Vector2.zero;
        transform.DOMove(jumpPoint1, 0.8f);
        DoVisualJump(0.5f, 0.8f);
        yield return new WaitForSeconds(1.0f);
        transform.DOMove(jumpPoint2, 0.8f);
        DoVisualJump(0.5f, 0.8f);
        yield return new WaitForSeconds(0.8f);
        Destroy(gameObject);
    }

    public override void Update()
    {
        base.Update();

        if(end)
        {
            return;
        }

        if(playerToFollow != null)
        {
            targetPoint = playerToFollow.transform.position;
        }

        // EndCorou sets end before its first wait, so the next Update returns early and the exit
        // coroutine starts only once.
        if(Vector3.Distance(transform.position, endPoint) < 1.5f)
        {
            StartCoroutine(EndCorou());
        }

        // The stopping distance is 0.1 when heading to a fixed point and 0.5 when following a
        // player, so the frog halts a little short of the player.
        if (Vector3.Distance(targetPoint, transform.position) > (playerToFollow == null ? 0.1f : 0.5f))
        {
            movimentDir = (targetPoint - transform.position).normalized;
            aimDir = movimentDir;
        }
        else
        {
            movimentDir = Vector2.zero;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(end)
        {
            return;
        }

        Player a = collision.gameObject.GetComponent<Player>();
        Enemy b = collision.gameObject.GetComponent<Enemy>();
        
        if(a != null)
        {
            playerToFollow = a;
        }

        if(b != null)
        {
            playerToFollow = null;
            StartCoroutine(Fear(b));
        }
    }

    public IEnumerator Fear(Enemy eny)
    {
        col.enabled = false;
        SetSpeed(fleeSpeed);
        targetPoint = transform.position + (transform.position - eny.transform.position).normalized * 2;
        seta.color = Color.red;
        // The flee lasts until Update sets movimentDir to zero. With playerToFollow null, that
        // happens once the frog is within 0.1 of the flee point.
        yield return new WaitWhile (() => movimentDir != Vector2.zero);
        playerToFollow = Singleton<PlayersManager>.Instance.GetNearestPlayer(transform.position);
        seta.color = Color.yellow;
        SetSpeed(baseSpeed);
        yield return new WaitForSeconds(0.1f);
        col.enabled = true;
    }

    public void SetSpeed(float speed)
    {
        status.status.Speed.baseValue = speed;
        status.status.Speed.UpdateValue();
    }

    public void Fail()
    {
        // StopAllCoroutines cancels any flee or exit sequence before the run toward failPoint
        // begins.
        StopAllCoroutines();
        end = true;
        StartCoroutine(FailCoroutine());
    }

    public IEnumerator FailCoroutine()
    {
        targetPoint = failPoint;
        // The direction is set only once here, because Update returns early while end is true and
        // never recomputes it.
        movimentDir = (targetPoint - transform.position).normalized;
        aimDir = movimentDir;
        SetSpeed(4f);
        yield return new WaitForSeconds(10f);
        Destroy(gameObject);
    }
}
