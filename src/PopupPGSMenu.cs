using UnityEngine;

/// <summary>
/// The Google Play menu; Escape closes it through the home screen.
/// </summary>
public class PopupPGSMenu : MonoBehaviour
{
	public GUIDelegate m_BackButtonDelegate;

	HomeScreen m_HomeScreen;

	public void SetHomeScreen(HomeScreen homeScreen)
	{
		m_HomeScreen = homeScreen;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			m_HomeScreen.HidePGSMenu();
		}
	}
}
