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

	private static Action v;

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
			Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 100f);
			Debug.DrawLine(base.transform.position, vector, Color.red, 3f);
			GameObject gameObject = UnityEngine.Object.Instantiate(projectilePrefab, base.transform.position, UnityEngine.Random.rotationUniform);
			gameObject.GetComponent<Rigidbody>().AddForce(Vector3.Normalize(vector - base.transform.position) * throwForce, ForceMode.Impulse);
			gameObject.GetComponent<Rigidbody>().maxAngularVelocity = float.PositiveInfinity;
			gameObject.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * torqueForce, ForceMode.Impulse);
			gameObject.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.3f);
			UnityEngine.Object.Destroy(gameObject, 5f);
			onShot();
		}
	}
}
