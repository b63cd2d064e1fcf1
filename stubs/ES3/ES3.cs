// Stand-in for Easy Save 3 : keys kept as JSON in SaveFile.es3 under Application.persistentDataPath, written on each Save and read on each Load.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static partial class ES3
{
    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "SaveFile.es3"); }
    }

    public static void Save<T>(string key, T value)
    {
        JObject data = Read();
        // Each key holds the value's plain JSON, while Easy Save 3 wraps each value with a __type
        // entry, so the files of the two differ.
        data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, data.ToString(Formatting.Indented));
    }

    public static T Load<T>(string key)
    {
        JToken token;
        if (!Read().TryGetValue(key, out token))
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + FilePath + "\".");
        }
        return token.ToObject<T>();
    }

    public static bool KeyExists(string key)
    {
        return Read().ContainsKey(key);
    }

    public static void DeleteKey(string key)
    {
        JObject data = Read();
        if (data.Remove(key))
        {
            File.WriteAllText(FilePath, data.ToString(Formatting.Indented));
        }
    }

    public static void DeleteFile()
    {
        if (File.Exists(FilePath)) File.Delete(FilePath);
    }

    static JObject Read()
    {
        if (!File.Exists(FilePath)) return new JObject();
        return JObject.Parse(File.ReadAllText(FilePath));
    }
}
