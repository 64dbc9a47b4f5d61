using UnityEngine;

public static class GameUI
{
	/// <summary>
	/// Shows the loading popup with a random tip; returns the tip's length.
	/// </summary>
	public static int SpawnLoadingPopup(Popup prefab, GameLogicGlobalSettings settings)
	{
		Popup popup = (Popup)Object.Instantiate(prefab);
		string tip = settings.m_LoadingTips[Random.Range(0, settings.m_LoadingTips.Count)];
		popup.guiText.text = tip;
		return tip.Length;
	}
}
