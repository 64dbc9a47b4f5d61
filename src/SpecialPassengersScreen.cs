using UnityEngine;

/// <summary>
/// The special passengers screen; Escape closes it as its back button does.
/// </summary>
public class SpecialPassengersScreen : MonoBehaviour
{
	public GUIDelegate m_BackButton;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			m_BackButton.m_OnTouchedGUIDelegate(m_BackButton.m_Index, m_BackButton.gameObject);
		}
	}
}
