/*
 * Login screen. A saved user name is reloaded and locked, and Logar asks a status endpoint whether
 * the server is up and matches this build. The status number in the reply is compared with
 * Application.version parsed as an integer. A match saves the name and opens scene 1. A status of
 * 0 or a null parse counts as offline, and any other number asks the player to update.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Target type for JsonUtility.FromJson; only the status field of the reply is read.
/// </summary>
[System.Serializable]
public class ApiResponse
{
    public int status;
}

public class MenuManager : MonoBehaviour
{
    public TMP_InputField inputNome;
    public TextMeshProUGUI status;

    public void Start()
    {
        // Once a name is saved the field cannot be edited, so every later login uses the same
        // name.
        if (PlayerPrefs.HasKey("User"))
        {
            inputNome.text = PlayerPrefs.GetString("User");
            inputNome.interactable = false;
        }
    }

    public void Logar()
    {
        status.text = "Logando";
        if (string.IsNullOrEmpty(inputNome.text))
        {
            status.text = "Insira um nome";
            return;
        }
        string badusername = "https://status.example/status";
        // The request runs as a coroutine, so the result appears later in the status text rather
        // than as a return value.
        StartCoroutine(MakeGetRequest(badusername));
    }

    private IEnumerator MakeGetRequest(string url)
    {
        // The using block disposes the request on every exit, including the yield break branches.
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            // Envia a requisição e espera pela resposta
            yield return webRequest.SendWebRequest();

            // Verifica se houve erro na comunicação
            if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError)
            {
                status.text = "Erro na comunicação com o servidor: " + webRequest.error;
                Debug.LogError("Erro na solicitação: " + webRequest.error);
                ServerOff();
            }
            else
            {
                ApiResponse response = JsonUtility.FromJson<ApiResponse>(webRequest.downloadHandler.text);
                if (response != null)
                {
                    // Application.version must be a plain integer such as 7, or int.Parse throws.
                    // A reply of 7 then logs in, while 8 asks for an update.
                    if (response.status == int.Parse(Application.version))
                    {
                        status.text = "Sucesso!";
                        ServerOn();
                        yield break;
                    }
                    else
                    {
                        if (response.status == 0)
                        {
                            status.text = "Server offline!";
                            ServerOff();
                            yield break;
                        }
                        status.text = "Baixe a versão mais nova!";
                        yield break;
                    }
                }
                // Reached only when the reply parses to null.
                status.text = "Server offline!";
                ServerOff();
            }
        }
    }

    private void ServerOn()
    {
        // Checked again because the field is read afresh after the request finishes.
        if (string.IsNullOrEmpty(inputNome.text))
        {
            status.text = "Insira um nome";
            return;
        }
        // Start reloads and locks this stored name on the next launch.
        PlayerPrefs.SetString("User", inputNome.text);

        SceneManager.LoadScene(1);
    }

    private void ServerOff()
    {
        Debug.Log("Server Off");
    }
}
