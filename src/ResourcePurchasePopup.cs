using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A popup that sells resources for coins: one button per purchase option, the first chosen at
/// start; yes is only touchable while the chosen option is affordable.
/// </summary>
public class ResourcePurchasePopup : MonoBehaviour
{
	public GUIDelegate m_YesDelegate;
	public GUIDelegate m_NoDelegate;
	public List<GUIDelegate> m_OptionButtons = new List<GUIDelegate>();

	List<Worker.ResourcePurchaseOption> m_Options;
	string m_Type;
	int m_Choice;

	protected void SetOptions(List<Worker.ResourcePurchaseOption> options, string type)
	{
		m_Options = options;
		m_Type = type;
		for (int i = 0; i < m_OptionButtons.Count; ++i)
		{
			bool used = i < options.Count;
			m_OptionButtons[i].gameObject.SetActive(used);
			if (used)
			{
				m_OptionButtons[i].m_Index = i;
				m_OptionButtons[i].guiText.text = options[i].m_HowManyResources + " " + type + " for " + options[i].m_HowManyCoins + " coins";
				m_OptionButtons[i].m_OnTouchedGUIDelegate = Choose;
			}
		}
		Choose(0, null);
	}

	void Choose(int idx, GameObject go)
	{
		m_Choice = idx;
		m_YesDelegate.m_CanUpdate = GetChosenCoinsCount() <= GameApplication.CoinScore;
		m_YesDelegate.guiText.text = m_YesDelegate.m_CanUpdate ? "Buy " + m_OptionButtons[idx].guiText.text : "Not enough coins";
	}

	public int GetChosenResourcesCount()
	{
		return m_Options[m_Choice].m_HowManyResources;
	}

	public int GetChosenCoinsCount()
	{
		return m_Options[m_Choice].m_HowManyCoins;
	}

	public string GetChoiceAsString()
	{
		return m_Type + "_x" + GetChosenResourcesCount();
	}
}
