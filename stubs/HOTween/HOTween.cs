// Stand-in for the Holoville.HOTween tween library (own code, the members the scripts call): To
// tweens a named Vector3 or float property of its target from its current value to the end value
// over the duration, one step per frame, driven by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutBounce
	}

	public class TweenParms
	{
		internal string m_Property;
		internal object m_EndValue;
		internal bool m_IsRelative;
		internal EaseType m_Ease = EaseType.Linear;

		public TweenParms Prop(string propName, object endVal)
		{
			return Prop(propName, endVal, false);
		}

		/// <summary>
		/// Each call overwrites the single stored property, so chained Prop calls tween only the
		/// last one, unlike HOTween, which tweens every property added to the parms.
		/// </summary>
		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			m_Property = propName;
			m_EndValue = endVal;
			m_IsRelative = isRelative;
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			m_Ease = easeType;
			return this;
		}
	}

	public class Tweener
	{
		internal object m_Target;
		internal PropertyInfo m_Property;
		internal object m_Start, m_End;
		internal float m_Duration, m_Elapsed;
		internal EaseType m_Ease;

		/// Moves the tween on; returns false once it has reached its end.
		internal bool Step(float dt)
		{
			UnityEngine.Object target = m_Target as UnityEngine.Object;
			if (!ReferenceEquals(target, null) && !target)
			{
				return false;
			}
			m_Elapsed += dt;
			float t = m_Duration <= 0 ? 1 : Mathf.Clamp01(m_Elapsed / m_Duration);
			float e = m_Ease == EaseType.Linear ? t : Bounce(t);
			if (m_Start is Vector3)
			{
				Vector3 a = (Vector3)m_Start, b = (Vector3)m_End;
				m_Property.SetValue(m_Target, a + (b - a) * e);
			}
			else
			{
				float a = Convert.ToSingle(m_Start), b = Convert.ToSingle(m_End);
				m_Property.SetValue(m_Target, a + (b - a) * e);
			}
			return t < 1;
		}

		static float Bounce(float t)
		{
			if (t < 1 / 2.75f)
			{
				return 7.5625f * t * t;
			}
			if (t < 2 / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}

	public class HOTween : MonoBehaviour
	{
		static HOTween s_Driver;
		static readonly List<Tweener> s_Tweens = new List<Tweener>();

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tween = new Tweener { m_Target = target, m_Duration = duration, m_Ease = parms.m_Ease };
			// Finds public properties only, and Step interpolates only Vector3 and float values,
			// whereas HOTween also tweens fields and other numeric types.
			tween.m_Property = target.GetType().GetProperty(parms.m_Property);
			tween.m_Start = tween.m_Property.GetValue(target);
			tween.m_End = parms.m_EndValue;
			if (parms.m_IsRelative)
			{
				tween.m_End = tween.m_Start is Vector3 ? (object)((Vector3)tween.m_Start + (Vector3)parms.m_EndValue) : Convert.ToSingle(tween.m_Start) + Convert.ToSingle(parms.m_EndValue);
			}
			if (!s_Driver)
			{
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				s_Driver = go.AddComponent<HOTween>();
			}
			s_Tweens.Add(tween);
			return tween;
		}

		public static int Kill(Tweener tween)
		{
			return s_Tweens.Remove(tween) ? 1 : 0;
		}

		void Update()
		{
			foreach (Tweener tween in s_Tweens.ToArray())
			{
				if (!tween.Step(Time.deltaTime))
				{
					s_Tweens.Remove(tween);
				}
			}
		}
	}
}
