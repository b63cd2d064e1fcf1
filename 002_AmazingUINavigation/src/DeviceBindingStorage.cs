/*
 * Saves and loads the lobby's per-player device bindings as one JSON string under a single
 * SaveManager key, wrapping the list in an object so JsonUtility can serialize it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class DeviceBindingStorage
{
    private const string Key = "LobbyDeviceBindings";

    public static void Save(List<PlayerDeviceBinding> bindings)
    {
        // JsonUtility can't serialize a bare List at the top level, so the list goes inside the
        // wrapper's field.
        var wrapper = new PlayerDeviceBindingListWrapper {list = bindings};
        var json = JsonUtility.ToJson(wrapper);
        SaveManager.SaveString(Key, json);
        Debug.Log($"[Lobby/Storage] Salvo {bindings.Count} bindings.");
    }

    public static List<PlayerDeviceBinding> Load()
    {
        var json = SaveManager.LoadString(Key);
        if (string.IsNullOrEmpty(json))
            return new List<PlayerDeviceBinding>();

        var wrapper = JsonUtility.FromJson<PlayerDeviceBindingListWrapper>(json);
        Debug.Log($"[Lobby/Storage] Carregado {wrapper?.list?.Count ?? 0} bindings.");
        // An empty save, a null wrapper or a null list all give an empty list.
        return wrapper?.list ?? new List<PlayerDeviceBinding>();
    }
}
