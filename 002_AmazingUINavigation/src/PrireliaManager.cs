using System.IO;
using UnityEngine;

namespace PrireliaPorting
{
    /// <summary>
    /// Porting layer's save-path provider: sits in the boot scene, gives LocalPlayerPrefs the file it
    /// writes and starts the load of that same file.
    /// </summary>
    public class PrireliaManager : MonoBehaviour
    {
        public static PrireliaManager INSTANCE;

        /// <summary>
        /// The file LocalPlayerPrefs.Load reads, so what Save writes is what the next start reads.
        /// </summary>
        public string fullPath => Path.Combine(Application.persistentDataPath, "GameData");

        void Awake()
        {
            if (INSTANCE != null && INSTANCE != this)
            {
                Destroy(gameObject);
                return;
            }
            INSTANCE = this;
            DontDestroyOnLoad(gameObject);
            _ = LocalPlayerPrefs.Load();
        }
    }
}
