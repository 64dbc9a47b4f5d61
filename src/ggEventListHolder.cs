using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A list of sound events played together.
/// </summary>
public class ggEventListHolder : MonoBehaviour
{
	public List<AudioClip> m_Sounds = new List<AudioClip>();

	public void Apply()
	{
		foreach (AudioClip clip in m_Sounds)
		{
			ggAudioManager.Instance.Play(clip, 1.0f, ggAudioManager.eAudioType.SoundFX);
		}
	}
}
