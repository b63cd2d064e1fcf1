using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootScene : MonoBehaviour
{
    System.Collections.IEnumerator Start()
    {
        // Aguarda o próximo frame para garantir que tudo foi inicializado
        yield return null;
        // The saved scene name is read only after LocalPlayerPrefs reports it is initialized.
        yield return new WaitUntil( () => LocalPlayerPrefs.initialized == true);
        
        string savedScene = PlayerPrefs.GetString("Scene", "");
        if (!string.IsNullOrEmpty(savedScene)) // Verifica se há uma cena salva
        {
            // Loading is skipped when the saved scene is already the active one. Only that case
            // and an empty key reach the warning.
            if(savedScene != SceneManager.GetActiveScene().name){
                SceneManager.LoadScene(savedScene); // Carrega a cena salva
                yield break;
            }
        }
        Debug.LogWarning("Nenhuma cena original detectada para carregar ou já estamos nela.");
    }
}
