/*
 * On application, adds quantity rerolls, six by default, through the UI manager rather than to the
 * actor.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/RerollRelic", order = 1)]
public class RerollRelic : Relic
{
    public int quantity = 6;
    
    public override void ApplyRelic(Actor actor)
    {
        UIManager.Instance.AddReroll(quantity);
    }
}
