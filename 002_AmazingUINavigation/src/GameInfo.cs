/*
 * Serializable settings holder; the constructor sets selectedCharacters to {0, 4}.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameInfo
{
    public bool firstOpen;
    public int selectedStage;
    public List<int> selectedCharacters;
    public bool multiplayer;

    public GameInfo()
    {

        selectedCharacters = new() {0, 4};
    }
}
