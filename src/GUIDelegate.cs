using UnityEngine;

/// <summary>
/// A button: touching its GUITexture, while it may update, plays the default button sound and
/// calls m_OnTouchedGUIDelegate with the button's index and object.
/// </summary>
public class GUIDelegate : MonoBehaviour
{
	public delegate void OnTouchedGUIDelegate(int idx, GameObject go);

	public OnTouchedGUIDelegate m_OnTouchedGUIDelegate;
	public bool m_CanUpdate = true;
	public int m_Index;

	void Update()
	{
		if (m_CanUpdate && guiTexture != null && guiTexture.enabled && ggTouchManager.TouchedGUITexture(0, TouchPhase.Ended, guiTexture))
		{
			ggAudioManager.Instance.Play(GameLogicGlobalSettings.s_DefaultUIButtonSound, 1.0f, ggAudioManager.eAudioType.SoundFX);
			if (m_OnTouchedGUIDelegate != null)
			{
				m_OnTouchedGUIDelegate(m_Index, gameObject);
			}
		}
	}

	public void Show(bool b)
	{
		guiTexture.enabled = b;
	}

	public void SetCanUpdate(bool b)
	{
		m_CanUpdate = b;
	}
}
