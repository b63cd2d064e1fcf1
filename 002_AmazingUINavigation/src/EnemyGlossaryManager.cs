/*
 * Data for an in-game glossary. A ScriptableObject lists stages, enemy entries and NPC entries,
 * and each entry's Valid checks SaveManager for whether it is available. An NPC is valid when it
 * does not start locked or when its npc_ key is saved as true. An enemy is valid once its
 * EnemyDeath_ counter is above zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyGlossary", menuName = "ScriptableObjects/EnemyGlossary", order = 1)]
public class EnemyGlossary : ScriptableObject
{
    public List<StageSO> stages = new List<StageSO>();
    public List<EnemyGlossaryElement> enemies = new List<EnemyGlossaryElement>();
    public List<NpcGlossaryElement> NPCs = new List<NpcGlossaryElement>();
}
[Serializable]
public class NpcGlossaryElement
{
    public Sprite npcSprite;
    public string npcName;

    public string npcID;
    //Texto Novo
    public string npcNameKey;
    
    public bool startLocked;
    public string npcUnlockKey;
    public string npcDescriptionKey;
    
    public bool Valid()
    {
        if (!startLocked)
            return true;
        return SaveManager.LoadBool("npc_" + npcID);
    }
}
[Serializable]
public class EnemyGlossaryElement
{
    public List<PokemonScriptable> enemyVariants = new List<PokemonScriptable>();
    public Sprite enemySprite;
    public string Name;
    public string ID;
    public string IntID;
    [TextArea(3, 5)] public string description;

    [HideInInspector] public int enemyIndex;
    
    
    /// <summary>
    /// Each new element gets a random ID that becomes part of its EnemyDeath_ save key.
    /// </summary>
    public EnemyGlossaryElement()
    {
        ID = Extensions.GetRandomID();
    }

    public bool Valid()
    {
        return (SaveManager.LoadInt("EnemyDeath_" + ID) > 0);
    }
}
