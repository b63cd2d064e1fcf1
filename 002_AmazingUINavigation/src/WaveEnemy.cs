/*
 * Serializable wave-entry data pairing an enemy asset with spawn count, probability, flags and a
 * drop.
 */
using UnityEngine;

[System.Serializable]
public class WaveEnemy
{
	public PokemonScriptable enemy;
	/// <summary>
	/// Returns null when no enemy is assigned.
	/// </summary>
	public Sprite EnemySprite { get => enemy?.sprite; }
	public int quantity = 1;
	public float probability;
	public bool fakeBoss = false;
	public GameObject specialDrop;
}
