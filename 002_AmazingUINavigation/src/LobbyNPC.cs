/*
 * A lobby character the player walks up to: a 2D trigger from an object tagged "Player" shows the
 * speech balloon and sets every renderer to materials[1], and leaving the trigger restores
 * materials[0]. Interact passes the player index to OnInteract listeners. A locked NPC deactivates
 * itself in Awake unless the save flag "npc_" + npcID is true, in which case it stays active and
 * is marked unlocked.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class LobbyNPC : MonoBehaviour, IInteractable
{
    public string npcID;
    public bool locked;
    public GameObject warning;
    public GameObject baloon;
    public bool interactable;
    /// <summary>
    /// Listeners receive the interacting player's index.
    /// </summary>
    public UnityEvent<int> OnInteract;
    public UnityEvent<string> OnUnlock;
    public List<SpriteRenderer> renderers = new();
    public List<Material> materials = new();

    private void Awake()
    {
        // Runs in Awake, so a locked NPC is deactivated before its Start runs.
        CheckUnlock();
    }

    // Start is called before the first frame update
    private void Start()
    {
        if (baloon != null) baloon.SetActive(false);
    }

    public virtual void Interact(int playerIndex)
    {
        OnInteract?.Invoke(playerIndex);
    }

    public virtual void EndInteract()
    {
    }

    public virtual void OnPlayerEnter()
    {
        interactable = true;
        baloon.SetActive(true);
        // materials needs at least two entries: index 1 while a player is inside the trigger,
        // index 0 after they leave.
        foreach (var renderer in renderers)
            renderer.material = materials[1];
    }

    public virtual void OnPlayerExit()
    {
        interactable = false;
        baloon.SetActive(false);
        foreach (var renderer in renderers)
            renderer.material = materials[0];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") OnPlayerEnter();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") OnPlayerExit();
    }

    public void CheckUnlock()
    {
        if (!locked) return;

        if (!SaveManager.LoadBool("npc_" + npcID))
        {
            gameObject.SetActive(false);
        }
        else
        {
            locked = false;
        }
    }

    public void UnlockNPC()
    {
        // Only clears locked and raises OnUnlock with npcID; the object's active state and save
        // data are not changed here.
        locked = false;
        OnUnlock?.Invoke(npcID);
    }
}
