// Stand-in for the Input System's PlayerInputManager : joins players by instantiating playerPrefab and tells who joined or left.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.InputSystem
{
    public partial class PlayerInputManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        // Negative: no limit.
        public int maxPlayerCount = -1;
        public PlayerJoinedEvent playerJoinedEvent = new PlayerJoinedEvent();
        public PlayerLeftEvent playerLeftEvent = new PlayerLeftEvent();

        public event Action<PlayerInput> onPlayerJoined;
        public event Action<PlayerInput> onPlayerLeft;

        public static PlayerInputManager instance { get; private set; }

        public int playerCount => PlayerInput.all.Count;

        /// <summary>
        /// Players join only through this call here and splitScreenIndex is ignored; Unity can also
        /// join players on a button press and uses the index to place them in split-screen.
        /// </summary>
        public PlayerInput JoinPlayer(int playerIndex = -1, int splitScreenIndex = -1, string controlScheme = null, InputDevice pairWithDevice = null)
        {
            return Join(playerIndex, controlScheme, pairWithDevice == null ? null : new[] { pairWithDevice });
        }

        private PlayerInput Join(int playerIndex, string controlScheme, InputDevice[] devices)
        {
            if (instance == null)
            {
                instance = this;
            }
            if (maxPlayerCount >= 0 && playerCount >= maxPlayerCount)
            {
                Debug.LogError("Have reached maximum player count of " + maxPlayerCount);
                return null;
            }
            if (playerIndex >= 0 && PlayerInput.all.Any(p => p.playerIndex == playerIndex))
            {
                Debug.LogError("Player index #" + playerIndex + " is already taken");
                return null;
            }
            if (playerPrefab == null)
            {
                Debug.LogError("playerPrefab must be set in order to be able to join new players");
                return null;
            }
            return PlayerInput.Instantiate(playerPrefab, playerIndex, controlScheme, devices);
        }

        // The C# events first, then the Unity events the scene wires.
        internal void NotifyPlayerJoined(PlayerInput player)
        {
            onPlayerJoined?.Invoke(player);
            playerJoinedEvent.Invoke(player);
        }

        internal void NotifyPlayerLeft(PlayerInput player)
        {
            onPlayerLeft?.Invoke(player);
            playerLeftEvent.Invoke(player);
        }

        private void OnEnable()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        [Serializable]
        public partial class PlayerJoinedEvent : UnityEvent<PlayerInput>
        {
        }

        [Serializable]
        public partial class PlayerLeftEvent : UnityEvent<PlayerInput>
        {
        }
    }
}
