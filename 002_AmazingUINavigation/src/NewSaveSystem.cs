/*
 * Implements the save interface by forwarding each call to the static LocalPlayerPrefs store, so
 * every instance reads and writes the same in-memory dictionaries. A read of a missing key makes
 * LocalPlayerPrefs insert the default without scheduling a save. Writes to an existing key start
 * its delayed file save.
 */
using UnityEngine;

public class NewSaveSystem : ISaveSystem
{
    public void SaveInt(string key, int value)
    {
        LocalPlayerPrefs.SetInt(key, value);
    }

    public int LoadInt(string key, int defaultValue = 0)
    {
        return LocalPlayerPrefs.GetInt(key, defaultValue);
    }

    public void AddInt(string key, int valueToAdd, int defaultValue = 0)
    {
        // Example: key missing, default 0, add 3, so GetInt inserts 0 without saving, and SetInt
        // then overwrites an existing entry with 3, which schedules the delayed save.
        int currentValue = LoadInt(key, defaultValue);
        SaveInt(key, currentValue + valueToAdd);
    }

    public void SaveFloat(string key, float value)
    {
        LocalPlayerPrefs.SetFloat(key, value);
    }

    public float LoadFloat(string key, float defaultValue = 0)
    {
        return LocalPlayerPrefs.GetFloat(key, defaultValue);
    }

    public void AddFloat(string key, float valueToAdd, float defaultValue = 0)
    {
        float currentValue = LoadFloat(key, defaultValue);
        SaveFloat(key, currentValue + valueToAdd);
    }

    public void SaveString(string key, string value)
    {
        LocalPlayerPrefs.SetString(key, value);
    }

    public string LoadString(string key, string defaultValue = "")
    {
        return LocalPlayerPrefs.GetString(key, defaultValue);
    }

    public void SaveBool(string key, bool value)
    {
        LocalPlayerPrefs.SetBool(key, value);
    }

    public bool LoadBool(string key, bool defaultValue = false)
    {
        return LocalPlayerPrefs.GetBool(key, defaultValue);
    }

    public bool HasKey(string key)
    {
        // True if the key is in any of the four typed dictionaries, so a key stored as an int
        // reports true even though LoadString for it still falls back to its default.
        return LocalPlayerPrefs.HasKey(key);
    }

    public void DeleteKey(string key)
    {
        // Clears the key from all four typed dictionaries at once and schedules a save.
        LocalPlayerPrefs.DeleteKey(key);
    }
    public void DeleteAll()
    {
        LocalPlayerPrefs.DeleteAll();
    }
}
