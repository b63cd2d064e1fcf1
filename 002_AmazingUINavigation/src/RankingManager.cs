/*
 * Downloads ranking entries with an HTTP GET, parses the JSON array and builds one Ranking row per
 * entry under the container, after clearing the old rows.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RankingManager : Singleton<RankingManager>
{
    public Ranking rankingPrefab;
    public Transform rankingContainer;
    public SendJson[] stats;
    public SendJsonList statsj;
    public List<Sprite> iniciais;
    public List<SkillStruct> skills;
    public List<Skill> skillsIniciais;

    void Start()
    {
        CheckDPS();
    }

    public void CheckDPS()
    {
    }

    public void UpdateRanking()
    {
        // Destroy takes effect at frame end, so old rows are gone before the request finishes and
        // repeated calls do not stack rows.
        foreach (Transform child in rankingContainer)
        {
            Destroy(child.gameObject);
        }

        string url = "https://ranking-api.example/score";
        StartCoroutine(MakeGetRequest(url));
    }

    IEnumerator MakeGetRequest(string url)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            yield return webRequest.SendWebRequest();

            // On a connection or protocol error, only the message is logged and the container
            // stays empty.
            if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.LogError("Erro na solicitação: " + webRequest.error);
            }
            else
            {
                stats = JsonHelper.getJsonArray<SendJson>(webRequest.downloadHandler.text);

                for (int i = 0; i < stats.Length; i++)
                {
                    Ranking r = Instantiate(rankingPrefab, rankingContainer);
                    // The loop index is passed as the entry's position, in the order the server
                    // sent the entries.
                    r.InicializarRanking(stats[i], i);
                }
            }
        }
    }

    public class JsonHelper
    {
        public static T[] getJsonArray<T>(string json)
        {
            // JsonUtility cannot parse a top-level array, so "[...]" is wrapped as { "array":
            // [...] }, and that key must match the Wrapper field name.
            string newJson = "{ \"array\": " + json + "}";
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
            return wrapper.array;
        }

        [System.Serializable]
        private class Wrapper<T>
        {
            public T[] array;
        }
    }
}
