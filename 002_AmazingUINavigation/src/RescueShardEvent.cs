using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class RescueShardEvent : BaseEvent
{
    public bool specificCharacter;
    public CharacterEnum specificCharacterEnum;

    public CharacterEnum shardToRescue;
    private Character charac;

    public ShardEventCrystal eventCrystalPrefab;

    public Vector2 position;

    public override IEnumerator InternalPlay()
    {
        // Check for specified character participation
        if (specificCharacter)
        {
            // The character counts as present if any player plays it or has acquired a skill tied
            // to it.
            bool characterFound = false;
            foreach (Player player in PlayersManager.Instance.playerList)
            {
                if (player.character.characterEnum == specificCharacterEnum)
                {
                    characterFound = true;
                }

                if (!characterFound)
                {
                    // Also search for skills
                    foreach (SkillStruct skillStruct in player.AdquiredSkills)
                    {
                        if (skillStruct.skill.characterIndex == specificCharacterEnum)
                        {
                            characterFound = true;
                        }
                    }
                }
            }

            // Terminate the event if the character is not part of the run
            if (!characterFound)
                yield break;
        }

        // Check if the character is unlocked or not, so it can be added
        charac = DataCarrier.Instance.GetCharacter(shardToRescue);

        // Already unlocked characters cannot be rescued again, so the event ends before taking
        // over boss skipping or the UI.
        if (charac.unlocked)
            yield break;

        // This is set before the UI starts and stays set even if the event is later lost.
        GameManager.Instance.skipBoss = true;

        bool eventComplete = false;
        // Initialize the timer
        elapsedTime = 0f;

        yield return base.InternalPlay();

        yield return InitializeEventUI(true, 0f, "0s");

        // The crystal's onFinish sets this flag, and the loop below reads it once per frame.
        var onComplete = new UnityAction(() =>
        {
            eventComplete = true;
        });

        // Instantiate the crystal prefab at the configured position
        ShardEventCrystal eventCrystal = Object.Instantiate(eventCrystalPrefab, position, Quaternion.identity);
        // The element value is used as an index into the crystal's sprite list, so that list needs
        // an entry for every element.
        eventCrystal.Setup((int)charac.characterElement);
        eventCrystal.onFinish.AddListener(onComplete);

        // Continue the event for the specified time
        while (elapsedTime < eventTime)
        {
            // Completion jumps the timer to eventTime so the loop exits on its next check.
            if (eventComplete)
            {
                elapsedTime = eventTime;
            }
            else if (eventCrystal.playerList.Count > 0)
            {
                // Continue without updating
                yield return null;
            }
            else
            {
                // While players stand on the crystal the countdown is paused, so only time spent
                // off it counts toward defeat.
                elapsedTime += Time.deltaTime;
                uiManager.eventUi.description.text = GetEventStatusText();
                UpdateTimerDisplay();
                yield return null; // Wait until the next frame
            }
        }

        if (!eventComplete)
        {
            HandleDefeat();
        }
        else
        {
            // Wait for eventCrystal animation to complete
            yield return new WaitForSeconds(2.7f);

            // Add character
            Singleton<UIManager>.Instance.CaptureSpecificCharacter(PokeballType.MASTERBALL, shardToRescue);
            // The unlock is stored under the character name plus a suffix, and the rescue counter
            // goes up by one.
            SaveManager.SaveBool(shardToRescue + "_unlocker", true);
            SaveManager.AddInt("Rescues", 1, 0);

            // Cleanup
            Singleton<UIManager>.Instance.restartEnd.gameObject.SetActive(false);
        }

        // Despawn returns early if it already ran after a finished charge, so calling it again is
        // harmless.
        eventCrystal.Despawn();
        this.uiManager.eventUi.gameObject.SetActive(false);
    }

    public override void HandleDefeat()
    {
        // The game is finished as a loss before the base defeat handling runs.
        Singleton<GameManager>.Instance.FinishGame(false);
        base.HandleDefeat();
    }
}
