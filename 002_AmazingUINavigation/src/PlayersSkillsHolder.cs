/*
 * Stores one player's acquired skills while the final battle runs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayersSkillsHolder
{
    public List<SkillStruct> playerSkills = new List<SkillStruct>();
}
