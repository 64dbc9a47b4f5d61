/*
 * Approx is true when value is within tolerance of target, inclusive, so Approx(1.05, 1, 0.1)
 * holds; Lerp forwards to Vector3.Lerp.
 */
using UnityEngine;

public static class ggMath
{
	public static bool Approx(float value, float target, float tolerance)
	{
		return Mathf.Abs(value - target) <= tolerance;
	}

	public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		return Vector3.Lerp(from, to, t);
	}
}
