using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PrireliaPorting;
using UnityEngine;

/// <summary>
/// LocalPlayerPrefs is a simple key value storing system that stores game settings.
/// To read values from the class use LocalPlayerPrefs.GetX() where X can be any of the basic types like int,bool,string,float.
/// Also provide it a default value in case the given key doesnt exist, and it will return the defaultValue.
/// To set a value use LocalPlayerPrefs.SetX() instead, this will set a value even if the key does not exist.
/// </summary>

public static class LocalPlayerPrefs
{
    /// <summary>
    /// Set after Load finishes, whether or not a save file was found.
    /// </summary>
    public static bool initialized = false;
    /// <summary>
    /// Each type has its own dictionary, so one key can hold an int and a string at once; HasKey
    /// and DeleteKey cover all four.
    /// </summary>
    static Dictionary<string, string> stringDictionary = new Dictionary<string, string>();
    static Dictionary<string, int> intDictionary = new Dictionary<string, int>();
    static Dictionary<string, float> floatDictionary = new Dictionary<string, float>();
    static Dictionary<string, bool> boolDictionary = new Dictionary<string, bool>();

    /// <summary>
    /// Writes within this window are coalesced: every new schedule cancels the pending one, so only
    /// the last change in a burst starts a save.
    /// </summary>
    static readonly int saveDelayMs = 2000;
    static CancellationTokenSource saveCts;
    /// <summary>
    /// Set while Save writes the file; a scheduled save waits in 100 ms steps until it clears.
    /// </summary>
    static bool _saving = false;

    /// <summary>
    /// True when LocalPlayerPrefs data changed since the last save.
    /// </summary>
    public static bool hasChanges { get; private set; }
    /// <summary>
    /// Invoked from a thread-pool task, not the Unity main thread, so handlers must not touch Unity
    /// objects directly.
    /// </summary>
    public static Action OnGameSaving;
    public static Action OnGameSaved;

    #region "Отримання даних"

    /// <summary>
    /// Function used to read an int value from the LocalPlayerPrefs class.
    /// </summary>
    /// <param name="key">The key for the value that we want to read.</param>
    /// <param name="defaultValue"> If the key doesnt exist it returns this value.</param>
    /// <returns></returns>
    public static int GetInt(string key, int defaultValue = 0)
    {
        // A missing key is stored with the default without scheduling a save, so later reads
        // return the same value.
        if (!intDictionary.ContainsKey(key))
        {
            SetInt(key, defaultValue, false);
            return defaultValue;
        }
        return intDictionary[key];
    }

    /// <summary>
    /// Function used to read a string value from the LocalPlayerPrefs class.
    /// </summary>
    /// <param name="key">The key for the value that we want to read.</param>
    /// <param name="defaultValue"> If the key doesnt exist it returns this value.</param>
    /// <returns></returns>
    public static string GetString(string key, string defaultValue = "")
    {
        if (!stringDictionary.ContainsKey(key))
        {
            SetString(key, defaultValue, false);
            return defaultValue;
        }
        return stringDictionary[key];
    }

    /// <summary>
    /// Function used to read a float value from the LocalPlayerPrefs class.
    /// </summary>
    /// <param name="key">The key for the value that we want to read.</param>
    /// <param name="defaultValue"> If the key doesnt exist it returns this value.</param>
    /// <returns></returns>
    public static float GetFloat(string key, float defaultValue = 0)
    {
        if (!floatDictionary.ContainsKey(key))
        {
            SetFloat(key, defaultValue, false);
            return defaultValue;
        }
        return floatDictionary[key];
    }

    /// <summary>
    /// Function used to read a bool value from the LocalPlayerPrefs class.
    /// </summary>
    /// <param name="key">The key for the value that we want to read.</param>
    /// <param name="defaultValue"> If the key doesnt exist it returns this value.</param>
    /// <returns></returns>
    public static bool GetBool(string key, bool defaultValue = false)
    {
        if (!boolDictionary.ContainsKey(key))
        {
            SetBool(key, defaultValue, false);
            return defaultValue;
        }
        return boolDictionary[key];
    }
    #endregion

