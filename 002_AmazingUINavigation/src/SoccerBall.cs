/*
 * Lets a player pick up a ball by touching it. The ball attaches to the player's center, juggles
 * in a looping jump tween, and calls Ivulnerability on the player for playerBoostDuration. When
 * the carrier takes damage, DropBall detaches the ball and throws it to a random nearby spot. The
 * ball can be picked up again only after the landing jump ends. While the ball is juggled, Update
 * spins the visual around Z in a direction chosen again on each bounce. Despawn removes the damage
 * listener and all tweens before destroying the ball and its shadow.
 */
using FMODUnity;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine.Events;
using UnityEngine;

public class SoccerBall : MonoBehaviour
{
    public float raio;
    public SpriteRenderer visual;
    public bool isShooting { get; private set; } = false;
    public float velocidadeRotacao;
    public float playerBoostDuration = 1f;
    public float minDistance = 0.5f;
    public float maxDistance = 1.2f;
    public float minHeight = 2f;
    public float maxHeight = 3f;
    public float jumpDuration = 1f;
    public Ease jumpEase = Ease.InOutCirc;
    private float rotationDirection = 1f;

    public ParticleSystem interactablePS;

    public BaseShadow baseShadow;

    public UnityEvent onJuggling;
    public UnityEvent onFirstTouch;
    public UnityEvent onDrop;

    public Vector3 ballLocalPositionOnPlayer;

    private bool interactable = false;

    private Player currentPlayer;

    public void Awake()
    {
        baseShadow = GetComponentInChildren<BaseShadow>();
        visual.sortingOrder = 0;
        SetInteractable(true);
    }

    void Start()
    {
        // Gives the ball pointer arrows aimed at itself if a spawner is on it or its children.
        EventPointerArrowSpawner.TrySetup(transform);
    }

    public void Update ()
    {
        if (velocidadeRotacao > 0 && isShooting == true)
        {
            Vector3 currentRotation = visual.transform.rotation.eulerAngles;

            float newZRotation = currentRotation.z + velocidadeRotacao * Time.deltaTime * rotationDirection;

            visual.transform.rotation = Quaternion.Euler(currentRotation.x, currentRotation.y, newZRotation);
        }
    }

    void SetInteractable (bool value)
    {
        interactable = value;
    }

    void OnTriggerEnter2D (Collider2D collision)
    {
        if (!interactable)
            return;

        // A pickup needs both the Player tag and a Player component.
        if (!collision.CompareTag("Player"))
            return;

        var player = collision.GetComponent<Player>();

        if (player)
        {
            Shoot(player);
        }
    }

    public void Shoot(Player player)
    {
        currentPlayer = player;
        // The damage listener ties the drop to the current carrier. DropBall and Despawn remove
        // it, so only that carrier's damage triggers a drop.
        player.status.onGetDamage.AddListener(DropBall);
        // Interaction is turned off so another player cannot take the ball while it is carried.
        SetInteractable(false);
        isShooting = true;
        interactablePS.Stop();
        baseShadow.gameObject.SetActive(false);
        transform.SetParent(player.center);
        transform.localPosition = ballLocalPositionOnPlayer;
        player.Ivulnerability(playerBoostDuration);
        player.DoVisualJump(0.5f, 0.2f);
        onJuggling?.Invoke();

        visual.transform.DOLocalJump(Vector3.zero, 1.5f, 1, 0.6f).SetLoops(-1, LoopType.Restart).OnStepComplete(() =>
        {
            player.DoVisualJump(0.5f, 0.2f);
            onJuggling?.Invoke();
            // rotationDirection can be any value from -1 to 1, so both spin direction and spin
            // speed change on each bounce.
            rotationDirection = Random.Range(-1f, 1f);
        }).SetEase(Ease.InOutQuad);
    }

    public void DropBall(float i, Actor j)
    {
        currentPlayer.status.onGetDamage.RemoveListener(DropBall);
        currentPlayer = null;
        onDrop?.Invoke();
        // Completing and then killing the tweens on both transforms ends the looping juggle, so
        // its bounce callbacks stop.
        transform.DOComplete();
        visual.transform.DOComplete();
        transform.DOKill();
        visual.transform.DOKill();
        baseShadow.gameObject.SetActive(true);
        transform.SetParent(null);
        visual.transform.localPosition = Vector3.zero;
        
        // The landing spot is picked around the shadow's position at a random distance between
        // minDistance and maxDistance, 0.5 to 1.2 by default.
        Vector2 endPositio = (Vector2)Singleton<GameManager>.Instance.GetRandomPosition(baseShadow.transform.position, Random.Range(minDistance, maxDistance), true, true, 0.1f);

        transform.DOMove(endPositio, 1).SetDelay(0.05f);

        // isShooting stays true during the fall, so the ball keeps spinning until it lands.
        visual.transform.DOLocalJump(Vector3.zero, 2f, 1, 1).OnComplete(() =>
        {
            SetInteractable(true);
            isShooting = false;
        });
    }

    public void Despawn()
    {
        if (currentPlayer != null)
            currentPlayer.status.onGetDamage.RemoveListener(DropBall);

        transform.DOComplete();
        visual.transform.DOComplete();
        transform.DOKill();
        visual.transform.DOKill();

        if (baseShadow != null)
            Destroy(baseShadow.gameObject);

        Destroy(gameObject);
    }
}
