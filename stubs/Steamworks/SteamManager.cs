// Stand-in for the Steamworks.NET sample script SteamManager : the object that starts Steam and runs its callbacks every frame.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public partial class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;
    private bool m_bInitialized;
    private bool m_bStarted;

    // Read first, it makes the kept-across-scenes object (whose Awake starts Steam), as the sample does when no scene holds one;
    // false once SteamAPI.Shutdown has run.
    public static bool Initialized
    {
        get { return Instance.m_bInitialized && SteamAPI.Initialized; }
    }

    private static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                // Begun here too, since Awake waits while a scene setup is running.
                new GameObject("SteamManager").AddComponent<SteamManager>().Begin();
            }
            return s_instance;
        }
    }

    private void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Begin();
    }

    private void Begin()
    {
        if (m_bStarted)
        {
            return;
        }
        m_bStarted = true;
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed.");
        }
    }

    private void OnDestroy()
    {
        if (s_instance != this)
        {
            return;
        }
        s_instance = null;
        if (m_bInitialized)
        {
            SteamAPI.Shutdown();
        }
    }

    private void Update()
    {
        if (m_bInitialized)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
