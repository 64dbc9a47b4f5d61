/*
 * Instance creates the manager on first access, on a new GameObject kept across scene loads. Each
 * setter stores only its flag. Play picks the flag by type, so any value other than SoundFX or
 * Voice uses the music flag, and it logs only when that flag is on and the clip is not null. The
 * music clip is kept while music is off, so turning music back on logs it as playing.
 */
using UnityEngine;

/// <summary>
/// Plays sounds by type (sound effects, voices, music), each type on or off. There is no sound
/// device: a played clip is printed.
/// </summary>
public class ggAudioManager : MonoBehaviour
{
	public enum eAudioType
	{
		SoundFX,
		Voice,
		Music
	}

	static ggAudioManager s_Instance;

	bool m_SoundFXEnabled = true;
	bool m_VoiceEnabled = true;
	bool m_MusicEnabled = true;
	AudioClip m_Music;

	public static ggAudioManager Instance
	{
		get
		{
			if (!s_Instance)
			{
				GameObject go = new GameObject("ggAudioManager");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<ggAudioManager>();
			}
			return s_Instance;
		}
	}

	public void SetSoundFXEnabled(bool enabled)
	{
		m_SoundFXEnabled = enabled;
	}

	public void SetVoiceEnabled(bool enabled)
	{
		m_VoiceEnabled = enabled;
	}

	public void SetMusicEnabled(bool enabled)
	{
		// Logs only on a real change while music is set; toggling with no music just stores the
		// flag.
		if (m_Music != null && enabled != m_MusicEnabled)
		{
			Debug.Log("Music " + m_Music.name + (enabled ? " playing" : " stopped"));
		}
		m_MusicEnabled = enabled;
	}

	public void Play(AudioClip clip, float pitch, eAudioType type)
	{
		bool enabled = type == eAudioType.SoundFX ? m_SoundFXEnabled : type == eAudioType.Voice ? m_VoiceEnabled : m_MusicEnabled;
		if (enabled && clip != null)
		{
			Debug.Log("Sound " + clip.name + " (" + type + ")");
		}
	}

	public void PlayMusic(AudioClip music)
	{
		m_Music = music;
		if (m_Music != null && m_MusicEnabled)
		{
			Debug.Log("Music " + m_Music.name + " playing");
		}
	}

	public void StopMusic()
	{
		if (m_Music != null && m_MusicEnabled)
		{
			Debug.Log("Music " + m_Music.name + " stopped");
		}
		// The clip is cleared even while music is off, so a later enable logs nothing.
		m_Music = null;
	}
}
