// The scenes, built in code as the engine's scene files would hold them, registered by name.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public static readonly List<string> Names = new List<string>();

	/// The backend stand-in, started in-process on a free loopback port; the scenes' backend URL
	/// fields point at it. BIRDCAGE_TOKEN_SECONDS sets its session lifetime.
	public static BirdCageServer Backend;

	public static void Register()
	{
		if (Backend == null)
		{
			Backend = new BirdCageServer(BirdCageServer.FreePort());
			string lifetime = Environment.GetEnvironmentVariable("BIRDCAGE_TOKEN_SECONDS");
			if (!string.IsNullOrEmpty(lifetime))
			{
				Backend.TokenLifetime = TimeSpan.FromSeconds(double.Parse(lifetime));
			}
		}
		Add("bcuitest", BuildBCUITest);
	}

	static void Add(string name, Action builder)
	{
		if (!Names.Contains(name))
		{
			Names.Add(name);
		}
		Host.RegisterScene(name, builder);
	}

	static void BuildBCUITest()
	{
		BCUITest test = new GameObject("BCUITest").AddComponent<BCUITest>();
		test.m_BirdCageURL = Backend.Url;
		test.m_GameID = "track-game";
	}
}
