// The scenes, built in code as the engine's scene files would hold them, registered by name.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public static readonly List<string> Names = new List<string>();

	public static void Register()
	{
	}
}