    #region "Установка даних"

    /// <summary>
    /// Funtion used to set or modify an int value.
    /// </summary>
    /// <param name="key">The key for the value that we wish to set.</param>
    /// <param name="value">The int value that we wish to set.</param>
    public static void SetInt(string key, int value = 0, bool save = true)
    {
        // A write to a key not yet in the dictionary only adds it; a save is scheduled only when
        // an existing key is overwritten with save true.
        hasChanges = true;
        if (!intDictionary.ContainsKey(key))
        {
            intDictionary.Add(key, value);
        }
        else
        {
            intDictionary[key] = value;
            if (save) ScheduleSave();
        }

    }

    /// <summary>
    /// Funtion used to set or modify a string value.
    /// </summary>
    /// <param name="key">The key for the value that we wish to set.</param>
    /// <param name="value">The string value that we wish to set.</param>
    public static void SetString(string key, string value = "", bool save = true)
    {
        // Null or empty keys are ignored, so they are never stored.
        if (string.IsNullOrEmpty(key)) return;
        hasChanges = true;
        if (!stringDictionary.ContainsKey(key))
        {
            stringDictionary.Add(key, value);
        }
        else
        {
            stringDictionary[key] = value;
            if (save) ScheduleSave();
        }
    }

    /// <summary>
    /// Funtion used to set or modify a float value.
    /// </summary>
    /// <param name="key">The key for the value that we wish to set.</param>
    /// <param name="value">The float value that we wish to set.</param>
    /// <param name="save"></param>
    public static void SetFloat(string key, float value = 0, bool save = true)
    {
        hasChanges = true;
        if (!floatDictionary.ContainsKey(key))
        {
            floatDictionary.Add(key, value);
        }
        else
        {
            floatDictionary[key] = value;
            if (save) ScheduleSave();
        }
    }

    /// <summary>
    /// Funtion used to set or modify a bool value.
    /// </summary>
    /// <param name="key">The key for the value that we wish to set.</param>
    /// <param name="value">The bool value that we wish to set.</param>
    public static void SetBool(string key, bool value = false, bool save = true)
    {
        hasChanges = true;
        if (!boolDictionary.ContainsKey(key))
        {
            boolDictionary.Add(key, value);
        }
        else
        {
            boolDictionary[key] = value;
            if (save) ScheduleSave();
        }
    }
    #endregion

    /// <summary>
    /// True if the key exists in any of the four typed stores.
    /// </summary>
    public static bool HasKey(string key)
    {
        return (intDictionary.ContainsKey(key) || floatDictionary.ContainsKey(key) || stringDictionary.ContainsKey(key) || boolDictionary.ContainsKey(key));
    }


    /// <summary>
    /// Removes the key from every typed store and always schedules a save.
    /// </summary>
    public static void DeleteKey(string key)
    {
        intDictionary.Remove(key);
        floatDictionary.Remove(key);
        stringDictionary.Remove(key);
        boolDictionary.Remove(key);
        ScheduleSave();
    }

    public static void DeleteAll()
    {
        stringDictionary.Clear();
        floatDictionary.Clear();
        intDictionary.Clear();
        boolDictionary.Clear();
        ScheduleSave();
    }

    /// <summary>
    /// Fire-and-forget: returns at once, and the write happens saveDelayMs later on a background
    /// task unless a newer call cancels it.
    /// </summary>
    private static void ScheduleSave()
    {
        hasChanges = true;
        saveCts?.Cancel();
        saveCts = new CancellationTokenSource();
        CancellationToken token = saveCts.Token;
        Task.Run(async () =>
        {
            try
            {
                OnGameSaving?.Invoke();
                await Task.Delay(saveDelayMs, token);
                while (_saving) await Task.Delay(100, token);
                // Checked again after the wait, since a cancel between the delays does not throw.
                if (!token.IsCancellationRequested)
                {
                    await Save();
                    OnGameSaved?.Invoke();
                }
            }
            catch (TaskCanceledException) { /* ігноруємо повтори */ }
        });

    }

