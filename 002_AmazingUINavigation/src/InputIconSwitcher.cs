/*
 * Shows a keyboard or a gamepad icon on a UI Image, depending on which control scheme the current
 * player is using. The PlayerInput is taken from MultiplayerUISelector in Start and again every
 * frame, so the icon follows whichever player that selector reports. Update compares the player's
 * current scheme with the last one shown and redraws only when the two differ. The UI input module
 * is looked up only so a warning can be logged when it is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class InputIconSwitcher : MonoBehaviour
{
    [SerializeField] private Image targetImage;
    [SerializeField] private Sprite[] inputSprites;
    private InputSystemUIInputModule inputModule;

    public PlayerInput playerInput;
    
    private string lastControlScheme = ""; // Controle anterior

    void Start()
    {
        inputModule = FindObjectOfType<InputSystemUIInputModule>();
        
        if (inputModule == null)
        {
            Debug.LogWarning("InputSystemUIInputModule não encontrado!");
        }
        
        if (MultiplayerUISelector.Instance != null)
        {
            // If the selector instance is missing, the PlayerInput assigned in the Inspector is
            // kept.
            playerInput = MultiplayerUISelector.Instance.GetCurrentInput();
        }
        
        if (playerInput == null)
        {
            Debug.LogWarning("PlayerInput não encontrado pelo MultiplayerUISelector!");
            return;
        }

        UpdateIcon();
    }

    void Update()
    {
        if (MultiplayerUISelector.Instance != null)
        {
            // The input is refreshed each frame because the selector can report a different player
            // at any time.
            playerInput = MultiplayerUISelector.Instance.GetCurrentInput();
        }
        
        if (playerInput == null || targetImage == null || inputSprites.Length < 2) return;

        // Verifica se mudou de teclado para gamepad (ou vice-versa)
        if (playerInput.currentControlScheme != lastControlScheme)
        {
            UpdateIcon();
        }
    }

    void UpdateIcon()
    {
        // The scheme is stored before the sprite is picked, so Update stops calling this method
        // until the scheme changes again.
        lastControlScheme = playerInput.currentControlScheme;

        // Only the exact scheme name "Keyboard" selects sprite 0. Every other scheme, including a
        // null one, selects sprite 1.
        if (lastControlScheme == "Keyboard")
        {
            targetImage.sprite = inputSprites[0];
        }
        else
        {
            targetImage.sprite = inputSprites[1];
        }
    }
}
