using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

/// <summary>
/// Works like the icon switcher that queries the selector, but uses only the PlayerInput assigned
/// in the Inspector. Every frame it compares that input's control scheme with the last one shown.
/// It swaps the Image to sprite 0 for "Keyboard" and to sprite 1 for anything else. If no
/// PlayerInput is assigned, Start logs a warning, and Update does nothing.
/// </summary>
public class PlayerInputIconSwitcher : MonoBehaviour
{
    [SerializeField] private Image targetImage;
    [SerializeField] private Sprite[] inputSprites;
    private InputSystemUIInputModule inputModule;

    public PlayerInput playerInput;
    
    private string lastControlScheme = ""; // Controle anterior

    void Start()
    {
        if (playerInput == null)
        {
            Debug.LogWarning("PlayerInput não encontrado pelo MultiplayerUISelector!");
            return;
        }

        UpdateIcon();
    }

    void Update()
    {
        // Needs at least two sprites, because UpdateIcon indexes 0 and 1.
        if (playerInput == null || targetImage == null || inputSprites.Length < 2) return;

        // Verifica se mudou de teclado para gamepad (ou vice-versa)
        if (playerInput.currentControlScheme != lastControlScheme)
        {
            UpdateIcon();
        }
    }

    void UpdateIcon()
    {
        lastControlScheme = playerInput.currentControlScheme;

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
