/*
 * Moves an actor along its movimentDir with a side-to-side sine offset. The heading is resampled
 * from movimentDir every directionUpdateInterval seconds and eased toward it each frame, and the
 * offset is added perpendicular to the eased heading.
 */
using UnityEngine;

public class SineWaveMoviment : Moviment
{
    public float sineFrequency = 2f;
    public float sineMagnitude = 1f;
    public float directionUpdateInterval = 0.5f;
    public float directionLerpSpeed = 5f;
    public Actor actor;
    int sineSign = 1;
    private float timeCounter;
    public float directionUpdateTimer;
    private Vector2 forwardDirection;
    private Vector2 targetDirection;

    void Awake()
    {
        this.actor = GetComponent<Actor>();
        forwardDirection = actor.movimentDir.normalized;
        targetDirection = forwardDirection;
    }

    void Update()
    {
        MovimentUpdate();
    }

    public void MovimentUpdate()
    { 
        if (actor.lockMovimentInput)
        {
            return;
        }
        if (!actor.CanMove())
        {
            actor.LockRigidbody();
            return;
        }
        // Lock and CanMove are checked before any timer advances, so direction sampling and the
        // sine phase pause while the actor cannot move.
        var velocidadeAtual = actor.status.GetSpeed();

        // Atualiza direção-alvo em intervalos
        directionUpdateTimer += Time.deltaTime;
        if (directionUpdateTimer >= directionUpdateInterval)
        {
            targetDirection = actor.movimentDir.normalized;
            directionUpdateTimer = 0f;
        }

        // Suaviza a direção atual
        forwardDirection = Vector2.Lerp(forwardDirection, targetDirection, Time.deltaTime * directionLerpSpeed);

        // Onda senoidal perpendicular
        timeCounter += Time.deltaTime;
        // The offset does not scale with speed: with magnitude 1 and frequency 2 it swings between
        // -1 and 1 every pi seconds, added to forwardDirection times speed.
        Vector2 sideOffset = Vector2.Perpendicular(forwardDirection) * Mathf.Sin(timeCounter * sineFrequency) * sineMagnitude;

        // Movimento final
        Vector2 finalDir = (forwardDirection * velocidadeAtual) + sideOffset;
        actor.SetVelocity(finalDir);
    }
}
