/*
 * Each touch on a pack button stores that button's index as the choice, which starts at 0 by field
 * default. The getters read the chosen pack, so they throw if m_CoinPacks is empty. GetChoice and
 * GetIapKey return the same key.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Coin packs bought through the store: one button per pack, the first chosen at start.
/// </summary>
public class PopupPurchaseCoins : MonoBehaviour
{
	[System.Serializable]
	public class CoinPack
	{
		public string m_IapKey;
		public int m_Coins;
		public string m_RealCost;
	}

	public GUIDelegate m_YesDelegate;
	public GUIDelegate m_NoDelegate;
	public List<CoinPack> m_CoinPacks = new List<CoinPack>();
	public List<GUIDelegate> m_PackButtons = new List<GUIDelegate>();

	int m_Choice;

	void Start()
	{
		// Only the smaller of the two counts is wired; any extra buttons keep their existing label
		// and delegate.
		for (int i = 0; i < m_PackButtons.Count && i < m_CoinPacks.Count; ++i)
		{
			m_PackButtons[i].m_Index = i;
			m_PackButtons[i].guiText.text = m_CoinPacks[i].m_Coins + " coins for " + m_CoinPacks[i].m_RealCost;
			m_PackButtons[i].m_OnTouchedGUIDelegate = (idx, go) => m_Choice = idx;
		}
	}

	public string GetIapKey()
	{
		return m_CoinPacks[m_Choice].m_IapKey;
	}

	public int GetCoinContentChosen()
	{
		return m_CoinPacks[m_Choice].m_Coins;
	}

	public string GetChoice()
	{
		return m_CoinPacks[m_Choice].m_IapKey;
	}

	public string GetRealCost()
	{
		return m_CoinPacks[m_Choice].m_RealCost;
	}
}
