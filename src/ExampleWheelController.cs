/*
 * Spins a rigidbody about its local x axis with the arrow keys and passes the clamped spin rate to
 * a material property.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
	public float acceleration;

	public Renderer motionVectorRenderer;

	Rigidbody m_Rigidbody;

	void Start()
	{
		m_Rigidbody = GetComponent<Rigidbody>();
		// 10000 / 100 makes the angular velocity limit 100.
		m_Rigidbody.maxAngularVelocity = 10000 / 100.0f;
	}

	void Update()
	{
		if (Input.GetKey(KeyCode.UpArrow))
			m_Rigidbody.AddRelativeTorque(new Vector3(-1 * acceleration, 0, 0), ForceMode.Acceleration);
		else if (Input.GetKey(KeyCode.DownArrow))
			m_Rigidbody.AddRelativeTorque(new Vector3(1 * acceleration, 0, 0), ForceMode.Acceleration);

		// Spin is scaled by 1/100 and clamped to ±0.25; an x angular velocity of -10 gives 0.1.
		var w = -m_Rigidbody.angularVelocity.x / 100.0f;

		if (motionVectorRenderer)
		{
			motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(w, -0.25f, 0.25f));
		}
	}

	static class Uniforms
	{
		/// <summary>
		/// The property id is looked up once and reused for every SetFloat call.
		/// </summary>
		internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
	}
}
