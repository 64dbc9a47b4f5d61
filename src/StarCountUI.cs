using UnityEngine;

/// <summary>
/// Shows the stars won in all levels.
/// </summary>
public class StarCountUI : MonoBehaviour
{
	void Start()
	{
		guiText.text = GetTotalStarCount().ToString();
	}

	public int GetTotalStarCount()
	{
		return PlayerPrefs.GetInt("TOTAL_STAR_COUNT", 0);
	}

	public void Show(bool b)
	{
		guiText.enabled = b;
	}
}
