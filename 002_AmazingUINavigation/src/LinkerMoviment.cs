using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// Finds a random living ally, moves to it, attaches as its child and marks it, switching targets
/// on a timer.
/// </summary>
public class LinkerMoviment : Moviment
{
    public Enemy actor;
    public LinkerParams LinkerParams;

    public Enemy target;

    private Coroutine getNextTargetCoroutine;
    private Coroutine timerCoroutine;
    private GameObject visual;

    private Vector2 dir;

    // estado vínculo
    private bool isLinked = false;
    private Vector3 linkedLocalOffset;
    private void Awake()
    {
        actor = GetComponent<Enemy>();
    }

    private void Start()
    {
        StartCoroutine(LinkerBehaviorLoop());
    }

    private void Update()
    {
        // chama movimento por último (poderá travar posição se linked)
        if (isLinked)
        {
            // Reapplying the stored local offset every frame keeps the linker pinned to its target
            // despite physics.
            transform.localPosition = linkedLocalOffset;
        }
        MovimentUpdate();
    }

    #region Movimento Base

    public void MovimentUpdate()
    {
        if (actor.lockMovimentInput || !actor.CanMove())
        {
            actor.LockRigidbody();
            return;
        }

        if (isLinked)
        {
            // Permanecendo parado enquanto linked:
            actor.SetVelocity(Vector2.zero);
            return;
        }

        var speed = actor.status.GetSpeed();
        actor.SetVelocity(dir * speed);
    }

    #endregion

    #region Seleção de Target

    /// <summary>
    /// Restarting keeps only one search running at a time.
    /// </summary>
    public void GetNextTarget()
    {
        // Se já existe uma rotina de busca rodando, para e recomeça.
        if (getNextTargetCoroutine != null)
        {
            StopCoroutine(getNextTargetCoroutine);
        }

        getNextTargetCoroutine = StartCoroutine(GetNextTargetCorou());
    }

    private IEnumerator GetNextTargetCorou()
    {
        while (target == null)
        {
            // With only this enemy present there is no one to link to, so the search waits a
            // frame.
            if (Singleton<GameManager>.Instance.enemies.Count <= 1)
            {
                yield return null;
                continue;
            }

            var possibleTarget = Singleton<GameManager>.Instance.enemies.GetRandomElement();
            // Rejects itself and dead enemies; a rejected pick retries next frame.
            if (possibleTarget != null && possibleTarget != actor && !possibleTarget.status.IsDead())
            {
                target = possibleTarget;
                break;
            }
            else
            {
                yield return null;
            }
        }
        getNextTargetCoroutine = null;
    }

    #endregion

    #region Loop Principal do Comportamento do Linker

    /// <summary>
    /// Este loop cuida de:
    ///  - Buscar alvo se não houver
    ///  - Aproximar se não estiver linked
    ///  - Gerenciar linking/unlinking
    /// 
    /// Também inicia o timer para trocar de alvo periodicamente.
    /// </summary>
    private IEnumerator LinkerBehaviorLoop()
    {
        while (true)
        {
            // Se não temos target ou ele morreu -> se estiver linked, dá unlink e procura outro
            if (target == null || target.status.IsDead())
            {
                if (isLinked)
                {
                    OnUnlink();
                }
                target = null;
                GetNextTarget();
            }
            else
            {
                // Se não estiver linked, tenta se aproximar
                if (!isLinked)
                {
                    dir = (target.transform.position - transform.position).normalized;
                    // Checar distância
                    float dist = Vector2.Distance(transform.position, target.transform.position);
                    // Links once within LinkDistance; until then it keeps steering straight at the
                    // target.
                    if (dist <= LinkerParams.LinkDistance)
                    {
                        OnLink();
                    }
                }
            }

            // Se o timer não estiver rodando, inicia
            if (timerCoroutine == null)
            {
                timerCoroutine = StartCoroutine(TargetTimer());
            }

            yield return null;
        }
    }

    private IEnumerator TargetTimer()
    {
        yield return new WaitForSeconds(LinkerParams.timerForNextTarget);
        // tempo passou, troca de alvo se estiver linked
        if (isLinked)
        {
            OnUnlink();
        }
        target = null;
        GetNextTarget();

        // Encerramos a coroutine desse timer
        timerCoroutine = null;
    }
    #endregion

    #region Lógica de Vínculo

    private void OnLink()
    {
        if (target == null) return;
        
        isLinked = true;
        // Faz do linker filho do target
        transform.SetParent(target.transform);
        // Guarda a posição local atual para travar a posição
        linkedLocalOffset = transform.localPosition;
        
        // Zera velocidade
        actor.SetVelocity(Vector2.zero);
        
        // The marker is cloned so each link owns its own instance.
        LinkerParams.linkMarker.Clone().ApplyBehaviour(target, target);

        Debug.Log($"{name} LINKED to {target.name}");
    }

    private void OnUnlink()
    {
        isLinked = false;
        
        // Remove o link parent
        transform.SetParent(null);
        
        // Reseta velocidade e libera o Rigidbody
        actor.SetVelocity(Vector2.zero);

        // remove o marcador
        if (target != null)
        {
            // Iterates backward because removing markers shrinks the list.
            for (int i = target.markers.Count - 1; i >= 0; i--)
            {
                if (target.markers[i] is StatusMarkerBehaviour smb
                    && smb.marker.marketTag == "link")
                {
                    smb.RemoveMarker(target);
                    Debug.Log("Removi o marcador");
                }
            }
        }

        Debug.Log($"{name} UNLINKED");
    }

    #endregion
}
