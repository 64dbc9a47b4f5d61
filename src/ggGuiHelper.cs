/*
 * Holds a serializable text wrapper and a cached 1x1 ARGB32 texture named "white", created on
 * first call and returned to every later caller.
 */
using UnityEngine;

public class ggGuiHelper
{
	[System.Serializable]
	public class String
	{
		public string m_Text;
	}

	static Texture2D s_WhiteTexture;

	public static Texture2D CreateWhiteTexture()
	{
		if (s_WhiteTexture == null)
		{
			s_WhiteTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			s_WhiteTexture.name = "white";
		}
		return s_WhiteTexture;
	}
}
