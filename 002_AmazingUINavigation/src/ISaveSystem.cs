/// <summary>
/// Contract for storing and reading int, float, string and bool values under string keys. Each Load
/// and numeric Add takes an optional default, and the contract also covers key checks, deleting one
/// key and DeleteAll.
/// </summary>
public interface ISaveSystem
{
    // Save methods
    void SaveInt(string key, int value);
    int LoadInt(string key, int defaultValue = 0);
    void AddInt(string key, int valueToAdd, int defaultValue = 0);
    void SaveFloat(string key, float value);
    float LoadFloat(string key, float defaultValue = 0f);
    void AddFloat(string key, float valueToAdd, float defaultValue = 0f);
    void SaveString(string key, string value);
    string LoadString(string key, string defaultValue = "");
    void SaveBool(string key, bool value);
    bool LoadBool(string key, bool defaultValue = false);
    bool HasKey(string key);
    void DeleteKey(string key);
    void DeleteAll();
}
