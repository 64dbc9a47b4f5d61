using System;
using System.IO;
using UnityEngine;

// Loads the example's scenes on a fresh engine stand-in and backend stand-in, and captures what the
// scripts print while the host clicks, touches and presses keys.
static class TestHost
{
	public static string Load(string scene)
	{
		Host.Reset();
		FB.Logout();
		BirdcageManager.DisableBirdcage();
		Prime31.IAP.SetTestPurchaseResult(false);
		GameApplication.UnSetAllSmartRestartStuff();
		if (Scenes.Backend != null)
		{
			Scenes.Backend.Dispose();
		}
		Scenes.Backend = new BirdCageServer(BirdCageServer.FreePort());
		BirdCageCredentials.UserID = null;
		BirdCageCredentials.Token = null;
		BirdCageCredentials.LastLogin = null;
		Scenes.Register();
		return Capture(() =>
		{
			Host.LoadScene(scene);
			Host.Run(0.1f);
		});
	}

	/// Touches each named GUITexture in turn, a few frames apart.
	public static string Touch(params string[] names)
	{
		return Capture(() =>
		{
			foreach (string name in names)
			{
				Host.Touch(name);
				Host.Run(0.1f);
			}
		});
	}

	public static string Key(KeyCode key)
	{
		return Capture(() =>
		{
			Host.PressKey(key);
			Host.Run(0.1f);
		});
	}

	public static string Capture(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static string Click(params string[] labels)
	{
		return Capture(() =>
		{
			foreach (string label in labels)
			{
				Host.Click(label);
				Host.Settle(5);
			}
		});
	}
}
