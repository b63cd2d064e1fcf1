/*
 * Declares serializable data classes: ItemJson pairs an id with a level, and FinalStats holds a
 * level, stage, two relic strings, end time and skill statistics.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSettings;
using ZLinq;

[System.Serializable]
public class ItemJson
{
    public int id;
    public int level;
}

[System.Serializable]
public class FinalStats
{
    public int level;
    public string stage;
    public string relic1;
    public string relic2;

    public string endTime;
    
    public string nomePc;
    public List<SkillsStatisticsJson> statistics = new List<SkillsStatisticsJson>();
}
