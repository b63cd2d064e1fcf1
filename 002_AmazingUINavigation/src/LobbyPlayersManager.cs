using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Joins one lobby avatar per selected character and keeps them in playerList, indexed by player
/// index. The devices each player got are saved for the run, which pairs them the same way.
/// </summary>
public class LobbyPlayersManager : Singleton<LobbyPlayersManager>
{
    public List<MenuCharacter> playerList = new List<MenuCharacter>();
    PlayerInputManager playerInputManager;

    /// <summary>
    /// Joins only the players still missing, so it can run again after co-op is switched on; after
    /// ClearInfo every player joins again.
    /// </summary>
    public void Start()
    {
        playerInputManager = GetComponent<PlayerInputManager>();
        playerList.RemoveAll(p => p == null);
        List<CharacterEnum> characters = Singleton<DataCarrier>.Instance.SelectedCharacters;

        for (int i = playerList.Count; i < characters.Count; i++)
        {
            PlayerInput playerInput = playerInputManager.JoinPlayer(i);
            if (playerInput == null) break;

            MenuCharacter menuCharacter = playerInput.GetComponent<MenuCharacter>();
            menuCharacter.InitializeCreature(characters[i]);
            playerList.Add(menuCharacter);
        }

        SaveDeviceBindings();
        SetRichPresence();
    }

    /// <summary>
    /// Removes every lobby player; they are destroyed at the end of the frame, so the next Start
    /// should wait a frame to reuse their player indices.
    /// </summary>
    public void ClearInfo()
    {
        foreach (MenuCharacter player in playerList)
        {
            if (player != null) Destroy(player.gameObject);
        }
        playerList.Clear();
    }

    private void SaveDeviceBindings()
    {
        List<PlayerDeviceBinding> bindings = new List<PlayerDeviceBinding>();
        foreach (MenuCharacter player in playerList)
        {
            PlayerInput playerInput = player.GetComponent<PlayerInput>();
            if (playerInput.devices.Count == 0) continue;

            bindings.Add(new PlayerDeviceBinding
            {
                playerIndex = playerInput.playerIndex,
                controlScheme = playerInput.currentControlScheme,
                deviceName = playerInput.devices[0].name,
                deviceLayout = playerInput.devices[0].layout
            });
        }
        DeviceBindingStorage.Save(bindings);
    }

    public void SetRichPresence()
    {
        if (!SteamManager.Initialized)
        {
            Debug.LogWarning("Steam não inicializado.");
            return;
        }

        int characterID = (int)Singleton<DataCarrier>.Instance.SelectedCharacters[0];
        SteamFriends.SetRichPresence("personagem", characterID.ToString());
        SteamFriends.SetRichPresence("steam_display", "#Status_InLobby");
    }
}
