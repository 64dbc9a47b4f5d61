using UnityEngine;

/// <summary>
/// Shows the coins; Spend takes coins from the player (a negative amount adds them).
/// </summary>
public class CoinCountUI : MonoBehaviour
{
	void Start()
	{
		Reset();
	}

	public void Reset()
	{
		UpdateGuiText(GameApplication.CoinScore);
	}

	public void UpdateGuiText(int coins)
	{
		guiText.text = coins.ToString();
	}

	public void Spend(int coins)
	{
		GameApplication.CoinScore -= coins;
		Reset();
	}

	public bool IsVisible()
	{
		return guiText.enabled;
	}

	public void Show(bool b)
	{
		guiText.enabled = b;
	}
}
