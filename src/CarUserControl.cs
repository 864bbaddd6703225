using UnityEngine;

/// <summary>
/// The player's car. While OverrideTarget is set the car steers itself toward it, and clears it
/// once it is reached.
/// </summary>
public class CarUserControl : MonoBehaviour
{
	public static CarUserControl Instance;

	public Renderer mainRenderer;

	public Transform OverrideTarget;

	public float speed = 10f;

	public float turnSpeed = 180f;

	public float reachDistance = 1f;

	private void Awake()
	{
		Instance = this;
	}

	private void Update()
	{
		if (this.OverrideTarget == null)
		{
			return;
		}
		// Steering works on the ground plane: the car turns about its vertical axis only.
		Vector3 toTarget = this.OverrideTarget.position - base.transform.position;
		toTarget.y = 0f;
		if (toTarget.magnitude <= this.reachDistance)
		{
			this.OverrideTarget = null;
			return;
		}
		Quaternion look = Quaternion.LookRotation(toTarget);
		base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, look, this.turnSpeed * Time.deltaTime);
		// It slows while the target is off to the side, so it turns in rather than circling it.
		float facing = Mathf.Clamp01(Vector3.Dot(base.transform.forward, toTarget.normalized));
		base.transform.position += base.transform.forward * Mathf.Min(this.speed * facing * Time.deltaTime, toTarget.magnitude);
	}
}
