/*
 * Drives a stage picker page. Left and right input cycle a wrapped index over DataCarrier's stage
 * list, and LoadStage fills in the name, number, lore and portrait, hiding locked stages behind
 * "???" and a black tint. It then refreshes winner portraits, difficulty labels, medals, the stage
 * shader and the local rank from SaveManager keys built from that index. The triangle button
 * cycles the difficulty and saves it for every stage at once. A ranking popup requests a ranking
 * with the Steam ID and difficulty through a coroutine, while the play button fades to black and
 * loads "Stage1", with the loading flag blocking paging until OpenPage runs again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StageSelectionMenu : BaseMenuPage
{
    /// <summary>
    /// Holds the last ranking parsed by FetchRanking; it is replaced on each successful request and
    /// left as it was when a request fails.
    /// </summary>
    public RankingResponse rankingResponse;

    public void Start()
    {
        playButton.onClick.AddListener(PlayButton);
        TutorialCanvas.Show = true;
    }

    [Header("UI")]
    public Transform frame;
    public TextMeshProUGUI StageNameText;
    public TextMeshProUGUI StageNumberText;
    public TextMeshProUGUI StageLoreText;
    public Image StageImage;
    public Button playButton;

    public void StageAnimation()
    {
        // Completing any running tween first snaps the frame back to its rest scale, so rapid
        // paging does not stack punches on top of each other.
        frame.DOComplete();
        // SetUpdate(true) runs the punch independent of time scale, so it still plays after
        // PauseGame has been called.
        frame.DOPunchScale(new Vector3(-0.02f, -0.02f, -0.02f), 0.1f, 10, 1).SetUpdate(true);
    }

    public override void OpenPage(int playerIndex)
    {
        base.OpenPage(playerIndex);
        // The popup is hidden on every opening, because OnLeftButtonAction and OnRightButtonAction
        // refuse to page while it is active.
        popupRanking.gameObject.SetActive(false);

        // LoadStage also sets currentPage, so paging continues from the stage stored in
        // DataCarrier.
        LoadStage(DataCarrier.Instance.selectedStage);
        RefreshNavigation();
        // Clearing the selection first gives the play button a fresh select even when it was
        // already the selected object.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(playButton.gameObject);

        // Clears the flag set by PlayButton, so paging works again when the page is reopened.
        loading = false;
    }

    [Header("Winners")]
    public List<Image> charactersPortraits = new List<Image>();

    public void NextPage()
    {
        if (loading)
        {
            return;
        }

        onChangePage?.Invoke();
        // Wraps forward: with 8 stages, page 7 goes to (7 + 1) % 8 = 0.
        currentPage = (currentPage + 1) % DataCarrier.Instance.characterInfo.stages.Count;
        LoadStage(currentPage);
    }

    public void PreviousPage()
    {
        if (loading)
        {
            return;
        }

        onChangePage?.Invoke();
        // Adding Count before the modulo keeps the result non-negative: with 8 stages, page 0
        // becomes (0 - 1 + 8) % 8 = 7.
        currentPage = (currentPage - 1 + DataCarrier.Instance.characterInfo.stages.Count) % DataCarrier.Instance.characterInfo.stages.Count;

        LoadStage(currentPage);
    }

    /// <summary>
    /// Expects stageIndex to be a valid index into DataCarrier's stage list, and stores it as both
    /// the DataCarrier selection and currentPage.
    /// </summary>
    public void LoadStage(int stageIndex)
    {
        DataCarrier.Instance.SelectStage(stageIndex);
        // Must be set before SetMedalsUnlockState and UpdateLocalRankDisplay, which build their
        // save keys from currentPage rather than from stageIndex.
        currentPage = stageIndex;
        StageSO stageInfo = DataCarrier.Instance.characterInfo.stages[stageIndex];
        // A locked stage shows "???" for name and lore, a black-tinted portrait and a
        // non-interactable play button, but its number stays visible.
        StageNameText.text = stageInfo.unlocked ? LocalizationManager.GetTranslation(stageInfo.stageName) : "???";
        StageNumberText.text = $"{LocalizationManager.GetTranslation("Menu/stage_number")} {stageIndex + 1}";
        StageLoreText.text = stageInfo.unlocked ? LocalizationManager.GetTranslation(stageInfo.stageLore) : "???";
        StageImage.sprite = stageInfo.StagePortrait;
        StageImage.color = stageInfo.unlocked ? Color.white : Color.black;

        playButton.interactable = stageInfo.unlocked;
        StageAnimation();
        CheckWinners(stageIndex);
        // This must come before UpdateDifficultyDisplay and SetMedalsUnlockState, because both
        // return early when the group is inactive.
        difficultyOptionsGroup.SetActive(stageInfo.unlocked);
        // Falls back to difficulty 1 when nothing is saved; OnTriangleButtonAction writes the same
        // value under every stage's key.
        selectedDifficulty = SaveManager.LoadInt($"DifficultyLevelSt{stageIndex}", 1);
        UpdateDifficultyDisplay();
        SetMedalsUnlockState();
        UpdateLocalRankDisplay();

        // Reselects the play button after its interactable state may have changed.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(playButton.gameObject);
    }

    /// <summary>
    /// Slot i stands for character i in the key Stage{stageIndex}_Character{i}; a positive count
    /// turns it white and activates it, otherwise it turns black and keeps its active state.
    /// Returns how many characters have won the stage, a count LoadStage ignores.
    /// </summary>
    public int CheckWinners(int stageIndex)
    {
        int qtd = 0;
        for (int i = 0; i < charactersPortraits.Count; i++)
        {
            bool wonBefore = SaveManager.LoadInt($"Stage{stageIndex}_Character{i}", 0) > 0;
            charactersPortraits[i].color = wonBefore ? Color.white : Color.black;
            if (wonBefore)
            {
                charactersPortraits[i].gameObject.SetActive(true);
            }
            if (wonBefore)
            {
                qtd++;
            }
        }

        return qtd;
    }

    public void SetMedalsUnlockState()
    {
        // A locked stage has its group hidden by LoadStage, so its medals are left as they were.
        if (!difficultyOptionsGroup.activeSelf)
        {
            return;
        }
        // verifica se o jogador ganhou em cada dificuldade
        List<int> difficultiesWon = new List<int>();

        // pega os availableDifficulties e verifica se ganhou em cada um
        difficultiesWon.Add(SaveManager.LoadInt($"WinsStage{currentPage}Difficulty0", 0)); // jogador ganhou em dificuldade normal
        difficultiesWon.Add(SaveManager.LoadInt($"WinsStage{currentPage}Difficulty1", 0)); // jogador ganhou em dificuldade elite
        difficultiesWon.Add(SaveManager.LoadInt($"WinsStage{currentPage}Difficulty2", 0)); // jogador ganhou em dificuldade nightmare

        // Index i is the difficulty, 0 to 2; bounding the loop by both lists tolerates fewer than
        // three medals.
        for (int i = 0; i < difficultiesWon.Count && i < medalDisplays.Count; i++)
        {
            bool hasWon = difficultiesWon[i] != 0;
            // Brightness is 1 for a difficulty won at least once and 0 otherwise, set on each
            // medal image's material.
            medalDisplays[i].material.SetFloat("_Brightness", hasWon ? 1f : 0f);
        }
    }

    [Header("Difficulty")]
    public GameObject difficultyOptionsGroup;

    [Header("Local Rank")]
    public GameObject localRankGroup;
    public List<Image> localRankMedals = new List<Image>();
    /// <summary>
    /// Shows the group only when at least one difficulty has a win, and lights medals up to the
    /// highest difficulty won. For example, wins on difficulties 0 and 2 give lastWon 2, so medals
    /// 0 to 2 turn white although difficulty 1 has no win.
    /// </summary>
    public void UpdateLocalRankDisplay()
    {
        // Unity's implicit bool check skips the update when the group is unassigned.
        if (!localRankGroup)
        {
            return;
        }

        int lastWon = 0;

        List<int> difficultiesWon = new List<int>();

        // pega os availableDifficulties e verifica se ganhou em cada um
        difficultiesWon.Add(SaveManager.LoadInt($"WinsStage{currentPage}Difficulty0", 0)); // jogador ganhou em dificuldade normal
        difficultiesWon.Add(SaveManager.LoadInt($"WinsStage{currentPage}Difficulty1", 0)); // jogador ganhou em dificuldade elite
        difficultiesWon.Add(SaveManager.LoadInt($"WinsStage{currentPage}Difficulty2", 0)); // jogador ganhou em dificuldade nightmare

        int numWins = difficultiesWon.Count((v) => v != 0);

        localRankGroup.SetActive(numWins > 0);

        for (int i = 0; i < difficultiesWon.Count; i++)
        {
            if (difficultiesWon[i] != 0)
            {
                lastWon = i;
            }
        }

        for (int i = 0; i < localRankMedals.Count; i++)
        {
            localRankMedals[i].color = i <= lastWon ? Color.white : Color.black;
        }
    }

    [System.Serializable]
    public struct DifficultyShaderData
    {
        public ShaderType shaderType;
        public float fade;
        public Color color;
    }

    /// <summary>
    /// Chooses which of the three shader effects UpdateStageDifficultyShader turns on; the other
    /// two are zeroed.
    /// </summary>
    public enum ShaderType
    {
        Enchanted,
        SineGlow,
        Poison
    }

    public List<DifficultyShaderData> difficultiesShaderData;
    public TextMeshProUGUI difficulty1TextDisplay;
    public TextMeshProUGUI difficulty2TextDisplay;
    public TextMeshProUGUI difficulty3TextDisplay;
    public List<Image> medalDisplays;
    public List<Sprite> medalSprites;

    /// <summary>
    /// OnTriangleButtonAction keeps this in 0 to 2, while LoadStage takes whatever value is saved.
    /// </summary>
    public int selectedDifficulty;
    const int MAX_DIFFICULTY = 3;

    public UnityEvent OnChangeDifficultyEvent;

    /// <summary>
    /// The stage shader is updated before the early return, so a locked stage still gets the
    /// difficulty's look; labels and medal sprites are refreshed only for unlocked stages.
    /// </summary>
    public void UpdateDifficultyDisplay()
    {
        UpdateStageDifficultyShader();
        if (!difficultyOptionsGroup.activeSelf)
        {
            return;
        }
        // Exactly one label is enabled, matching the 0-based difficulty; any unassigned label is
        // skipped.
        if (difficulty1TextDisplay)
        {
            difficulty1TextDisplay.enabled = selectedDifficulty == 0;
        }
        if (difficulty2TextDisplay)
        {
            difficulty2TextDisplay.enabled = selectedDifficulty == 1;
        }
        if (difficulty3TextDisplay)
        {
            difficulty3TextDisplay.enabled = selectedDifficulty == 2;
        }

        UpdateButtonMedalsDisplay();
    }
    public void UpdateButtonMedalsDisplay()
    {
        for (int i = 0; i < medalDisplays.Count; i++)
        {
            // Medals up to and including the selected difficulty take sprite 0 and the rest take
            // sprite 1, so difficulty 1 gives medals 0 and 1 sprite 0 and medal 2 sprite 1.
            medalDisplays[i].sprite = selectedDifficulty >= i ? medalSprites[0] : medalSprites[1];
        }
    }

    public void UpdateStageDifficultyShader()
    {
        if (!StageImage || difficultiesShaderData.Count < 1)
        {
            return;
        }
        // The modulo wraps the index: with 2 entries, difficulty 2 uses entry 0.
        DifficultyShaderData data = difficultiesShaderData[selectedDifficulty % difficultiesShaderData.Count];
        Material m = StageImage.material;
        // Only the chosen effect gets its fade and colour; the others are set to 0 and clear so
        // the previous difficulty's effect does not linger.
        m.SetFloat("_EnchantedFade", data.shaderType == ShaderType.Enchanted ? data.fade : 0);
        m.SetFloat("_SineGlowFade", data.shaderType == ShaderType.SineGlow ? data.fade : 0);
        m.SetColor("_SineGlowColor", data.shaderType == ShaderType.SineGlow ? data.color : Color.clear);
        m.SetFloat("_PoisonFade", data.shaderType == ShaderType.Poison ? data.fade : 0);
        m.SetColor("_PoisonColor", data.shaderType == ShaderType.Poison ? data.color : Color.clear);
    }

    [Header("Rank")]
    public GameObject popupRanking;
    public Button closeRankingButton;
    public CanvasGroup blackScreen;
    public RankingUI myRank;
    public List<RankingUI> rankingUI = new List<RankingUI>();
    public List<int> unlockedStages;
    /// <summary>
    /// Index of the stage on show, shared by paging, medal and rank lookups.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// True from PlayButton until OpenPage; NextPage and PreviousPage do nothing while it is set.
    /// </summary>
    private bool loading;

    public Image gridBox;
    public Image loadingicon;

    public UnityEvent onPlayGame;
    public UnityEvent onChangePage;

    /// <summary>
    /// Ignored while LobbyManager blocks input. The one-second fade runs independent of time scale
    /// because PauseGame(true) is called first, and the scene loads only when the fade completes.
    /// </summary>
    public void PlayButton()
    {
        if (LobbyManager.Instance.blockInput)
        {
            return;
        }

        // Alpha is reset so the fade always starts from transparent.
        blackScreen.alpha = 0;
        SettingsManager.Instance.PauseGame(true);
        loading = true;

        onPlayGame?.Invoke();
        blackScreen.DOFade(1, 1).SetUpdate(true).OnComplete(() =>
        {
            SceneManager.LoadScene("Stage1");
        });
    }

    const string BaseUrl = "https://ranking-api.example/ranking";

    /// <summary>
    /// Steam persona name, reread on each ranking request and shown in the unranked row.
    /// </summary>
    private string playerName = string.Empty;
    public List<TextMeshProUGUI> rankingDifficultiesDisplays;
    public List<Image> rankingMedalsDisplays;
    /// <summary>
    /// Local player's Steam ID, kept so ranking rows can be matched against it.
    /// </summary>
    ulong steamIDInt;

    /// <summary>
    /// Resets the popup (spinner on, grid and rows hidden) and marks the selected difficulty on its
    /// labels and medals before sending the request. When Steam is not initialized it returns with
    /// the spinner still showing.
    /// </summary>
    public void GetVersionRanking(bool coop)
    {
        if (loadingicon)
        {
            loadingicon.enabled = true;
        }

        if (gridBox)
        {
            gridBox.enabled = false;
        }

        myRank.gameObject.SetActive(false);
        foreach (RankingUI rankingItem in rankingUI)
        {
            rankingItem.gameObject.SetActive(false);
        }

        for (int i = 0; i < rankingDifficultiesDisplays.Count; i++)
        {
            rankingDifficultiesDisplays[i].enabled = selectedDifficulty == i;
        }

        for (int i = 0; i < rankingMedalsDisplays.Count; i++)
        {
            rankingMedalsDisplays[i].color = selectedDifficulty >= i ? Color.white : Color.black;
        }

        Debug.Log($"Procurando ranking {coop}");

        if (!SteamManager.Initialized)
        {
            Debug.LogError("Steam não está inicializado!");
            return;
        }

        CSteamID localPlayerSteamID = SteamUser.GetSteamID();
        playerName = SteamFriends.GetPersonaName();
        steamIDInt = localPlayerSteamID.m_SteamID;
        string build = DataCarrier.Instance.version;
        // The path holds the build version, the saved "stage" value, the coop flag (formatted as
        // "True" or "False"), the Steam ID and the difficulty, in that order.
        string url = $"{BaseUrl}/{build}/{SaveManager.LoadInt("stage", 0)}/{coop}/{steamIDInt}/{selectedDifficulty}";
        Debug.Log(url);
        StartCoroutine(FetchRanking(url, OnVersionRankingReceived));
    }

    /// <summary>
    /// A player counts as ranked only when the response has their entry and it holds data for at
    /// least one character.
    /// </summary>
    private bool PlayerHasRanking(RankingResponse ranking)
    {
        return ranking.minha_posicao != null && ranking.minha_posicao.characters_damage_data.Count > 0;
    }

    /// <summary>
    /// Fills up to five top rows and highlights any row whose steam_id matches the local player.
    /// The player's own row appears when they rank below fifth, since places 1 to 5 are already
    /// listed, or as an unranked row when they have no entry and the ranking is not empty.
    /// </summary>
    private void OnVersionRankingReceived(RankingResponse ranking)
    {
        myRank.gameObject.SetActive(false);
        myRank.SetupPlayerBox(true);

        if (PlayerHasRanking(ranking))
        {
            if (ranking.minha_posicao.posicao > 5)
            {
                myRank.gameObject.SetActive(true);
                myRank.Setup(ranking.minha_posicao);
            }
        }
        else
        {
            // jogador não participa do ranking
            if (ranking.ranking.Length > 0)
            {
                myRank.gameObject.SetActive(true);
                // The unranked row copies the multiplayer value of the first entry.
                myRank.SetupUnranked(playerName, ranking.ranking[0].multiplayer);
            }
        }

        foreach (RankingUI rankingItem in rankingUI)
        {
            rankingItem.gameObject.SetActive(false);
        }
        int qtd = ranking.ranking.Length;
        // Capped at five, so rankingUI needs at least min(5, entries) rows.
        if (qtd > 5)
        {
            qtd = 5;
        }

        for (int i = 0; i < qtd; i++)
        {
            rankingUI[i].gameObject.SetActive(true);
            rankingUI[i].Setup(ranking.ranking[i]);
            rankingUI[i].SetupPlayerBox(ranking.ranking[i].steam_id == steamIDInt);
        }

        if (loadingicon)
        {
            loadingicon.enabled = false;
        }

        if (gridBox)
        {
            gridBox.enabled = true;
        }
    }

    /// <summary>
    /// Runs as a coroutine, and the using block disposes the request once it finishes. On success
    /// it parses the body with JsonUtility, stores it in rankingResponse and invokes the callback;
    /// on failure it only logs, so the spinner set by GetVersionRanking keeps showing.
    /// </summary>
    private IEnumerator FetchRanking(string url, System.Action<RankingResponse> callback)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            Debug.Log(request.result);
            if (request.result == UnityWebRequest.Result.Success)
            {
                string json = request.downloadHandler.text;
                Debug.Log(json);
                RankingResponse response = JsonUtility.FromJson<RankingResponse>(json);

                rankingResponse = response;
                callback?.Invoke(response);
            }
            else
            {
                Debug.LogError($"Error fetching ranking from {url}: {request.error}");
            }
        }
    }

    public override void OnLeftButtonAction()
    {
        base.OnLeftButtonAction();
        // The base action always runs, but while the popup is active the input is consumed without
        // paging.
        if (popupRanking.gameObject.activeInHierarchy)
        {
            return;
        }

        PreviousPage();
    }

    public override void OnRightButtonAction()
    {
        base.OnRightButtonAction();
        if (popupRanking.gameObject.activeInHierarchy)
        {
            return;
        }

        NextPage();
    }

    public void OpenRankingPopup(bool coop)
    {
        // Moving focus to the close button keeps controller navigation on the popup.
        popupRanking.gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(closeRankingButton.gameObject);

        foreach (RankingUI rankingItem in rankingUI)
        {
            rankingItem.gameObject.SetActive(false);
        }

        GetVersionRanking(coop);
    }

    public void CloseRankingPopup()
    {
        // When the popup is already closed nothing changes, so focus is not pulled back to the
        // play button.
        if (!popupRanking.gameObject.activeSelf)
        {
            return;
        }

        popupRanking.gameObject.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(playButton.gameObject);
    }
    /// <summary>
    /// Cycles 0, 1, 2, 0 and saves the choice under every stage's DifficultyLevelSt key, so all
    /// stages share one difficulty. An open ranking popup is closed, since its rows were fetched
    /// for the previous difficulty.
    /// </summary>
    public override void OnTriangleButtonAction()
    {
        if (!difficultyOptionsGroup.activeSelf)
        {
            return;
        }

        selectedDifficulty = (selectedDifficulty + 1) % MAX_DIFFICULTY;

        for (int i = 0; i < DataCarrier.Instance.characterInfo.stages.Count; i++)
        {
            SaveManager.SaveInt($"DifficultyLevelSt{i}", selectedDifficulty);
        }

        OnChangeDifficultyEvent?.Invoke();
        UpdateDifficultyDisplay();
        CloseRankingPopup();
    }
}
