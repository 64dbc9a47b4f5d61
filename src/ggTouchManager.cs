/*
 * TouchedGUITexture is true only when the touch at that index exists, is in the given phase and
 * hits the texture; a null texture gives false.
 */
using UnityEngine;

public static class ggTouchManager
{
	public static int touchCount
	{
		get { return Input.touchCount; }
	}

	public static bool TouchedGUITexture(int touchIndex, TouchPhase phase, GUITexture texture)
	{
		if (texture == null || touchIndex >= Input.touchCount)
		{
			return false;
		}
		Touch touch = Input.GetTouch(touchIndex);
		return touch.phase == phase && texture.HitTest(touch.position);
	}
}
