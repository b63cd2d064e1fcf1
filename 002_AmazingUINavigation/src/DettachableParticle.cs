/*
 * Plays a particle system unparented from its holder so the particles are not dragged by the
 * holder's movement. It puts the particle back under that holder after returnTime seconds, or when
 * this component is disabled. The holder is remembered in Awake, or on first play if it is
 * missing. With keepFollowing, Update still copies the holder's position every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(ParticleSystem))]
public class DettachableParticle : MonoBehaviour
{
    [SerializeField] private bool syncRotation;
    [SerializeField] private bool keepFollowing;
    [SerializeField] private bool selfCall;
    [SerializeField] private float returnTime = 2f;
    [SerializeField] private UnityEvent OnPlayEvent;

    private Transform originalParent;
    private ParticleSystem ps;

    private void Awake()
    {
        originalParent = transform.parent;
        ps = GetComponent<ParticleSystem>();
    }

    private void OnEnable()
    {
        // selfCall makes each enable start the effect without an outside call.
        if(selfCall)
        {
            PlayAndDettach();
        }
    }

    public void PlayAndDettach()
    {
        if (ps == null)
        {
            ps = GetComponent<ParticleSystem>();
        }

        // Save the original parent

        if (originalParent == null)
        {
            originalParent = transform.parent;
        }

        // Detach from parent so particles aren't affected by its movement
        transform.SetParent(null);

        // Start at the parent's position
        transform.position = originalParent ? originalParent.position : Vector2.zero;

        if (syncRotation)
        {
            // Optional: mirror parent's rotation
            ParticleSystem.MainModule main = ps.main;
            main.startRotation = originalParent ? originalParent.eulerAngles.z : 0f;
        }

        ps.Play();

        OnPlayEvent?.Invoke();

        // Without this timer the particle stays unparented until it is disabled.
        StartCoroutine(ReattachTimer());
    }

    private void Update()
    {
        if(!keepFollowing)
            return;

        if (originalParent != null)
        {
            transform.position = originalParent.position;
        }
    }

    private IEnumerator ReattachTimer()
    {
        yield return new WaitForSeconds(returnTime);
        if (originalParent != null)
        {
            transform.SetParent(originalParent);
        }

        // With no holder left, the particle is parked at the world origin.
        transform.position = originalParent ? originalParent.position : Vector2.zero;
    }

    private void OnDisable()
    {
        // Restores the holder even if ReattachTimer has not fired, since disabling stops that
        // coroutine.
        if (originalParent != null)
        {
            transform.SetParent(originalParent);
        }

        transform.position = originalParent ? originalParent.position : Vector2.zero;
    }
}
