using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Each Play tweens the object's local position to m_To, the next one back to m_From.
/// </summary>
public class TweenLocalTransform : MonoBehaviour
{
	public Vector3 m_From;
	public Vector3 m_To;
	public float m_Duration = 0.5f;

	bool m_AtTo;

	public void Play()
	{
		m_AtTo = !m_AtTo;
		HOTween.To(transform, m_Duration, new TweenParms().Prop("localPosition", m_AtTo ? m_To : m_From).Ease(EaseType.Linear));
	}
}
