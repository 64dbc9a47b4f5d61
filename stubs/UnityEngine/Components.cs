// Stand-in for the Unity engine's built-in components and assets: they hold their data and draw,
// play or sound nothing (the host's `show` lists the visible GUITextures and GUITexts).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		ARGB32,
		DXT1
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			name = "Texture2D " + width + "x" + height;
		}
	}

	public class Material : Object
	{
	}

	public sealed class GUISkin : Object
	{
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length = 1;

		public float length { get { return m_Length; } set { m_Length = value; } }
	}

	public enum WrapMode
	{
		Once,
		Loop
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] WrapMode m_WrapMode;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		/// <summary>
		/// Only reports whether a clip is set and animates nothing, unlike Unity, which plays the
		/// default clip.
		/// </summary>
		public bool Play()
		{
			return m_Clip != null;
		}
	}

	public sealed class GUITexture : Behaviour
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		[SerializeField] Rect m_PixelInset;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Rect pixelInset { get { return m_PixelInset; } set { m_PixelInset = value; } }

		/// <summary>
		/// Tests the point against pixelInset alone, while Unity also offsets that rectangle by the
		/// transform's viewport position.
		/// </summary>
		public bool HitTest(Vector3 screenPosition)
		{
			return enabled && gameObject.activeInHierarchy && m_PixelInset.Contains(screenPosition);
		}
	}

	public sealed class GUIText : Behaviour
	{
		[SerializeField] string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_SharedMaterials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material[] sharedMaterials { get { return m_SharedMaterials; } set { m_SharedMaterials = value; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}
}
