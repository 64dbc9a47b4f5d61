using UnityEngine;

/// <summary>
/// Turns the camera slowly around the scene until stopped.
/// </summary>
public class CameraDemo : MonoBehaviour
{
	public float m_DegreesPerSecond = 5.0f;

	void Update()
	{
		transform.rotation = transform.rotation * Quaternion.AngleAxis(m_DegreesPerSecond * Time.deltaTime, Vector3.up);
	}

	public void Stop()
	{
		enabled = false;
	}
}
