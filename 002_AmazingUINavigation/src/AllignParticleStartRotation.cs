/*
 * On enable, sets the particle start rotation to the object's negated z angle in radians (π/180
 * per degree), immediately and again at the end of that frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AllignParticleStartRotation : MonoBehaviour
{
	private ParticleSystem ps;

	private ParticleSystem.MainModule main;

	private void OnEnable()
	{
		ps = GetComponent<ParticleSystem>();
		StartCoroutine(DelayedCall());
	}

	private IEnumerator DelayedCall()
	{
		AllignRotation();
		yield return new WaitForEndOfFrame();
		AllignRotation();
	}

	private void AllignRotation()
	{
		main = ps.main;
		main.startRotation = 0.017453292f * -base.transform.eulerAngles.z;
	}
}
