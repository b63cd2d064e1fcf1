/*
 * Runs the cutscene's hold-to-skip control and its exit. While the bound select input is held,
 * Update fills skipBar in unscaled time and calls EndCutscene once the bar is full; releasing the
 * input drains the bar. EndCutscene reads the scene name stored under the NextSceneAfterCutscene
 * PlayerPrefs key and falls back to Menu when that name is empty or not in the build list. It then
 * clears the key, stops all FMOD events on the master bus and loads the scene.
 */
using FMODUnity;
using Steamworks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CutsceneController : MonoBehaviour
{
    private const string NextSceneKey = "NextSceneAfterCutscene";
    private const string DefaultScene = "Menu";

    [Header("Configuração do Skip")]
    public float skipFillSpeed = 1.5f;
    public float resetSpeed = 5f;
    public Slider skipBar;
    public bool skiping = false;

    void Awake()
    {
        // Time scale is reset to 1 on entry. The skip bar moves with unscaledDeltaTime either way.
        Time.timeScale = 1.0f;
        skipBar.value = 0;
    }

    void Update()
    {
        // --- LÓGICA DA BARRA E SKIP ---
        if (skiping)
        {
            // Enche a barra
            skipBar.value += skipFillSpeed * Time.unscaledDeltaTime;

            // Example: with skipFillSpeed 1.5 and a maxValue of 1, holding fills the bar in about
            // 0.67 s. The clamp keeps the value at maxValue before the scene change.
            if (skipBar.value >= skipBar.maxValue)
            {
                skipBar.value = skipBar.maxValue;
                EndCutscene(); // Termina ao encher
            }
        }
        else
        {
            // Esvazia a barra suavemente se o jogador soltar o botão
            if (skipBar.value > 0)
            {
                // With resetSpeed 5, a full bar of 1 drains in 0.2 s after release, and the value
                // is floored at 0.
                skipBar.value -= resetSpeed * Time.unscaledDeltaTime;
                if (skipBar.value < 0) skipBar.value = 0;
            }
        }
    }

    public void EndCutscene()
    {
        string nextScene = PlayerPrefs.GetString(NextSceneKey, "");
        if (string.IsNullOrEmpty(nextScene) || !SceneExists(nextScene))
            nextScene = DefaultScene;

        // Clearing the key stops a later cutscene from reusing this destination.
        PlayerPrefs.SetString(NextSceneKey, "");
        PlayerPrefs.Save();

        RuntimeManager.GetBus("bus:/").stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        SceneManager.LoadScene(nextScene);
    }

    private bool SceneExists(string sceneName)
    {
        int sceneCount = SceneManager.sceneCountInBuildSettings;
        for (int i = 0; i < sceneCount; i++)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            // Compares the build path's file name without its extension, so a scene at
            // Assets/Scenes/Menu.unity matches the name Menu.
            string buildSceneName = System.IO.Path.GetFileNameWithoutExtension(path);
            if (buildSceneName == sceneName) return true;
        }
        return false;
    }

    public void OnSelectPress(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            skiping = true;
        }
        else if (context.canceled)
        {
            skiping = false;
        }
    }
}
