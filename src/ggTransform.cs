/*
 * Static helpers that set a transform's world position or world rotation directly.
 */
using UnityEngine;

public static class ggTransform
{
	public static void SetPosition(Transform transform, Vector3 position)
	{
		transform.position = position;
	}

	public static void SetRotation(Transform transform, Quaternion rotation)
	{
		transform.rotation = rotation;
	}
}
