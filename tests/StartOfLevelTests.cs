/*
 * Exercises the level's start-of-game UI: the suggestion screen, the worker and train carousel,
 * purchases, preview, Play, and the in-game worker power-up. Load and OpenCarousel bring each test
 * to a known screen, and Shown reads one label's text or texture name from the Host.Show dump.
 * Assertions combine the dump, captured output such as analytics lines, counts in GameApplication,
 * and the GameLogic found in the scene.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartOfLevelTests
{
	/// <summary>
	/// Set only by Load; the tests that call TestHost.Load themselves do not read it.
	/// </summary>
	GameLogic m_GameLogic;

	// The level from its start, past the suggestion screen's first-visit tutorial.
	void Load()
	{
		TestHost.Load("level");
		m_GameLogic = (GameLogic)Object.FindObjectOfType(typeof(GameLogic));
		// Every fresh load shows the first-visit tutorial again, so it is touched through before
		// the test starts.
		TestHost.Touch("SuggestionTutorial1", "SuggestionTutorial2");
		Host.Run(0.6f);
	}

	// The carousel, past its first-visit tutorial, with its arrows and play button ready.
	void OpenCarousel()
	{
		Load();
		TestHost.Touch("MoreChoices", "Tutorial1", "Tutorial2");
		Host.Run(1.2f);
	}

	static string Shown(string name)
	{
		// Matches "[text] Name: value" or "[texture] Name (value)" and returns the rest of the
		// line without a closing parenthesis or CR. For example, "[texture] Play (play_button)"
		// gives "play_button" and "[text] WorkerCount: 3" gives "3". Regex.Escape makes the name
		// match literally, and when nothing matches the result is an empty string.
		return Regex.Match(Host.Show(), "\\[(?:text|texture)\\] " + Regex.Escape(name) + "(?:: | \\()(.*)").Groups[1].Value.TrimEnd(')', '\r');
	}

	[Fact]
	public void OnTheFirstVisitTheTutorialsAreTouchedThroughAndTheLevelUnlocksItsWorkerAndTrain()
	{
		TestHost.Load("level");
		Host.Run(0.1f);
		Assert.Contains("SuggestionTutorial1", Host.Show());
		TestHost.Touch("SuggestionTutorial1", "SuggestionTutorial2");
		Assert.DoesNotContain("SuggestionTutorial", Host.Show());
		Assert.False(GameApplication.GetWorkerLocked("BridgeBuilder"));
		// The level grants three unlocked BridgeBuilders and unlocks Diesel, while Lumberjack
		// stays locked.
		Assert.Equal(3, GameApplication.GetWorkerCount("BridgeBuilder"));
		Assert.False(GameApplication.GetTrainLocked("Diesel"));
		Assert.True(GameApplication.GetWorkerLocked("Lumberjack"));

		Host.Run(0.6f);
		TestHost.Touch("MoreChoices");
		Assert.Contains("Tutorial1", Host.Show());
		TestHost.Touch("Tutorial1", "Tutorial2");
		Assert.DoesNotContain("Tutorial", Host.Show());
	}

	[Fact]
	public void AnUnlockedSuggestionStartsTheGameWithItALockedOneDoesNothing()
	{
		Load();
		// Touching the locked Lumberjack suggestion leaves the suggestion screen up.
		Assert.Equal("suggestlumberjack_locked", Shown("Suggestion2"));
		TestHost.Touch("Suggestion2");
		Assert.Contains("Suggestion1", Host.Show());
		string output = TestHost.Touch("Suggestion1");
		Assert.Contains("[Analytics] level level stat Worker_BridgeBuilder", output);
		Assert.Equal(Worker.WorkerType.BridgeBuilder, m_GameLogic.m_WorkerTeam.GetSpecialist().m_WorkerType);
		// Starting with the suggestion uses one worker, so 3 becomes 2.
		Assert.Equal(2, GameApplication.GetWorkerCount("BridgeBuilder"));
		Assert.DoesNotContain("Suggestion1", Host.Show());
		Assert.DoesNotContain("AddWorkers", Host.Show());

		// With no BridgeBuilders left, going back and touching the suggestion starts nothing and
		// logs no Worker_ stat.
		GameApplication.SetWorkerCount("BridgeBuilder", 0);
		TestHost.Key(KeyCode.Escape);
		Host.Run(0.6f);
		Assert.DoesNotContain("Worker_", TestHost.Touch("Suggestion1"));

		// After reloading, Suggestion1 is gone and MoreChoices opens the carousel, which shows its
		// WorkerLeft arrow.
		Load();
		TestHost.Touch("MoreChoices");
		Assert.Contains("WorkerLeft", Host.Show());
		Assert.DoesNotContain("Suggestion1", Host.Show());
	}

	[Fact]
	public void TheCarouselBrowsesWorkersAndTrainsAndPlayNeedsTwoValidChoices()
	{
		OpenCarousel();
		Assert.Equal("Layman", Shown("WorkerTitle"));
		Assert.Equal("play_button", Shown("Play"));
		TestHost.Touch("WorkerRight");
		Host.Run(1);
		Assert.Equal("BridgeBuilder", Shown("WorkerTitle"));
		Assert.Equal("Builds track over water", Shown("WorkerDescription"));
		Assert.Equal("3", Shown("WorkerCount"));
		TestHost.Touch("WorkerRight");
		Host.Run(1);
		Assert.Equal("Lumberjack", Shown("WorkerTitle"));
		Assert.Equal("lock", Shown("WorkerLocked"));
		// Play is greyed out while the locked Lumberjack is selected, even though the train is
		// valid.
		Assert.Equal("play_button_greyed_out", Shown("Play"));
		TestHost.Touch("WorkerLeft");
		TestHost.Touch("TrainRight");
		Host.Run(1);
		Assert.Equal("DieselTrain", Shown("TrainTitle"));
		Assert.Equal("3", Shown("TrainCount"));
		Assert.Equal("play_button", Shown("Play"));
		TestHost.Touch("TrainLeft", "WorkerRight");
		Host.Run(1);
		Assert.Equal("play_button_greyed_out", Shown("Play"));
	}

	[Fact]
	public void HiringWorkersAndBuyingTrainsSpendCoinsWhileTheStoreLeavesCoinsUnpaid()
	{
		OpenCarousel();
		GameApplication.CoinScore = 100;
		TestHost.Touch("WorkerRight");
		Host.Run(1);
		TestHost.Touch("AddWorkers");
		Host.Run(0.6f);
		TestHost.Touch("WorkerRight");
		// The pack of three costs 30: coins go from 100 to 70 and workers from 3 to 6.
		Assert.Contains("[Analytics] worker pack BridgeBuilder_x3 for 30 coins", TestHost.Touch("HireWorkersYes"));
		Assert.Equal(70, GameApplication.CoinScore);
		Assert.Equal(6, GameApplication.GetWorkerCount("BridgeBuilder"));
		Assert.DoesNotContain("HireWorkers(Clone)", Host.Show());

		Host.Run(0.6f);
		TestHost.Touch("TrainRight");
		Host.Run(1);
		TestHost.Touch("AddTrains");
		Host.Run(0.1f);
		TestHost.Touch("BuyTrainsNo");
		Assert.Equal(70, GameApplication.CoinScore);
		Host.Run(0.6f);
		TestHost.Touch("AddTrains");
		Host.Run(0.1f);
		TestHost.Touch("BuyTrainsYes");
		// The train pack costs 25 and adds 2: coins go from 70 to 45 and Diesel from 3 to 5.
		Assert.Equal(45, GameApplication.CoinScore);
		Assert.Equal(5, GameApplication.GetTrainCount("Diesel"));

		Host.Run(0.6f);
		TestHost.Touch("BuyCoins");
		Host.Run(0.1f);
		// Load set the test purchase result to false, so the store takes no payment and the coins
		// stay at 45.
		Assert.Contains("purchase error: the store did not take payment for coin_pack_1", TestHost.Touch("CoinsYes"));
		Assert.Equal(45, GameApplication.CoinScore);
		Host.Run(0.6f);
		Prime31.IAP.SetTestPurchaseResult(true);
		TestHost.Touch("BuyCoins");
		Host.Run(0.1f);
		TestHost.Touch("CoinPack2", "CoinsYes");
		// With purchases succeeding, CoinPack2 adds 250: 45 becomes 295.
		Assert.Equal(295, GameApplication.CoinScore);
	}

	[Fact]
	public void PreviewHidesAndShowsTheScreenAndBackOrEscapeReturnsToTheMap()
	{
		OpenCarousel();
		TestHost.Touch("Preview");
		Assert.DoesNotContain("WorkerTitle", Host.Show());
		TestHost.Touch("Preview");
		Assert.Contains("WorkerTitle", Host.Show());

		float loaded = Host.LevelLoadTime;
		Assert.Contains("Music level_music playing", TestHost.Touch("Back"));
		// A later load time shows that Back reloads the level scene; Escape does the same below.
		Assert.True(Host.LevelLoadTime > loaded);
		loaded = Host.LevelLoadTime;
		TestHost.Key(KeyCode.Escape);
		Assert.True(Host.LevelLoadTime > loaded);
		Assert.Equal("level", Application.loadedLevelName);
	}

	[Fact]
	public void PlayTakesTheResourcesAndStartsTheLevelWithTheChosenWorkerAndTrain()
	{
		OpenCarousel();
		TestHost.Touch("WorkerRight", "TrainRight");
		Host.Run(1);
		string output = TestHost.Touch("Play");
		Assert.Contains("[Analytics] level level stat Worker_BridgeBuilder", output);
		Assert.Contains("[Analytics] level level stat Train_Diesel", output);
		Assert.Contains("Train Diesel with 0 extra carriages at (0.0, 0.0)", output);
		// Play takes one of each chosen resource, so both counts drop from 3 to 2.
		Assert.Equal(2, GameApplication.GetWorkerCount("BridgeBuilder"));
		Assert.Equal(2, GameApplication.GetTrainCount("Diesel"));
		Assert.Equal(Worker.WorkerType.BridgeBuilder, m_GameLogic.m_WorkerTeam.GetSpecialist().m_WorkerType);
		Assert.DoesNotContain("WorkerTitle", Host.Show());
		Host.Run(1.5f);
		// After 1.5 s of play the timer reads 89.
		Assert.Equal("89", m_GameLogic.m_Timer.guiText.text);
		Assert.Contains("Track laid East to (2.0, 0.0)", TestHost.Key(KeyCode.RightArrow));
	}

	[Fact]
	public void TheWorkerPowerUpAddsAChosenWorkerWithADropOrIsCancelled()
	{
		Load();
		TestHost.Touch("Suggestion1");
		Assert.DoesNotContain("WorkerPowerUp", Host.Show());
		// The power-up appears only after the player moves right, waits 2 s and presses up.
		TestHost.Key(KeyCode.RightArrow);
		Host.Run(2);
		TestHost.Key(KeyCode.UpArrow);
		Assert.Contains("WorkerPowerUp", Host.Show());

		TestHost.Touch("WorkerPowerUp");
		Assert.Contains("AddWorkerTutorial1", Host.Show());
		TestHost.Touch("AddWorkerTutorial1");
		Host.Run(1.2f);
		Assert.Equal("BridgeBuilder", Shown("WorkerTitle"));
		Assert.DoesNotContain("[text] Train", Host.Show());
		// Host.Touch and two single-frame steps run inside one capture, so the spawn log is caught
		// while the worker is still falling.
		string output = TestHost.Capture(() =>
		{
			Host.Touch("Play");
			Host.Step(Host.FrameTime);
			Host.Step(Host.FrameTime);
		});
		Assert.Contains("IngameWorker_BridgeBuilder", output);
		Worker added = m_GameLogic.m_WorkerTeam.GetSpecialist();
		// The worker spawns between 5 and 10 units up and reaches the ground within 1 s.
		Assert.InRange(added.transform.position.y, 5, 10);
		Host.Run(1);
		Assert.Equal(0, added.transform.position.y, 1);
		// Both the suggestion and the power-up used a BridgeBuilder, so 3 becomes 1.
		Assert.Equal(1, GameApplication.GetWorkerCount("BridgeBuilder"));
		Assert.DoesNotContain("WorkerPowerUp", Host.Show());
		Assert.DoesNotContain("WorkerTitle", Host.Show());

		// Reopens the power-up directly; Back cancels it, keeps the same specialist and returns
		// control to the game.
		m_GameLogic.UseWorkerPowerUp();
		Host.Run(1.2f);
		Assert.Contains("WorkerTitle", Host.Show());
		TestHost.Touch("Back");
		Assert.DoesNotContain("WorkerTitle", Host.Show());
		Assert.Same(added, m_GameLogic.m_WorkerTeam.GetSpecialist());
		Assert.Contains("Track laid", TestHost.Key(KeyCode.RightArrow));
	}

	[Fact]
	public void DescriptionsWithoutPurchaseOptionsOrWithUnlimitedCountAreFreeOthersFollowTheirLock()
	{
		TestHost.Load("level");
		StartOfGameUI.WorkerDesc layman = new StartOfGameUI.WorkerDesc { m_WorkerPrefab = Scenes.Layman };
		StartOfGameUI.WorkerDesc lumberjack = new StartOfGameUI.WorkerDesc { m_WorkerPrefab = Scenes.Lumberjack };
		// Each description is built and initialised directly, with no carousel involved.
		layman.Init(0);
		lumberjack.Init(0);
		// Layman is free and unlocked, while Lumberjack is locked and not free.
		Assert.True(layman.FreeResource && !layman.Locked);
		Assert.True(lumberjack.Locked && !lumberjack.FreeResource);
		GameApplication.SetWorkerUnlocked("Lumberjack");
		lumberjack.Init(0);
		Assert.False(lumberjack.Locked);
		// A count of int.MaxValue counts as unlimited, which makes Lumberjack free.
		GameApplication.SetWorkerCount("Lumberjack", int.MaxValue);
		lumberjack.Init(0);
		Assert.True(lumberjack.FreeResource);

		StartOfGameUI.TrainDesc diesel = new StartOfGameUI.TrainDesc { m_TrainPrefab = Scenes.DieselTrain };
		GameApplication.SetTrainCount("Diesel", 0);
		// Setting this PlayerPrefs key to 1 is enough for Init to mark Diesel as locked.
		PlayerPrefs.SetInt("TRAIN_LOCKED_Diesel", 1);
		diesel.Init(0);
		Assert.True(diesel.Locked);
		// Setting ResourceCount writes through to the stored train count.
		diesel.ResourceCount = 4;
		Assert.Equal(4, GameApplication.GetTrainCount("Diesel"));
	}
}
