/*
 * An extension on GameObject that only calls SetActive with the given state.
 */
using UnityEngine;

public static class ggGameObject
{
	public static void SetActiveRecursivelyOK(this GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
