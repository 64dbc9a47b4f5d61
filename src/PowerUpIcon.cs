using UnityEngine;

/// <summary>
/// An in-game power-up button: touching its visible GUITexture uses the power-up.
/// </summary>
public class PowerUpIcon : MonoBehaviour
{
	public GameLogic m_GameLogic;

	public virtual void Use()
	{
	}

	void Update()
	{
		if (guiTexture.enabled && ggTouchManager.TouchedGUITexture(0, TouchPhase.Ended, guiTexture))
		{
			Use();
		}
	}
}
