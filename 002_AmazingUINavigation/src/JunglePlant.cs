/*
 * Pairs a charge-collect plant prefab with its spawn weight.
 */
using System;
using UnityEngine;

[Serializable]
public class JunglePlant
{
    public ChargeCollectProp plantPrefab;
    public float chance = 1f;
}
