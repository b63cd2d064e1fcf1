/*
 * Keeps a list of joined PlayerInputs and points the shared UI input module at one chosen player's
 * actions. Clear points it back at the default asset.
 */
using Game.Managers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;


public class MultiplayerUISelector : Singleton<MultiplayerUISelector>
{
    public List<PlayerInput> Inputs = new List<PlayerInput>();
    public InputActionAsset inputActions;
    public InputSystemUIInputModule inputSystemUIInputModule;
    public int playerToControlIndex;
    public void OnNewPlayerJoin(PlayerInput playerInp)
    {
        // Destroyed PlayerInput objects compare equal to null in Unity, so they are dropped first;
        // a player already in the list is not added again.
        Inputs.RemoveAll(item => item == null);
        if (!Inputs.Contains(playerInp))
        {
            Inputs.Add(playerInp);
        }
    }
    public void PlayerToControl(int index)
    {
        Inputs.RemoveAll(item => item == null);
        // The index refers to positions after null entries are removed, and an index past the end
        // throws.
        playerToControlIndex = index;
        inputSystemUIInputModule.actionsAsset = Inputs[playerToControlIndex].actions;
        StartCoroutine(ReapplyActionsAtEndOfFrame(index));
    }

    IEnumerator ReapplyActionsAtEndOfFrame(int index)
    {
        yield return new WaitForEndOfFrame();

        // The assignment is repeated at end of frame. That player's actions are then disabled for
        // 0.5 s of unscaled time and enabled again.
        playerToControlIndex = index;
        inputSystemUIInputModule.actionsAsset = Inputs[playerToControlIndex].actions;
        InputActionAsset disabledAsset = inputSystemUIInputModule.actionsAsset;
        disabledAsset.Disable();
        yield return new WaitForSecondsRealtime(0.5f);
        disabledAsset.Enable();
    }
    public void Clear()
    {
        inputSystemUIInputModule.actionsAsset = inputActions;
    }
    public PlayerInput GetCurrentInput()
    {
        return Inputs[playerToControlIndex];
    }

}
