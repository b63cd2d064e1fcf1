/*
 * Throwable ball for the basket minigame. While idle, its sprite hops in place on a looping tween.
 * A Player touching it triggers Shoot, which buffs the player and sends the ball along a jump arc
 * to a random valid point near the basket target. Landing is cleared at launch and set again just
 * past half the flight, and BasketHop checks it before scoring. When the move tween completes, the
 * ball can be shot again and resumes bouncing.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Basketball : MonoBehaviour
{
    public float playerBoostDuration = 0.5f;
    public  AnimationCurve shootCurve;
    public float raio;
    public SpriteRenderer visual;
    public float jumpPower = 2f;
    public float jumpDuration = 1;
    public float velocidadeRotacao;
    public BasketHop BasketHop;
    public BaseShadow baseShadow;
    public ParticleSystem interactablePS;
    public SpriteRenderer connectionLine;

    [Header("Bounce Settings")]
    public float idleBounceHeight = 0.5f;
    public float idleBounceDuration = 0.5f;

    private bool isShooting;
    private Tween idleBounceTween;
    public UnityEvent onThrow;
    public void Awake()
    {
        baseShadow = GetComponentInChildren<BaseShadow>();
        StartIdleBounce();
        visual.sortingOrder = 0;
        SetLanding(true);
    }

    /// <summary>
    /// Read by BasketHop. It is true at rest and from 55% of a throw's duration until the next
    /// throw.
    /// </summary>
    public bool Landing { get; private set; }
    
    void SetLanding(bool value)
    {
        Landing = value;
    }
    
    public void Update()
    {
        if (connectionLine)
        {
            // Stretches the line sprite's height to the distance to the basket and rotates it so
            // its up axis points at the basket.
            Vector2 direction = this.BasketHop.transform.position - connectionLine.transform.position;

            connectionLine.size = new Vector2(connectionLine.size.x, direction.magnitude);
            connectionLine.transform.eulerAngles = Vector3.forward * Vector2.SignedAngle(Vector2.up, direction.normalized);
        }
        if (velocidadeRotacao > 0 && isShooting)
        {
            Vector3 rotacaoAtual = visual.transform.rotation.eulerAngles;
            float novaRotacaoZ = rotacaoAtual.z + velocidadeRotacao * Time.deltaTime;
            visual.transform.rotation = Quaternion.Euler(rotacaoAtual.x, rotacaoAtual.y, novaRotacaoZ);
        }
    }

    void StartIdleBounce()
    {
        // Returns early while a throw is in flight or a bounce loop is already running, so the
        // call from the throw's OnComplete cannot stack a second loop.
        if (isShooting || (idleBounceTween != null && idleBounceTween.IsActive()))
            return;
        
        // The loop runs forever. OnKill nulls the field so a later StartIdleBounce can create a
        // fresh loop.
        idleBounceTween = visual.transform.DOLocalJump(
                Vector2.zero, 
                idleBounceHeight, 
                1, 
                idleBounceDuration)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Restart)
            .OnKill(() => idleBounceTween = null);
    }
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player"))
            return;

        Player player = collision.GetComponent<Player>();
        if (player && !isShooting)
        {
            Shoot(player);
        }
    }

    public void Shoot(Player player) {

        SetLanding(false);
        onThrow?.Invoke();
        interactablePS.Stop();

        player.SpeedBuff(0.75f, playerBoostDuration);
        player.Ivulnerability(playerBoostDuration);

        player.DoVisualJump(0.5f, 0.2f);
        
        isShooting = true;
        idleBounceTween?.Kill();
        
        float distancia = Vector2.Distance(transform.position , BasketHop.target.position);
        float max = raio;

        // t scales the landing scatter by the ball's distance from the target. With raio 4 and a
        // distance of 2, t is 0.5 and the landing point lies within 2 units of the target; at a
        // distance of raio or more, t clamps to 1.
        float t = Mathf.Clamp01(distancia / max);
        bool foundPosition = false;
        
        Vector2 pos = Vector2.zero;
        // Draws random points until GameManager reports one as valid.
        while (!foundPosition)
        {
            pos = UnityEngine.Random.insideUnitCircle * raio * t + (Vector2)BasketHop.target.position; 
            if (Singleton<GameManager>.Instance.IsPositionValid(pos))
                foundPosition = true;
        }
        
        visual.transform.DOComplete();
        visual.transform.DOLocalJump(Vector2.zero, jumpPower, 1, jumpDuration)
            .SetEase(shootCurve);
        transform
            .DOMove(pos, jumpDuration)
            .SetEase(shootCurve)
            .OnComplete(() => {
                isShooting = false;
                interactablePS.Play();
                StartIdleBounce();
            });
        
        // Landing turns true at 55% of jumpDuration, for example 0.55 s with the default duration
        // of 1. BasketHop can therefore score only after just over half the flight.
        DOVirtual.DelayedCall(jumpDuration * 0.55f, () => {
            SetLanding(true);
        });
    }

    public void Despawn() {
        // Kills the looping bounce before the shadow object and the ball are destroyed.
        idleBounceTween?.Kill();

        if (baseShadow != null)
            Destroy(baseShadow.gameObject);
        
        Destroy(gameObject);
    }
}
