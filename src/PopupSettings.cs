using UnityEngine;

/// <summary>
/// The settings popup: music, sound, Facebook and credits buttons that call the home screen, and
/// back (or Escape) to close it. Each button's label shows its state.
/// </summary>
public class PopupSettings : MonoBehaviour
{
	public GUIDelegate m_MusicButton;
	public GUIDelegate m_SoundButton;
	public GUIDelegate m_FacebookButton;
	public GUIDelegate m_CreditsButton;
	public GUIDelegate m_BackButton;

	HomeScreen m_HomeScreen;

	public void SetHomeScreen(HomeScreen homeScreen)
	{
		m_HomeScreen = homeScreen;
		m_MusicButton.m_OnTouchedGUIDelegate = (idx, go) => { m_HomeScreen.ToggleMusic(); SyncLabels(); };
		m_SoundButton.m_OnTouchedGUIDelegate = (idx, go) => { m_HomeScreen.ToggleSoundFX(); SyncLabels(); };
		m_FacebookButton.m_OnTouchedGUIDelegate = (idx, go) => m_HomeScreen.ToggleFacebookConnectionState();
		m_CreditsButton.m_OnTouchedGUIDelegate = (idx, go) => m_HomeScreen.ShowCredits();
		m_BackButton.m_OnTouchedGUIDelegate = (idx, go) => m_HomeScreen.HideSettings(true);
		SyncLabels();
		SyncFacebookButton();
	}

	void SyncLabels()
	{
		m_MusicButton.guiText.text = "Music " + (m_HomeScreen.GetMusicEnabled() ? "on" : "off");
		m_SoundButton.guiText.text = "Sound " + (m_HomeScreen.GetSoundFXEnabled() ? "on" : "off");
	}

	public void SyncFacebookButton()
	{
		m_FacebookButton.guiText.text = FB.IsLoggedIn ? "Disconnect Facebook" : "Connect Facebook";
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			m_HomeScreen.HideSettings(true);
		}
	}
}
