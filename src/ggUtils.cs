/*
 * GetParent returns the parent's GameObject, or null for a root object.
 */
using UnityEngine;

public static class ggUtils
{
	public static GameObject GetParent(GameObject go)
	{
		return go.transform.parent == null ? null : go.transform.parent.gameObject;
	}
}
