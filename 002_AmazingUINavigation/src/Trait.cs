/*
 * Defines a trait asset. Its localized name and description are looked up under the "Traits/"
 * prefix, and its level for a count is the number of TraitData thresholds that count reaches.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

//Criar o ScriptableObject
[CreateAssetMenu(fileName = "Trait", menuName = "ScriptableObjects/Trait", order = 1)]
public class Trait : ScriptableObject {
    public string traitName;
    public string traitNameLoc;
    public string traitDescription;
    public Sprite traitIcon;

    public TraitStack stack;
    public List<TraitData> traitData = new List<TraitData>();
    public string TraitName => LocalizationManager.GetTranslation("Traits/" + traitNameLoc);
    public string TraitDescription => LocalizationManager.GetTranslation("Traits/" + traitDescription);

    /// <summary>
    /// Counts every entry whose quantity is at most number, without assuming any order. Thresholds
    /// 2, 4 and 6 with number 5 give level 2.
    /// </summary>
    public int GetTraitLevel(int number) {
        int level = 0;
        foreach (var trait in traitData) {
            if (number >= trait.quantity) ++level;
        }

        return level;
    }
}
