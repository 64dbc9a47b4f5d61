using UnityEngine;

/// <summary>
/// Asks whether to add a carriage for its cost; yes is only touchable with enough coins.
/// </summary>
public class PopupAddExtraCarriageQuestion : MonoBehaviour
{
	public GUIDelegate m_YesDelegate;
	public GUIDelegate m_NoDelegate;

	public void Init(GUIDelegate.OnTouchedGUIDelegate onYes, GUIDelegate.OnTouchedGUIDelegate onNo, int cost, int currentCoins)
	{
		m_YesDelegate.m_OnTouchedGUIDelegate = onYes;
		m_NoDelegate.m_OnTouchedGUIDelegate = onNo;
		m_YesDelegate.m_CanUpdate = currentCoins >= cost;
		guiText.text = "Add a carriage for " + cost + " coins?";
	}
}
