/*
 * Builds the game's input actions from inline JSON with three maps, Player, Menu and UI, each
 * listing its actions by name. Every constructed instance owns its own asset, and all lookups,
 * enumeration, enabling and disabling forward straight to that asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions asset as a class, in the shape the Input System's "Generate C# Class"
/// gives it. The actions are named after the handlers the scripts bind to them (Player, lobby
/// MenuCharacter, and the UI module's Navigate/Submit/Cancel).
/// </summary>
public partial class InputActions : IInputActionCollection2, IDisposable
{
    /// <summary>
    /// Set only by the constructor, so it stays the same asset for this instance's whole life.
    /// </summary>
    public InputActionAsset asset { get; }

    public InputActions()
    {
        // The map and action names are what callers look up, so renaming one here breaks every
        // lookup by that name.
        asset = InputActionAsset.FromJson(@"{
    ""name"": ""InputActions"",
    ""maps"": [
        {
            ""name"": ""Player"",
            ""actions"": [
                { ""name"": ""Move"" },
                { ""name"": ""MoveDir"" },
                { ""name"": ""Mouse"" },
                { ""name"": ""Dash"" },
                { ""name"": ""AutoAim"" },
                { ""name"": ""Start"" },
                { ""name"": ""Select"" },
                { ""name"": ""Square"" }
            ]
        },
        {
            ""name"": ""Menu"",
            ""actions"": [
                { ""name"": ""Move"" },
                { ""name"": ""Confirm"" },
                { ""name"": ""Cancel"" },
                { ""name"": ""Start"" },
                { ""name"": ""LeftButton"" },
                { ""name"": ""RightButton"" },
                { ""name"": ""Select"" },
                { ""name"": ""Square"" },
                { ""name"": ""Triangle"" }
            ]
        },
        {
            ""name"": ""UI"",
            ""actions"": [
                { ""name"": ""Navigate"" },
                { ""name"": ""Submit"" },
                { ""name"": ""Cancel"" }
            ]
        }
    ]
}");
    }

    /// <summary>
    /// Destroys the owned asset, so this instance should not be used after Dispose.
    /// </summary>
    public void Dispose()
    {
        UnityEngine.Object.Destroy(asset);
    }

    /// <summary>
    /// Move, Cancel, Start, Select and Square appear in more than one map, so a "Map/Action" path
    /// such as "Menu/Cancel" picks the intended action.
    /// </summary>
    public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
    {
        return asset.FindAction(actionNameOrId, throwIfNotFound);
    }

    public IEnumerator<InputAction> GetEnumerator()
    {
        return asset.GetEnumerator();
    }

    /// <summary>
    /// The non-generic enumerator reuses the generic one, so both walk the same actions.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Enables every map at once, including both Player and Menu.
    /// </summary>
    public void Enable()
    {
        asset.Enable();
    }

    public void Disable()
    {
        asset.Disable();
    }
}
