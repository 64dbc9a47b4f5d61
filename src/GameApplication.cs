/*
 * Persistent values are PlayerPrefs keys read with a default: sound settings and locks default to
 * 1 (on, locked), and counts and coins default to 0. Each worker or train type gets its own key,
 * made by appending the type name to a fixed prefix. The level-start choices, the world map name,
 * the profile picture and the store products live only in static fields. They survive scene loads
 * but are not saved. UnSetAllSmartRestartStuff clears the start choices, and the Add methods turn
 * their arguments into one text line for Analytics.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's state across scenes: coins, settings, worker and train locks and counts (all kept
/// in PlayerPrefs), the choices a level was started with, and scene loading. Analytics calls only
/// print.
/// </summary>
public static class GameApplication
{
	const string HomeScreenSceneName = "home";

	/// <summary>
	/// Stays null until a map is assigned, and LoadCurrentWorldMap then falls back to the loaded
	/// scene.
	/// </summary>
	static string s_CurrentWorldMap;
	/// <summary>
	/// Stays null until set, and GetPlayerFBProfilePic then returns the settings' default picture.
	/// </summary>
	static Texture s_PlayerFBProfilePic;
	/// <summary>
	/// Holds at most one entry per productId, because AddIapProduct removes any match first.
	/// </summary>
	static List<Prime31.IAPProduct> s_IapProducts = new List<Prime31.IAPProduct>();
	static bool s_LevelStartedFromCarousselScreen;
	static bool s_LevelStartedFromSuggestionScreen;
	/// <summary>
	/// Empty means no carousel choice is recorded, at startup and after UnSetAllSmartRestartStuff.
	/// </summary>
	static string s_LevelStartedWithCarousselChoiceWorker = String.Empty;
	static string s_LevelStartedWithCarousselChoiceTrain = String.Empty;

	public static int CoinScore
	{
		get { return PlayerPrefs.GetInt("COIN_SCORE", 0); }
		// The value is stored as given, with no clamp, so spending more than the balance leaves a
		// negative count.
		set { PlayerPrefs.SetInt("COIN_SCORE", value); }
	}

	public static int MaxSpecialistsUsed
	{
		get { return PlayerPrefs.GetInt("MAX_SPECIALISTS_USED", 0); }
		set { PlayerPrefs.SetInt("MAX_SPECIALISTS_USED", value); }
	}

	public static int MaxSpecialTrainsUsed
	{
		get { return PlayerPrefs.GetInt("MAX_SPECIAL_TRAINS_USED", 0); }
		set { PlayerPrefs.SetInt("MAX_SPECIAL_TRAINS_USED", value); }
	}

	public static bool IsMusicEnabled()
	{
		// A missing key reads as enabled, and any stored value other than 1 reads as disabled.
		return PlayerPrefs.GetInt("MUSIC_ENABLED", 1) == 1;
	}

	public static void SetMusicEnabled(bool enabled)
	{
		PlayerPrefs.SetInt("MUSIC_ENABLED", enabled ? 1 : 0);
	}

	public static bool IsSFXEnabled()
	{
		return PlayerPrefs.GetInt("SFX_ENABLED", 1) == 1;
	}

	public static void SetSFXEnabled(bool enabled)
	{
		PlayerPrefs.SetInt("SFX_ENABLED", enabled ? 1 : 0);
	}

	public static bool GetWorkerLocked(string type)
	{
		// The key is the prefix plus the type name, so a type that was never unlocked reads as
		// locked.
		return PlayerPrefs.GetInt("WORKER_LOCKED_" + type, 1) == 1;
	}

	public static void SetWorkerUnlocked(string type)
	{
		// Only 0 is ever written, so nothing here locks a type again.
		PlayerPrefs.SetInt("WORKER_LOCKED_" + type, 0);
	}

	public static int GetWorkerCount(string type)
	{
		return PlayerPrefs.GetInt("WORKER_COUNT_" + type, 0);
	}

	public static void SetWorkerCount(string type, int count)
	{
		PlayerPrefs.SetInt("WORKER_COUNT_" + type, count);
	}

	public static bool GetTrainLocked(string type)
	{
		return PlayerPrefs.GetInt("TRAIN_LOCKED_" + type, 1) == 1;
	}

	public static void SetTrainUnlocked(string type)
	{
		PlayerPrefs.SetInt("TRAIN_LOCKED_" + type, 0);
	}

	public static int GetTrainCount(string type)
	{
		return PlayerPrefs.GetInt("TRAIN_COUNT_" + type, 0);
	}

	public static void SetTrainCount(string type, int count)
	{
		PlayerPrefs.SetInt("TRAIN_COUNT_" + type, count);
	}

	public static bool GetLevelStartedFromCarousselScreen()
	{
		return s_LevelStartedFromCarousselScreen;
	}

	public static void SetLevelStartedFromCarousselScreen(bool b)
	{
		s_LevelStartedFromCarousselScreen = b;
	}

	public static void SetLevelStartedFromSuggestionScreen(bool b)
	{
		s_LevelStartedFromSuggestionScreen = b;
	}

	public static string GetLevelStartedWithCarousselChoiceWorker()
	{
		return s_LevelStartedWithCarousselChoiceWorker;
	}

	public static void SetLevelStartedWithCarousselChoiceWorker(string type)
	{
		s_LevelStartedWithCarousselChoiceWorker = type;
	}

	public static string GetLevelStartedWithCarousselChoiceTrain()
	{
		return s_LevelStartedWithCarousselChoiceTrain;
	}

	public static void SetLevelStartedWithCarousselChoiceTrain(string type)
	{
		s_LevelStartedWithCarousselChoiceTrain = type;
	}

	/// <summary>
	/// Forgets the choices of the last level start, so the next start screen opens as new.
	/// </summary>
	public static void UnSetAllSmartRestartStuff()
	{
		s_LevelStartedFromCarousselScreen = false;
		s_LevelStartedFromSuggestionScreen = false;
		s_LevelStartedWithCarousselChoiceWorker = String.Empty;
		s_LevelStartedWithCarousselChoiceTrain = String.Empty;
	}

	public static void SetConnectedToFacebook(bool connected)
	{
		PlayerPrefs.SetInt("CONNECTED_TO_FB", connected ? 1 : 0);
	}

	public static string GetFacebookLoginScope()
	{
		return "public_profile,user_friends";
	}

	public static Texture GetPlayerFBProfilePic(GameLogicGlobalSettings settings)
	{
		return s_PlayerFBProfilePic ?? settings.m_DefaultProfilePicture;
	}

	public static void SetPlayerFBProfilePic(Texture2D picture)
	{
		s_PlayerFBProfilePic = picture;
	}

	/// <summary>
	/// How long the loading screen stays: a second, and a tenth of a second for every ten
	/// characters of the tip so that it can be read.
	/// </summary>
	public static float GetTimeWasterOnLoadingScreen(int loadingTipLength)
	{
		// For example, a 50-character tip gives 1.0 + 50 × 0.01 = 1.5 seconds, and an empty tip
		// gives 1 second.
		return 1.0f + loadingTipLength * 0.01f;
	}

	public static void LoadHomeScreen()
	{
		Application.LoadLevel(HomeScreenSceneName);
	}

	public static void LoadAndAssignCurrentWorldMap(string sceneName)
	{
		s_CurrentWorldMap = sceneName;
		LoadCurrentWorldMap();
	}

	/// <summary>
	/// A level started directly has no map assigned yet: it is reloaded instead.
	/// </summary>
	public static void LoadCurrentWorldMap()
	{
		Application.LoadLevel(s_CurrentWorldMap ?? Application.loadedLevelName);
	}

	public static void AddIapProduct(Prime31.IAPProduct product)
	{
		// Removing before adding keeps the newest product for each ID, placed last in the list.
		s_IapProducts.RemoveAll(p => p.productId == product.productId);
		s_IapProducts.Add(product);
		Debug.Log("Store product recorded: " + product.productId + " (" + s_IapProducts.Count + " in all)");
	}

	public static void AddGlobalGameSession()
	{
		// The count is read with a default of 0 and then incremented. The analytics line reads it
		// back, so it shows the new total, for example 1 on the first session.
		PlayerPrefs.SetInt("GLOBAL_GAME_SESSIONS", PlayerPrefs.GetInt("GLOBAL_GAME_SESSIONS", 0) + 1);
		Analytics("game session " + PlayerPrefs.GetInt("GLOBAL_GAME_SESSIONS", 0));
	}

	public static void AddCurrentLevelStat(string stat)
	{
		Analytics("level " + Application.loadedLevelName + " stat " + stat);
	}

	public static void AddPurchasedWorkerPack(string choice, int coins, string source)
	{
		Analytics("worker pack " + choice + " for " + coins + " coins from " + source);
	}

	public static void AddPurchasedTrainPack(string choice, int coins, string source)
	{
		Analytics("train pack " + choice + " for " + coins + " coins from " + source);
	}

	public static void AddPurchasedCoinsPack(string choice, string cost, int coins, string source)
	{
		Analytics("coin pack " + choice + " (" + cost + ") of " + coins + " coins from " + source);
	}

	static void Analytics(string text)
	{
		Console.WriteLine("[Analytics] " + text);
	}
}