    /// <summary>
    /// Skips when nothing changed; Serialize clears hasChanges, and it is cleared again after the
    /// write completes.
    /// </summary>
    public static async Task Save()
    {
        if (!hasChanges) return;
        _saving = true;
        byte[] rawData = Serialize();
        // The write path comes from PrireliaManager.INSTANCE.fullPath and is not built here.
        string path = $"{PrireliaManager.INSTANCE.fullPath}";
        Debug.Log(path);
        await File.WriteAllBytesAsync(path, rawData);
        hasChanges = false;
        _saving = false;

    }

    /// <summary>
    /// Reads persistentDataPath/GameData; with no file or an empty one, the in-memory stores are
    /// left as they are.
    /// </summary>
    public static async Task Load()
    {
        byte[] rawData = new byte[0];
        string path = Path.Combine(Application.persistentDataPath, $"GameData");
        if (File.Exists(path))
        {
            rawData = await File.ReadAllBytesAsync(path);
        }
        if (rawData.Length > 0) Deserialize(rawData);
        initialized = true;
    }

    /// <summary>
    /// Dictionaries are flattened to KeyValuePair arrays for Json.NET; the constructor snapshots
    /// the live stores, so building one captures the current state.
    /// </summary>
    [System.Serializable]
    public class ContainerData
    {
        /// <summary>
        /// модель зберігання у вигляді масивів key & value. І для кожного масиву окремо обробка.
        /// </summary>
        public KeyValuePair<string, string>[] stringDictionary;
        public ContainerData()
        {
            stringDictionary = LocalPlayerPrefs.stringDictionary.ToArray();
            intDictionary = LocalPlayerPrefs.intDictionary.ToArray();
            floatDictionary = LocalPlayerPrefs.floatDictionary.ToArray();
            boolDictionary = LocalPlayerPrefs.boolDictionary.ToArray();
        }
        public KeyValuePair<string, int>[] intDictionary;
        public KeyValuePair<string, float>[] floatDictionary;
        public KeyValuePair<string, bool>[] boolDictionary;
    }

    /// <summary>
    /// Snapshots all four stores to UTF-8 JSON and marks the data as saved.
    /// </summary>
    public static byte[] Serialize()
    {
        hasChanges = false;
        ContainerData data = new ContainerData();
        string json = JsonConvert.SerializeObject(data);  // зберігання даних класу у вигляді JSON
        return Encoding.UTF8.GetBytes(json);
    }

    /// <summary>
    /// Malformed JSON or a null result returns early and leaves the current stores untouched.
    /// </summary>
    public static void Deserialize(byte[] data)
    {
        ContainerData Container;
        try
        {
            Container = JsonConvert.DeserializeObject<ContainerData>(Encoding.UTF8.GetString(data));
        }
        catch (JsonException)
        {
            return;
        }
        if (Container == null) return;

        // у кожному з цих циклів заповнюємо масив відповідним типом
        // обнулення.
        stringDictionary = new Dictionary<string, string>();
        // Refilling through SetX keeps the empty-key rule for strings; a missing array in the JSON
        // leaves the field null and throws here.
        for (int i = 0; i < Container.stringDictionary.Length; i++)
        {
            var KeyValuePair = Container.stringDictionary[i];
            SetString(KeyValuePair.Key, KeyValuePair.Value);
        }
        intDictionary = new Dictionary<string, int>();
        for (int i = 0; i < Container.intDictionary.Length; i++)
        {
            var KeyValuePair = Container.intDictionary[i];
            SetInt(KeyValuePair.Key, KeyValuePair.Value);
        }
        floatDictionary = new Dictionary<string, float>();
        for (int i = 0; i < Container.floatDictionary.Length; i++)
        {
            var KeyValuePair = Container.floatDictionary[i];
            SetFloat(KeyValuePair.Key, KeyValuePair.Value);
        }
        boolDictionary = new Dictionary<string, bool>();
        for (int i = 0; i < Container.boolDictionary.Length; i++)
        {
            var KeyValuePair = Container.boolDictionary[i];
            SetBool(KeyValuePair.Key, KeyValuePair.Value);
        }
        // Reset last, since the SetX calls above mark the data as changed.
        hasChanges = false;
    }
}
