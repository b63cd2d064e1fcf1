using TMPro;
using UnityEngine;

public static partial class Scenes
{
    // The legacy login and version gate (MenuManager: its name field, status text and login
    // button) and the legacy ranking list (RankingManager: its rows, row prefab and a button).
    public static void Login()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var menu = Child("MenuManager", canvas.transform, 0, 0).AddComponent<MenuManager>();
        menu.inputNome = Child("InputNome", canvas.transform, 0, 200).AddComponent<TMP_InputField>();
        NewButton("Logar", canvas.transform, 0, 100, menu.Logar);
        menu.status = Text("Status", canvas.transform, 0, 150, true);

        var ranking = Child("RankingManager", canvas.transform, 0, 0).AddComponent<RankingManager>();
        NewButton("UpdateRanking", canvas.transform, 0, 0, ranking.UpdateRanking);
        ranking.rankingContainer = Child("Rows", canvas.transform, 0, -100).transform;
        ranking.rankingPrefab = Child("Ranking", Prefabs(canvas.transform), 0, 0).AddComponent<Ranking>();
        Transform row = ranking.rankingPrefab.transform;
        ranking.rankingPrefab.posicao = Text("Posicao", row, -200, 0, true);
        ranking.rankingPrefab.nome = Text("Nome", row, 0, 0, true);
        ranking.rankingPrefab.textoTempo = Text("Tempo", row, 200, 0, true);
        NewEventSystem(menu.inputNome.gameObject);
    }
}
