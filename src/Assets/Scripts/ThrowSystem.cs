/*
 * On each left mouse press, waits 0.09 seconds. If isEnabled is true at that moment, it fires the
 * animator trigger and throws a randomly rotated, spinning projectile toward the cursor. The
 * projectile gets a random audio pitch and is destroyed after 5 seconds, and then onShot is
 * invoked.
 */
using System;
using System.Collections;
using UnityEngine;

public class ThrowSystem : MonoBehaviour
{
	public bool isEnabled;

	public Animator anim;

	public string fireTriggerName = "Fire";

	public string ReloadTriggerName = "Reload";

	public GameObject projectilePrefab;

	public float throwForce = 5f;

	public float torqueForce = 15f;

	public Action onShot = delegate
	{
	};

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			StartCoroutine(ShotDelay());
		}
	}

	private IEnumerator ShotDelay()
	{
		yield return new WaitForSeconds(0.09f);
		if (isEnabled)
		{
			anim.SetTrigger(fireTriggerName);
			// The z offset of 100 puts the aim point 100 units in front of the main camera, under
			// the cursor.
			Vector3 targetPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 100f);
			Debug.DrawLine(transform.position, targetPoint, Color.red, 3f);
			GameObject projectile = Instantiate(projectilePrefab, transform.position, UnityEngine.Random.rotationUniform);
			projectile.GetComponent<Rigidbody>().AddForce(Vector3.Normalize(targetPoint - transform.position) * throwForce, ForceMode.Impulse);
			// Lifts the angular velocity cap so the spin from the torque impulse is not clamped.
			projectile.GetComponent<Rigidbody>().maxAngularVelocity = float.PositiveInfinity;
			projectile.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * torqueForce, ForceMode.Impulse);
			projectile.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.3f);
			Destroy(projectile, 5f);
			onShot();
		}
	}
}
