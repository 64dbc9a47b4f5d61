using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameplayTests
{
	/// <summary>
	/// Set by Start or by the test itself from the loaded scene. The helpers Tile and the
	/// assertions read it.
	/// </summary>
	GameLogic m_GameLogic;

	// Loads the level and starts it with a train and a specialist as the start-of-level screen does.
	void Start(System.Func<Worker> specialist)
	{
		TestHost.Load("level");
		m_GameLogic = (GameLogic)Object.FindObjectOfType(typeof(GameLogic));
		m_GameLogic.InitTrain(Scenes.SteamTrain, 0);
		m_GameLogic.InitWorkerTeam(specialist());
		m_GameLogic.StartGame();
		Host.Run(0.5f);
	}

	/// <summary>
	/// Returns only the console text written while the key is handled and the given seconds of game
	/// time run.
	/// </summary>
	static string Press(KeyCode key, float seconds)
	{
		return TestHost.Capture(() =>
		{
			Host.PressKey(key);
			Host.Run(seconds);
		});
	}

	/// <summary>
	/// Gives each eastward piece 4 seconds before the next press, so every piece is laid and built
	/// in turn.
	/// </summary>
	string LayEast(int pieces)
	{
		string output = "";
		for (int i = 0; i < pieces; i++)
		{
			output += Press(KeyCode.RightArrow, 4);
		}
		return output;
	}

	/// <summary>
	/// Looks up the tile by its grid coordinates, with z passed as the second component of the
	/// Vector2.
	/// </summary>
	TerrainPiece Tile(int x, int z)
	{
		return m_GameLogic.GetLevel().FindTerrainPiece(new Vector2(x, z));
	}

	[Fact]
	public void LaidTrackIsBuiltByTheCrewUpToTheLimitAndBlockedTilesRefuse()
	{
		Start(() => Scenes.Lumberjack);
		// From the start tile (1, 0) both north and south are refused on this level.
		string refused = Press(KeyCode.UpArrow, 0.1f) + Press(KeyCode.DownArrow, 0.1f);
		Assert.Contains("Track cannot go North from (1.0, 0.0)", refused);
		Assert.Contains("Track cannot go South from (1.0, 0.0)", refused);

		// Four presses are queued before any time runs. Three lay track east, and the fourth is
		// refused at (4, 0) because of the limit. After 10 more seconds every one of the 5 pieces
		// is built. Going west from the end is refused.
		string output = TestHost.Capture(() =>
		{
			for (int i = 0; i < 4; i++)
			{
				Host.PressKey(KeyCode.RightArrow);
			}
			Host.Run(0.2f);
		});
		Assert.Equal(3, Regex.Matches(output, "Track laid East").Count);
		Assert.Contains("Track cannot go East from (4.0, 0.0)", output);
		Host.Run(10);
		Assert.True(m_GameLogic.m_Track.m_TrackPieces.TrueForAll(p => p.IsBuildDone()));
		Assert.Equal(5, m_GameLogic.m_Track.m_TrackPieces.Count);
		Assert.Contains("Track cannot go West from (4.0, 0.0)", Press(KeyCode.LeftArrow, 0.1f));
	}

	[Fact]
	public void TheLumberjackChosenOnLevel2ClearsTheForestBeforeItsTrackIsBuilt()
	{
		TestHost.Load("level2");
		m_GameLogic = (GameLogic)Object.FindObjectOfType(typeof(GameLogic));
		// Touching both tutorial objects brings up the worker choice. BridgeBuilder must still be
		// locked, and Suggestion2 picks the lumberjack and logs the level2 stat.
		TestHost.Touch("SuggestionTutorial1", "SuggestionTutorial2");
		Host.Run(0.6f);
		Assert.True(GameApplication.GetWorkerLocked("BridgeBuilder"));
		Assert.Contains("level2 stat Worker_Lumberjack", TestHost.Touch("Suggestion2"));
		LayEast(1);
		// The second piece enters the forest tile (3, 0). The pattern fixes the order: chop sound,
		// stump, logs, terrain built, 5 wood collected, and only then the track piece built.
		string output = Press(KeyCode.RightArrow, 6);
		Assert.Matches("Sound chop[\\s\\S]*Build effect Stump spawned at \\(3.0, 0.0\\)[\\s\\S]*Build effect Logs[\\s\\S]*Terrain built at \\(3.0, 0.0\\)[\\s\\S]*Collected 5 wood[\\s\\S]*Track piece built at \\(3.0, 0.0\\)", output);
		TerrainPiece cleared = Tile(3, 0);
		Assert.Equal("ClearedForest(Clone)", cleared.name);
		// The built track piece is parented to the cleared tile that replaced the forest.
		Assert.Same(cleared.transform, m_GameLogic.m_Track.GetLastTrackPiece().transform.parent);
	}

	[Fact]
	public void WithoutTheLumberjackTheForestRefusesTrack()
	{
		Start(() => Scenes.BridgeBuilder);
		LayEast(1);
		// After one piece to (2, 0), the bridge builder cannot lay track into the forest at (3,
		// 0).
		Assert.Contains("Track cannot go East from (2.0, 0.0)", Press(KeyCode.RightArrow, 0.1f));
	}

	[Fact]
	public void TheCrewWalksOntoTheBridgeItJoinsWhichThenNoLongerSwitches()
	{
		Start(() => Scenes.Lumberjack);
		LayEast(3);
		Worker worker = m_GameLogic.m_WorkerTeam.GetSpecialist();
		// The ranges allow 2 units either side of where the crew should stand after three pieces,
		// and after the fourth on the bridge.
		Assert.InRange(worker.transform.position.x, 38, 42);
		Press(KeyCode.RightArrow, 3);
		Assert.InRange(worker.transform.position.x, 48, 52);
		// Space would switch the bridge, but a bridge joined to the track is expected to refuse
		// and log why.
		Assert.Contains("The bridge at (5.0, 0.0) is connected and does not switch", Press(KeyCode.Space, 0.1f));
	}

	[Fact]
	public void ReachingTheStationAndFinishingEveryPieceEndsTheLevelAndHidesTheWorkerPowerUp()
	{
		Start(() => Scenes.BridgeBuilder);
		string output = "";
		// The route goes east, north, two east, south, then three east. Each step gets 4 seconds,
		// ending at the station tile (7, 0).
		foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow })
		{
			output += Press(key, 4);
		}
		// "Level complete" must follow the last built piece with only whitespace between, so
		// nothing else is logged in that gap.
		Assert.Matches("Track laid East to \\(7.0, 0.0\\)[\\s\\S]*Track piece built at \\(7.0, 0.0\\)\\s+\\[Log\\] Level complete with \\d+ seconds left", output);
		string time = m_GameLogic.m_Timer.guiText.text;
		// The timer text must not change over two more seconds, so the countdown stops when the
		// level ends.
		Host.Run(2);
		Assert.Equal(time, m_GameLogic.m_Timer.guiText.text);
		Assert.Equal("bridgebuilder_JobDone", m_GameLogic.m_WorkerTeam.GetSpecialist().GetComponentInChildren<Animation>().clip.name);
		Assert.DoesNotContain("Track laid", Press(KeyCode.UpArrow, 0.1f));
		Assert.DoesNotContain("WorkerPowerUp", Host.Show());
	}

	[Fact]
	public void TheBridgeSwitchesAtStartupAndOnSpaceAndConnectsOnlyAfterItsLongestAnimation()
	{
		TestHost.Load("level");
		m_GameLogic = (GameLogic)Object.FindObjectOfType(typeof(GameLogic));
		TrackPiece bridge = Tile(5, 0).GetChildTrackPiece();
		// The bridge starts switching on its own. The open sound plays in the second 0.1 seconds,
		// not the first.
		Assert.DoesNotContain("bridge_open", TestHost.Capture(() => Host.Run(0.1f)));
		Assert.Contains("Sound bridge_open", TestHost.Capture(() => Host.Run(0.1f)));
		// After 1.9 seconds in all (0.1 + 0.1 + 1.7) the bridge is still unconnectable. By 2.3
		// seconds it is connectable, with its Rails child back at local zero.
		Host.Run(1.7f);
		Assert.False(bridge.m_TrackCanBeConnected);
		Host.Run(0.4f);
		Assert.True(bridge.m_TrackCanBeConnected);
		Assert.Equal(Vector3.zero, bridge.transform.FindChild("Rails").localPosition);

		m_GameLogic.InitTrain(Scenes.SteamTrain, 0);
		m_GameLogic.InitWorkerTeam(Scenes.Lumberjack);
		m_GameLogic.StartGame();
		// Once play has started, Space closes the bridge. It becomes unconnectable at once, and
		// two seconds later the rails have moved down to local y -3.
		Assert.Contains("Sound bridge_close", Press(KeyCode.Space, 0.1f));
		Assert.False(bridge.m_TrackCanBeConnected);
		Host.Run(2.0f);
		Assert.Equal(new Vector3(0, -3, 0), bridge.transform.FindChild("Rails").localPosition);
	}

	[Fact]
	public void TheTimerShowsTheAllocatedTimeAndCountsDownFromStartGame()
	{
		TestHost.Load("level");
		m_GameLogic = (GameLogic)Object.FindObjectOfType(typeof(GameLogic));
		// Before StartGame the timer holds the allocated 90 even as time passes. After 2.5 seconds
		// of play, 90 - 2.5 = 87.5 is shown as "88", and GetRemainingTime returns 88.
		Host.Run(3);
		Assert.Equal("90", m_GameLogic.m_Timer.guiText.text);
		m_GameLogic.InitTrain(Scenes.SteamTrain, 0);
		m_GameLogic.InitWorkerTeam(Scenes.Lumberjack);
		m_GameLogic.StartGame();
		Host.Run(2.5f);
		Assert.Equal("88", m_GameLogic.m_Timer.guiText.text);
		Assert.Equal(88, m_GameLogic.m_Timer.GetRemainingTime());
	}

	[Fact]
	public void WorkersPlayTheirStateClipsTheVoiceFitsTheTerrainAndTheCollectableIsTaken()
	{
		Start(() => Scenes.BridgeBuilder);
		// Before any job the specialist plays its waiting clip.
		Assert.Equal("bridgebuilder_WaitingForAJob", m_GameLogic.m_WorkerTeam.GetSpecialist().GetComponentInChildren<Animation>().clip.name);
		// Right, then up one second later: exactly one voice line is expected, with the
		// default-terrain crew sound. The crew also picks up the collectable at (2, 1), which is
		// removed from that tile.
		string quick = TestHost.Capture(() =>
		{
			Host.PressKey(KeyCode.RightArrow);
			Host.Run(1);
			Host.PressKey(KeyCode.UpArrow);
			Host.Run(5);
		});
		Assert.Single(Regex.Matches(quick, "\\(Voice\\)"));
		Assert.Contains("Sound crew_default_", quick);
		Assert.Contains("Worker collected: 1 to add", quick);
		Assert.Null(Tile(2, 1).GetComponentInChildren<WorkerCollectable>());
		// The next eastward piece is over water, so the crew's sound changes to the water set.
		Assert.Contains("Sound crew_water_", Press(KeyCode.RightArrow, 3));
	}

	[Fact]
	public void WorkersBuildOnlyTheirTerrainAndShareTheDefaultBuildForce()
	{
		TestHost.Load("level");
		m_GameLogic = (GameLogic)Object.FindObjectOfType(typeof(GameLogic));
		Worker layman = (Worker)Object.Instantiate(Scenes.Layman);
		Worker lumberjack = (Worker)Object.Instantiate(Scenes.Lumberjack);
		Assert.True(layman.CanBuild(TerrainPiece.TerrainType.Default) && lumberjack.CanBuild(TerrainPiece.TerrainType.Default));
		Assert.False(layman.CanBuild(TerrainPiece.TerrainType.Forest));
		Assert.True(lumberjack.CanBuild(TerrainPiece.TerrainType.Forest));
		Assert.False(lumberjack.CanBuild(TerrainPiece.TerrainType.Water));

		TrackPiece shared = (TrackPiece)Object.Instantiate(m_GameLogic.m_TrackPiecePrefab);
		TrackPiece forest = (TrackPiece)Object.Instantiate(m_GameLogic.m_TrackPiecePrefab);
		// One short run lets the two new pieces start before the workers are given them.
		Host.Run(0.02f);
		layman.SetBuildForceMultiplier(0.25f);
		layman.SetPieceToBuild(shared, TerrainPiece.TerrainType.Default, true);
		layman.SetState(Worker.State.BuildAndFollowEndOfTrack);
		lumberjack.SetBuildForceMultiplier(0.25f);
		lumberjack.SetPieceToBuild(forest, TerrainPiece.TerrainType.Forest, true);
		lumberjack.SetState(Worker.State.BuildAndFollowEndOfTrack);
		// In one 0.02 second step, the layman's default piece reaches 0.25 × 0.02 = 0.005 of its
		// build and the lumberjack's forest piece reaches 0.02. Both are compared to 4 decimal
		// places.
		Host.Step(0.02f);
		Assert.Equal(0.005f, shared.GetCurrentBuildPctAsAlpha(), 4);
		Assert.Equal(0.02f, forest.GetCurrentBuildPctAsAlpha(), 4);
	}

	[Fact]
	public void ATileSnapsToTheGridAndPrefersItsConnectableChildTrack()
	{
		TestHost.Load("level");
		GameObject go = new GameObject("Loose");
		// Adding TerrainPiece moves the object from (27, 3, -7) to (20, 0, 0).
		go.transform.position = new Vector3(27, 3, -7);
		TerrainPiece tile = go.AddComponent<TerrainPiece>();
		Assert.Equal(new Vector3(20, 0, 0), tile.transform.position);

		TrackPiece primary = new GameObject("Primary").AddComponent<TrackPiece>();
		TrackPiece secondary = new GameObject("Secondary").AddComponent<TrackPiece>();
		// A second child does not replace the first while the first can be connected. The second
		// is returned only once the first is marked unconnectable.
		tile.SetChildTrackPiece(primary);
		Assert.Same(primary, tile.GetChildTrackPiece());
		tile.SetChildTrackPiece(secondary);
		Assert.Same(primary, tile.GetChildTrackPiece());
		primary.m_TrackCanBeConnected = false;
		Assert.Same(secondary, tile.GetChildTrackPiece());
	}
}
