/*
 * Inspector values for the game: coin bonuses and costs, the default profile picture and the
 * loading tips. GUIDelegate plays s_DefaultUIButtonSound on each touch.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLogicGlobalSettings : MonoBehaviour
{
	public static AudioClip s_DefaultUIButtonSound;

	public AudioClip m_DefaultUIButtonSound;
	public int m_CoinBonusWhenConnectedToFacebook = 100;
	public int m_CoinBonusWhenLikeFacebookPage = 50;
	public int m_ExtraCarriageCoinsCost = 20;
	public Texture2D m_DefaultProfilePicture;
	public List<string> m_LoadingTips = new List<string>();
}
