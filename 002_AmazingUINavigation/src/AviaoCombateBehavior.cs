/*
 * When enabled, waits half a second, then starts quantity spawn coroutines spaced timeBetween
 * seconds apart. Each takes a point from GetRandomPosition within radius of this object,
 * optionally shows the location marker there and waits waitTime, then fires Skill at that point
 * through the MissileLineProjectile on the same object.
 */
using System.Collections;
using UnityEngine;

public class AviaoCombateBehavior : MonoBehaviour
{
	private MissileLineProjectile MissileLineProjectile;

	public SkillStruct Skill;

	public int quantity = 10;

	public float timeBetween = 0.1f;

	public float waitTime = 1f;

	public GameObject location;

	public float radius;

	private void Awake()
	{
		MissileLineProjectile = base.gameObject.GetComponent<MissileLineProjectile>();
	}

	private void OnEnable()
	{
		StartCoroutine(LifeCoroutine());
	}

	public IEnumerator LifeCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < quantity; i++)
		{
			// Each spawn runs as its own coroutine, so a marker's waitTime does not delay the next
			// spawn.
			StartCoroutine(Spawn(MissileLineProjectile.activateInfo));
			yield return new WaitForSeconds(timeBetween);
		}
	}

	public IEnumerator Spawn(SkillActivateInfo info)
	{
		Vector3 point = Singleton<GameManager>.Instance.GetRandomPosition(base.transform.position, radius, normalized: false, onlyGround: false, 0.1f);
		if (location != null)
		{
			Object.Instantiate(location, point, location.transform.rotation);
			yield return new WaitForSeconds(waitTime);
		}
		MissileLineProjectile.SpawnProjectile(Skill, point);
		yield return null;
	}
}
