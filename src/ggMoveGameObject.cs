using UnityEngine;

/// <summary>
/// Moves its object from m_From to m_To (local positions) over m_Duration when played, and back
/// when rewound.
/// </summary>
public class ggMoveGameObject : MonoBehaviour
{
	public Vector3 m_From;
	public Vector3 m_To;
	public float m_Duration = 1.0f;

	float m_CurrentAnimTime;
	float m_Direction;

	public float Duration { get { return m_Duration; } }
	public float CurrentAnimTime { get { return m_CurrentAnimTime; } }

	public void FNC_Play()
	{
		m_Direction = 1;
	}

	public void FNC_Rewind()
	{
		m_Direction = -1;
	}

	void Update()
	{
		if (m_Direction == 0)
		{
			return;
		}
		m_CurrentAnimTime = Mathf.Clamp(m_CurrentAnimTime + m_Direction * Time.deltaTime, 0, m_Duration);
		transform.localPosition = Vector3.Lerp(m_From, m_To, m_CurrentAnimTime / m_Duration);
		if (m_CurrentAnimTime == 0 || m_CurrentAnimTime == m_Duration)
		{
			m_Direction = 0;
		}
	}
}
