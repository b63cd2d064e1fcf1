using UnityEngine;

/// <summary>
/// Approaches the player only from behind, otherwise orbits the player at surroundRadius.
/// </summary>
public class CowardMoviment : Moviment
{
    public Enemy actor;   // Referência ao script Enemy
    public Player player;  // Referência ao player
    public float surroundRadius = 5f; // Raio da órbita ao redor do player
    public float orbitSpeed = 30f; // Velocidade angular da órbita
    public float behindAngleThreshold = 90f; // Ângulo de tolerância para considerar que está atrás do player
    public bool isSurrounding;
    private bool clockWise; // Direção da rotação

    private float speed;
    private bool isBehindPlayer;
    
    private void OnEnable()
    {
        clockWise = RandomUtils.ExBool();
    }

    private void Awake()
    {
        actor = GetComponent<Enemy>();
        player = actor.player;
    }

    private void Update()
    {
        // Skipping the update while locked keeps the last speed and behind-state for when the lock
        // ends.
        if(actor.lockMovimentInput) return;
        speed =  actor.status.GetSpeed();
        isBehindPlayer = IsBehindPlayer(player);
    }
    
    void FixedUpdate()
    {
        MovimentUpdate();
    }
    
    public void MovimentUpdate()
    {
        if (actor.lockMovimentInput || !actor.CanMove())
        {
            actor.LockRigidbody();
            return;
        }
        
        // Confused cowards flee straight away from the player.
        if(actor.confused)
        {
            // Obtém a direção do inimigo até o player
            Vector2 directionToEnemy = (player.transform.position - transform.position).normalized;
            // Se afasta do player independentemente da posição
            actor.SetVelocity(-directionToEnemy * speed);
            return;
        }
        // Se estiver atrás do player, avança normalmente
        if (isBehindPlayer)
        {
            Vector2 directionToBehind = (player.transform.position - transform.position).normalized;
            actor.SetVelocity(directionToBehind * speed);
            isSurrounding = false;
        }
        else
        {
            // Se NÃO estiver atrás do player, tenta contornar por um lado aleatório
            if (!isSurrounding)
            {
                isSurrounding = true;
                // A new side is picked only when an orbit begins, so the enemy does not flip
                // direction mid-orbit.
                clockWise = RandomUtils.ExBool(0.5f);
            }
            OrbitAroundPlayer(player.transform);
        }
    }

    /// <summary>
    /// Behind means the angle between the player's aim and the player-to-enemy direction exceeds
    /// the threshold, 90 degrees by default.
    /// </summary>
    bool IsBehindPlayer(Player player)
    {
        Vector2 directionToEnemy = (transform.position - player.transform.position).normalized;

        // Se o ângulo entre a direção do player e o inimigo for grande, o inimigo está atrás
        return Vector2.Angle(player.aimDir, directionToEnemy) > behindAngleThreshold;
    }

    void OrbitAroundPlayer(Transform player)
    {
        Vector2 directionToPlayer = (player.position - transform.position).normalized;

        // Determina a direção perpendicular para seguir em órbita
        Vector2 tangent = new Vector2(clockWise ? -directionToPlayer.y : directionToPlayer.y, clockWise ? directionToPlayer.x : -directionToPlayer.x);
        // Move o inimigo ao redor do player
        actor.SetVelocity(tangent * orbitSpeed * Time.fixedDeltaTime * 0.33f);

        // Ajusta a órbita para manter uma distância fixa do player
        float distanceToOrbitBorder = Vector2.Distance(transform.position, player.position);
        if (distanceToOrbitBorder != surroundRadius)
        {
            // Force is proportional to the distance error, pulling in when too far and pushing out
            // when closer than the radius.
            actor.rb.AddForce(directionToPlayer * (distanceToOrbitBorder - surroundRadius) * speed * Time.fixedDeltaTime);
        }
    }
}
