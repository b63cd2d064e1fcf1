/*
 * Implements the save interface on top of the ES3 library, so each value is stored in and read
 * from ES3's default file under its key. Every load checks KeyExists first and returns the
 * caller's default when the key is absent, without writing that default. AddInt and AddFloat read
 * the current value (or the default), add to it and save the sum.
 */
using UnityEngine;

public class ES3SaveSystem : ISaveSystem
{
    public void SaveInt(string key, int value)
    {
        ES3.Save(key, value);
    }

    public int LoadInt(string key, int defaultValue = 0)
    {
        if (!ES3.KeyExists(key))
        {
            return defaultValue;
        }
        return ES3.Load<int>(key);
    }

    public void AddInt(string key, int valueToAdd, int defaultValue = 0)
    {
        // Example: key absent, defaultValue 5, valueToAdd 2, so LoadInt returns 5 and 7 is saved;
        // the default is only ever stored as part of such a sum.
        int currentValue = LoadInt(key, defaultValue);
        SaveInt(key, currentValue + valueToAdd);
    }

    public void SaveFloat(string key, float value)
    {
        ES3.Save(key, value);
    }

    public float LoadFloat(string key, float defaultValue = 0)
    {
        if (!ES3.KeyExists(key))
        {
            return defaultValue;
        }
        return ES3.Load<float>(key);
    }

    public void AddFloat(string key, float valueToAdd, float defaultValue = 0)
    {
        float currentValue = LoadFloat(key, defaultValue);
        SaveFloat(key, currentValue + valueToAdd);
    }

    public void SaveString(string key, string value)
    {
        ES3.Save(key, value);
    }

    public string LoadString(string key, string defaultValue = "")
    {
        if (!ES3.KeyExists(key))
        {
            return defaultValue;
        }
        return ES3.Load<string>(key);
    }

    public void SaveBool(string key, bool value)
    {
        ES3.Save(key, value);
    }

    public bool LoadBool(string key, bool defaultValue = false)
    {
        if (!ES3.KeyExists(key))
        {
            return defaultValue;
        }
        return ES3.Load<bool>(key);
    }

    public bool HasKey(string key)
    {
        return ES3.KeyExists(key);
    }

    public void DeleteKey(string key)
    {
        ES3.DeleteKey(key);
    }

    public void DeleteAll()
    {
        // Removes the whole default ES3 file rather than single keys, so anything else written to
        // that file goes as well.
        ES3.DeleteFile();
    }
}
