/*
 * Static entry point that routes every save and load call through one ISaveSystem instance, which
 * is NewSaveSystem until Use swaps it. Because the backend is a single shared field, a swap
 * affects all later callers at once. Values written through the old backend are not carried over.
 * Call Use before any reads or writes that should reach the new one.
 */
using UnityEngine;

public static class SaveManager
{
    private static ISaveSystem saveSystem = new NewSaveSystem();

    public static void Use(ISaveSystem newSystem)
    {
        // Passing null leaves no backend, and the next call through SaveManager throws
        // NullReferenceException.
        saveSystem = newSystem;
    }

    public static void SaveInt(string key, int value)
    {
        saveSystem.SaveInt(key, value);
    }

    public static int LoadInt(string key, int defaultValue = 0)
    {
        return saveSystem.LoadInt(key, defaultValue);
    }


    /// <summary>
    /// Unlike the backends, valueToAdd defaults to 1 here, so AddInt("key") increments the stored
    /// count by one.
    /// </summary>
    public static void AddInt(string key, int valueToAdd = 1, int defaultValue = 0)
    {
        saveSystem.AddInt(key, valueToAdd, defaultValue);
    }

    public static void SaveFloat(string key, float value)
    {
        saveSystem.SaveFloat(key, value);
    }

    public static float LoadFloat(string key, float defaultValue = 0)
    {
        return saveSystem.LoadFloat(key, defaultValue);
    }

    public static void AddFloat(string key, float valueToAdd, float defaultValue = 0)
    {
        saveSystem.AddFloat(key, valueToAdd, defaultValue);
    }

    public static void SaveString(string key, string value)
    {
        saveSystem.SaveString(key, value);
    }

    public static string LoadString(string key, string defaultValue = "")
    {
        return saveSystem.LoadString(key, defaultValue);
    }

    public static void SaveBool(string key, bool value)
    {
        saveSystem.SaveBool(key, value);
    }

    public static bool LoadBool(string key, bool defaultValue = false)
    {
        return saveSystem.LoadBool(key, defaultValue);
    }

    public static bool HasKey(string key)
    {
        return saveSystem.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        saveSystem.DeleteKey(key);
    }
    public static void DeleteAll()
    {
        saveSystem.DeleteAll();
    }
}
