/*
 * Builds the stage selection page as a tree of child objects under the object that Page returns,
 * storing each piece in a field of the StageSelectionMenu before returning it. RankingRow builds
 * each ranking row the same way, and it is called six times: five ranked rows and the player's own
 * row. The ranking popup is built in full and then hidden. Its Ranking and CloseRanking buttons
 * call the page's own OpenRankingPopup and CloseRankingPopup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The stage selection page: the stage's frame with its play button, the winners' portraits,
    // the difficulty medals, the local rank, and the ranking popup with its five rows and the
    // player's own.
    static StageSelectionMenu StagesPage(LobbyManager lobby)
    {
        var page = Page<StageSelectionMenu>(lobby, "StageSelection");
        GameObject go = page.gameObject;
        page.frame = Child("Frame", go.transform, 0, 0).transform;
        page.StageNameText = CharText("StageName", page.frame, 0, 300);
        page.StageNumberText = CharText("StageNumber", page.frame, 0, 350);
        page.StageLoreText = CharText("StageLore", page.frame, 0, -200);
        page.StageImage = CharImage("StageImage", page.frame, 0, 0);
        page.playButton = NewButton("Play", page.frame, 0, -300, () => { });
        // The button sits on the page itself, outside the frame, and passes false to
        // OpenRankingPopup.
        NewButton("Ranking", go.transform, 300, -300, () => page.OpenRankingPopup(false));
        page.backButton = NewButton("Back", go.transform, -300, -300, () => { });

        GameObject winners = Child("Winners", go.transform, 0, 400);
        // Steps through every enum value from Sid to LiuKong inclusive. Each portrait's x is
        // value*40 - 420, so value 0 sits at -420 and value 3 at -300. Every portrait starts
        // hidden, and charactersPortraits keeps the enum order.
        for (var c = CharacterEnum.Sid; c <= CharacterEnum.LiuKong; c++)
        {
            Image portrait = NewImage("Winner", winners.transform, (int)c * 40 - 420, 0, true);
            // Each portrait gets a new sprite named by the enum value's ToString.
            portrait.sprite = new Sprite { name = c.ToString() };
            portrait.gameObject.SetActive(false);
            page.charactersPortraits.Add(portrait);
        }

        page.difficultyOptionsGroup = Child("Difficulty", go.transform, 0, -250);
        Transform difficulty = page.difficultyOptionsGroup.transform;
        // All three difficulty labels are placed at the same spot, (0, 0) in the group.
        page.difficulty1TextDisplay = CharText("Normal", difficulty, 0, 0);
        page.difficulty2TextDisplay = CharText("Elite", difficulty, 0, 0);
        page.difficulty3TextDisplay = CharText("Nightmare", difficulty, 0, 0);
        // These lists are created here, while charactersPortraits, localRankMedals and rankingUI
        // are only added to, so those must already exist on the component.
        page.medalDisplays = new List<Image>();
        // Index 0 is the lit medal and index 1 the unlit one.
        page.medalSprites = new List<Sprite> { new Sprite { name = "MedalOn" }, new Sprite { name = "MedalOff" } };
        page.difficultiesShaderData = new List<StageSelectionMenu.DifficultyShaderData>();
        page.localRankGroup = Child("LocalRank", go.transform, 300, 300);
        page.rankingDifficultiesDisplays = new List<TextMeshProUGUI>();
        page.rankingMedalsDisplays = new List<Image>();
        // Index i is shared by medalDisplays, localRankMedals and difficultiesShaderData. The
        // medals sit at x 0, 50 and 100.
        for (int i = 0; i < 3; i++)
        {
            Image medal = NewImage("Medal" + i, difficulty, 50 * i, -30, true);
            // Gives each medal its own copy of the material, so changing _Brightness on one medal
            // leaves the others alone.
            medal.material = new Material(medal.material);
            medal.GetComponent<Shown>().materialFloat = "_Brightness";
            page.medalDisplays.Add(medal);
            page.localRankMedals.Add(CharImage("Medal" + i, page.localRankGroup.transform, 50 * i, 0));
            // Casts i to ShaderType, so difficulty i uses ShaderType value i.
            page.difficultiesShaderData.Add(new StageSelectionMenu.DifficultyShaderData
            {
                shaderType = (StageSelectionMenu.ShaderType)i, fade = 1f, color = Color.white
            });
        }

        page.popupRanking = Child("RankingPopup", go.transform, 0, 0);
        Transform popup = page.popupRanking.transform;
        page.closeRankingButton = NewButton("CloseRanking", popup, 0, -350, page.CloseRankingPopup);
        page.gridBox = CharImage("Grid", popup, 0, 0);
        page.loadingicon = CharImage("Loading", popup, 0, 0);
        for (int i = 0; i < 3; i++)
        {
            // All three labels share (0, 350). Their medals sit at x 0, 50 and 100.
            page.rankingDifficultiesDisplays.Add(CharText("Difficulty" + i, popup, 0, 350));
            page.rankingMedalsDisplays.Add(CharImage("Medal" + i, popup, 50 * i, 300));
        }
        for (int i = 0; i < 5; i++)
        {
            // Rows Rank1 to Rank5 sit at y = 200 - 80i, which gives 200, 120, 40, -40 and -120.
            // MyRank then goes below them at -250.
            page.rankingUI.Add(RankingRow("Rank" + (i + 1), popup, 200 - 80 * i));
        }
        page.myRank = RankingRow("MyRank", popup, -250);
        // Hidden after building, so the page opens without the popup.
        page.popupRanking.SetActive(false);

        page.blackScreen = Child("BlackScreen", go.transform, 0, 0).AddComponent<CanvasGroup>();
        // Each event starts with no listeners.
        page.onPlayGame = new UnityEvent();
        page.onChangePage = new UnityEvent();
        page.OnChangeDifficultyEvent = new UnityEvent();
        page.onOpen = new UnityEvent();
        page.onClose = new UnityEvent();
        return page;
    }

    // A row of the ranking: position, name, time, the run's characters, co-op icon, own-row box.
    static RankingUI RankingRow(string name, Transform parent, float y)
    {
        var row = Child(name, parent, 0, y).AddComponent<RankingUI>();
        row.positionText = CharText("Position", row.transform, -300, 0);
        row.nameText = CharText("Name", row.transform, -150, 0);
        row.timeText = CharText("Time", row.transform, 100, 0);
        // Two character slots per row, at x 200 and 250, between the time and the co-op icon at
        // 300.
        for (int i = 0; i < 2; i++)
        {
            CharacterVisualSelector visual = CharVisuals("Character" + i, row.transform);
            // CharVisuals takes no position, so the slot is placed here.
            visual.transform.localPosition = new Vector3(200 + 50 * i, 0, 0);
            row.characterVisuals.Add(visual);
        }
        row.multiplayerIcon = Child("Coop", row.transform, 300, 0);
        row.playerBox = Child("PlayerBox", row.transform, 0, 0);
        return row;
    }
}
