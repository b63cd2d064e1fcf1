using System;

public static class UniqueIDsManager
{
    /// <param name="prefix">The prefix to prepend to the unique ID.</param>
    /// <returns>A unique ID.</returns>
    public static string GetUniqueID(string prefix = "") {
        // A new GUID every call; an empty prefix returns the bare GUID.
        return prefix + Guid.NewGuid().ToString();
    }
}
