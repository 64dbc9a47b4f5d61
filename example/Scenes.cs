// The scenes, built in code as the engine's scene files would hold them, registered by name.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Scene names in registration order, for the usage line and for validating the command-line
	/// argument.
	/// </summary>
	public static readonly List<string> Names = new List<string>();

	/// The backend stand-in, started in-process on a free loopback port; the scenes' backend URL
	/// fields point at it. BIRDCAGE_TOKEN_SECONDS sets its session lifetime.
	public static BirdCageServer Backend;

	/// <summary>
	/// Safe to call more than once: the backend is made only on the first call. Later calls
	/// re-register each builder without duplicating names.
	/// </summary>
	public static void Register()
	{
		if (Backend == null)
		{
			Backend = new BirdCageServer(BirdCageServer.FreePort());
			string lifetime = Environment.GetEnvironmentVariable("BIRDCAGE_TOKEN_SECONDS");
			if (!string.IsNullOrEmpty(lifetime))
			{
				// double.Parse throws on a value that is not a number, so a malformed lifetime
				// stops startup here.
				Backend.TokenLifetime = TimeSpan.FromSeconds(double.Parse(lifetime));
			}
		}
		Add("bcuitest", BuildBCUITest);
		Add("level", () => BuildLevel(false));
		Add("level2", () => BuildLevel(true));
		Add("home", BuildHome);
	}

	/// <summary>
	/// Host.RegisterScene still runs when the name is already listed, so a second Register hands
	/// the host fresh builders.
	/// </summary>
	static void Add(string name, Action builder)
	{
		if (!Names.Contains(name))
		{
			Names.Add(name);
		}
		Host.RegisterScene(name, builder);
	}

	/// The level's worker and train prefabs, as the start-of-level screen lists them.
	public static Worker Layman, Lumberjack, BridgeBuilder;
	public static Train SteamTrain, DieselTrain;

	/// <summary>
	/// The position is local to the parent. A null parent leaves the object at the root, so the
	/// position is in world space.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	static LocalizedString Text(string text)
	{
		return new LocalizedString { m_Text = text };
	}

	/// <summary>
	/// Each clip becomes a bare AudioClip that carries only its name. A call with no clip names
	/// yields an empty holder.
	/// </summary>
	static ggEventListHolder Sounds(GameObject go, params string[] clips)
	{
		ggEventListHolder events = go.AddComponent<ggEventListHolder>();
		foreach (string clip in clips)
		{
			events.m_Sounds.Add(new AudioClip { name = clip });
		}
		return events;
	}

	/// <summary>
	/// Grid cells are 10 units apart, so Tile(tiles, 3, 0, ...) sits at (30, 0, 0). The Renderer is
	/// added before the TerrainPiece so the piece finds one on the same object.
	/// </summary>
	static TerrainPiece Tile(Transform level, int x, int z, string name, TerrainPiece.TerrainType type)
	{
		GameObject go = Make(name, level, new Vector3(x * 10, 0, z * 10));
		go.AddComponent<Renderer>();
		TerrainPiece tile = go.AddComponent<TerrainPiece>();
		tile.m_TerrainType = type;
		return tile;
	}

	/// <summary>
	/// The piece is both attached to its tile and appended to the track. The track's order is the
	/// order of these calls, so the designed track must be built from its start outward.
	/// </summary>
	static TrackPiece DesignTrack(TerrainPiece tile, Track track)
	{
		TrackPiece piece = Make("Track", tile.transform, Vector3.zero).AddComponent<TrackPiece>();
		tile.SetChildTrackPiece(piece);
		track.m_TrackPieces.Add(piece);
		return piece;
	}

	/// <summary>
	/// Builds a detached worker that the host keeps as a prefab. Its build sound plays on the same
	/// terrain type it can build on, and its UI texture is the lower-cased name, e.g. "lumberjack".
	/// </summary>
	static Worker WorkerPrefab(string name, Worker.WorkerType type, TerrainPiece.TerrainType canBuild, string buildSound, string description)
	{
		GameObject go = new GameObject(name);
		Worker worker = go.AddComponent<Worker>();
		worker.m_WorkerType = type;
		worker.m_CanBuild = canBuild;
		worker.m_Speed = 10.0f;
		worker.m_Title = Text(name);
		worker.m_Description = Text(description);
		worker.m_UITexture = new Texture2D { name = name.ToLower() };
		worker.m_EventListToPlayWhenBuilding = Sounds(go, buildSound);
		worker.m_EventListToPlayWhenBuildingOnTerrainType = canBuild;
		Make(name + "Pivot", go.transform, Vector3.zero).AddComponent<Animation>();
		WorkerAnimator animator = go.AddComponent<WorkerAnimator>();
		animator.m_AnimationBatchPerStateList = new List<WorkerAnimator.AnimationBatchPerState>();
		// These five states get their own one-second clip, named for example
		// "layman_WaitingForAJob".
		foreach (Worker.State state in new[] { Worker.State.WaitingForAJob, Worker.State.GoToEndOfTrack, Worker.State.BuildAndFollowEndOfTrack, Worker.State.PreparingTerrain, Worker.State.JobDone })
		{
			WorkerAnimator.AnimationBatchPerState batch = new WorkerAnimator.AnimationBatchPerState { m_State = state };
			batch.m_AnimClipList = new List<AnimationClip> { new AnimationClip { name = name.ToLower() + "_" + state, length = 1.0f } };
			animator.m_AnimationBatchPerStateList.Add(batch);
		}
		// These two states hold no clips of their own and reuse the GoToEndOfTrack batch.
		foreach (Worker.State state in new[] { Worker.State.GoToSpecificPositionBeforePreparingTerrain, Worker.State.FollowTransforms })
		{
			animator.m_AnimationBatchPerStateList.Add(new WorkerAnimator.AnimationBatchPerState { m_State = state, m_CopyOtherState = true, m_OtherState = Worker.State.GoToEndOfTrack });
		}
		Host.Prefab(go);
		return worker;
	}

	static Train TrainPrefab(string name, Train.TrainType type, string description)
	{
		GameObject go = new GameObject(name);
		Train train = go.AddComponent<Train>();
		train.m_TrainType = type;
		train.m_Title = Text(name);
		train.m_Description = Text(description);
		Host.Prefab(go);
		return train;
	}

	/// <summary>
	/// Reads the arguments as (resources, coins) pairs, so the count must be even. Options(3, 30,
	/// 10, 80) gives 3 resources for 30 coins and 10 resources for 80 coins.
	/// </summary>
	static List<Worker.ResourcePurchaseOption> Options(params int[] resourcesAndCoins)
	{
		List<Worker.ResourcePurchaseOption> options = new List<Worker.ResourcePurchaseOption>();
		for (int i = 0; i < resourcesAndCoins.Length; i += 2)
		{
			options.Add(new Worker.ResourcePurchaseOption { m_HowManyResources = resourcesAndCoins[i], m_HowManyCoins = resourcesAndCoins[i + 1] });
		}
		return options;
	}

	/// <summary>
	/// The unlocked and locked textures are named from the lower-cased name, e.g.
	/// "suggestlumberjack" and "suggestlumberjack_locked".
	/// </summary>
	static SuggestedChoice Suggestion(string name, SuggestedChoice.eType type, GameObject prefab)
	{
		SuggestedChoice choice = new GameObject(name).AddComponent<SuggestedChoice>();
		choice.m_Type = type;
		choice.m_Prefab = prefab;
		choice.m_Texture = new Texture2D { name = name.ToLower() };
		choice.m_LockedTexture = new Texture2D { name = name.ToLower() + "_locked" };
		return choice;
	}

	/// <summary>
	/// Each page is a GUITexture named from the tutorial and its 1-based index ("Tutorial1",
	/// "Tutorial2"). Each page takes its own screen row and shows its text in a GUIText.
	/// </summary>
	static TutorialPages Tutorial(string name, params string[] pages)
	{
		TutorialPages tutorial = new GameObject(name).AddComponent<TutorialPages>();
		for (int i = 0; i < pages.Length; i++)
		{
			GUITexture page = Texture(name + (i + 1), tutorial.transform, "tutorial_page");
			page.gameObject.AddComponent<GUIText>().text = pages[i];
			tutorial.m_Pages.Add(page);
		}
		Host.Prefab(tutorial.gameObject);
		return tutorial;
	}

	/// <summary>
	/// Option buttons are named from 1 up to the count, e.g. "HireWorkersOption1" and
	/// "HireWorkersOption2". The prefab is registered only after the yes and no buttons exist.
	/// </summary>
	static GameObject PurchasePopup<T>(string name, int options) where T : ResourcePurchasePopup
	{
		T popup = Popup<T>(name);
		for (int i = 1; i <= options; i++)
		{
			popup.m_OptionButtons.Add(Button(name + "Option" + i, popup.transform, ""));
		}
		popup.m_YesDelegate = Button(name + "Yes", popup.transform, "Yes");
		popup.m_NoDelegate = Button(name + "No", popup.transform, "No");
		return Host.Prefab(popup.gameObject);
	}

	/// The start-of-level screen: the suggestions, then the carousel of workers and trains with
	/// their titles, locks, resource counts and purchase buttons, play, back and preview.
	static StartOfGameUI StartOfGameUIObject(GameLogicGlobalSettings settings, PopupLevelSuggestion suggestions)
	{
		// Reads the static worker and train prefabs, so BuildLevel must have set them before this
		// runs. Every call builds a separate screen with its own rows and popups.
		StartOfGameUI ui = new GameObject("StartOfGameUI").AddComponent<StartOfGameUI>();
		Transform root = ui.transform;
		ui.m_GlobalSettingsPrefab = settings;
		ui.m_SuggestionUIPrefab = suggestions;
		ui.m_UnlockedTrainOrWorkerPrefab = Popup<PopupUnlockedItem>("UnlockedItem");
		Host.Prefab(ui.m_UnlockedTrainOrWorkerPrefab.gameObject);
		ui.m_TrainUnlockedLocString = Text("New train unlocked");
		ui.m_WorkerUnlockedLocString = Text("New worker unlocked");
		ui.m_WorkerDescList = new List<StartOfGameUI.WorkerDesc>();
		// The carousel order is Layman, BridgeBuilder, Lumberjack, which differs from the order in
		// which BuildLevel creates them.
		foreach (Worker worker in new[] { Layman, BridgeBuilder, Lumberjack })
		{
			ui.m_WorkerDescList.Add(new StartOfGameUI.WorkerDesc { m_WorkerPrefab = worker });
		}
		ui.m_TrainDescList = new List<StartOfGameUI.TrainDesc>();
		foreach (Train train in new[] { SteamTrain, DieselTrain })
		{
			ui.m_TrainDescList.Add(new StartOfGameUI.TrainDesc { m_TrainPrefab = train });
		}
		ui.m_ExplanationPages = Tutorial("Tutorial", "Choose a worker and a train", "Lay track with the arrow keys");
		ui.m_InGameAddExtraWorkerExplanationPage = Tutorial("AddWorkerTutorial", "Choose a worker to add to your crew");
		// A null label adds no GUIText, so these arrow buttons are bare textures.
		ui.m_WorkerLeftButton = Button("WorkerLeft", root, null);
		ui.m_WorkerRightButton = Button("WorkerRight", root, null);
		ui.m_TrainLeftButton = Button("TrainLeft", root, null);
		ui.m_TrainRightButton = Button("TrainRight", root, null);
		ui.m_BackButton = Texture("Back", root, "back_button");
		ui.m_PlayButton = Texture("Play", root, "play_button");
		ui.m_GreyedOutPlayButtonImg = new Texture2D { name = "play_button_greyed_out" };
		ui.m_PreviewLevelButton = Texture("Preview", root, "preview_button");
		ui.m_TrainTitleGuiText = Label("TrainTitle", root, "");
		// The train description is parented under the train title, while the worker description
		// sits directly under the root.
		ui.m_TrainDescGuiText = Label("TrainDescription", ui.m_TrainTitleGuiText.transform, "");
		ui.m_WorkerTitleGuiText = Label("WorkerTitle", root, "");
		ui.m_WorkerDescGuiText = Label("WorkerDescription", root, "");
		ui.m_StarCountUI = Label("Stars", root, "0").gameObject.AddComponent<StarCountUI>();
		ui.m_CoinCountUI = Label("Coins", root, "0").gameObject.AddComponent<CoinCountUI>();
		ui.m_PurchaseCoinsButton = Texture("BuyCoins", root, "buy_coins_button");
		PopupPurchaseCoins coins = Popup<PopupPurchaseCoins>("CoinsPopup");
		// Two coin packs and two pack buttons are added in the same order, so list position
		// matches the first pack to the first button.
		coins.m_CoinPacks.Add(new PopupPurchaseCoins.CoinPack { m_IapKey = "coin_pack_1", m_Coins = 100, m_RealCost = "0.99 USD" });
		coins.m_CoinPacks.Add(new PopupPurchaseCoins.CoinPack { m_IapKey = "coin_pack_2", m_Coins = 250, m_RealCost = "1.99 USD" });
		coins.m_PackButtons.Add(Button("CoinPack1", coins.transform, ""));
		coins.m_PackButtons.Add(Button("CoinPack2", coins.transform, ""));
		coins.m_YesDelegate = Button("CoinsYes", coins.transform, "Buy");
		coins.m_NoDelegate = Button("CoinsNo", coins.transform, "No");
		ui.m_PurchaseCoinsPopupPrefab = Host.Prefab(coins.gameObject);
		// The two circle menus sit 5 units left and right of the screen's root.
		ui.m_WorkersMenu = Make("WorkersMenu", root, new Vector3(-5, 0, 0)).AddComponent<CircleMenu>();
		ui.m_TrainsMenu = Make("TrainsMenu", root, new Vector3(5, 0, 0)).AddComponent<CircleMenu>();
		ui.m_WorkersBackground = Texture("WorkersBackground", root, "workers_background");
		ui.m_TrainsBackground = Texture("TrainsBackground", root, "trains_background");
		ui.m_CarriageStuff = Make("CarriageStuff", root, Vector3.zero);
		// The add button and the four carriage slots share the CarriageStuff parent. Every slot
		// starts with the "carriage_off" texture, and m_CarriageOnImage is its lit counterpart.
		ui.m_AddExtraCarriageButton = Texture("AddCarriage", ui.m_CarriageStuff.transform, "add_carriage");
		ui.m_ExtraCarriage1 = Texture("Carriage1", ui.m_CarriageStuff.transform, "carriage_off");
		ui.m_ExtraCarriage2 = Texture("Carriage2", ui.m_CarriageStuff.transform, "carriage_off");
		ui.m_ExtraCarriage3 = Texture("Carriage3", ui.m_CarriageStuff.transform, "carriage_off");
		ui.m_ExtraCarriage4 = Texture("Carriage4", ui.m_CarriageStuff.transform, "carriage_off");
		ui.m_CarriageOnImage = new Texture2D { name = "carriage_on" };
		PopupAddExtraCarriageQuestion carriage = Popup<PopupAddExtraCarriageQuestion>("CarriagePopup");
		carriage.gameObject.AddComponent<GUIText>();
		carriage.m_YesDelegate = Button("CarriageYes", carriage.transform, "Yes");
		carriage.m_NoDelegate = Button("CarriageNo", carriage.transform, "No");
		ui.m_PopupExtraCarriageQuestionPrefab = Host.Prefab(carriage.gameObject);
		ui.m_LockedTrainOrWorkerMaterial = new Material { name = "locked" };
		ui.m_WorkerLockedGuiTexture = Texture("WorkerLocked", root, "lock");
		ui.m_WorkerUnlockText = Text("Unlocked in a later level");
		ui.m_TrainLockedGuiTexture = Texture("TrainLocked", root, "lock");
		ui.m_TrainUnlockText = Text("Unlocked in a later level");
		ui.m_PopupHireWorkersPrefab = PurchasePopup<PopupHireWorkers>("HireWorkers", 2);
		ui.m_PopupBuyTrainsPrefab = PurchasePopup<PopupBuyTrains>("BuyTrains", 2);
		Transform workerResources = Make("WorkerResources", root, Vector3.zero).transform;
		ui.m_AddWorkerResourceButton = Button("AddWorkers", workerResources, "+");
		ui.m_WorkerResourceCountText = Label("WorkerCount", workerResources, "0");
		Transform trainResources = Make("TrainResources", root, Vector3.zero).transform;
		ui.m_AddTrainResourceButton = Button("AddTrains", trainResources, "+");
		ui.m_TrainResourceCountText = Label("TrainCount", trainResources, "0");
		return ui;
	}

	/// A small level: the track starts at (0,0)-(1,0) heading east; east of it lie plain tiles, a
	/// forest (lumberjack; cleared into a build prefab, with wood and a build effect), a switchable
	/// bridge over water and the station (WinGame) at (7,0). North: a switch tile at (1,1) that
	/// holds no track, a worker collectable at (2,1) and water at (3,1) for a bridge builder.
	/// It unlocks the bridge builder on startup, or the lumberjack instead (level2).
	static void BuildLevel(bool unlockLumberjack)
	{
		// The prefabs are rebuilt on every build of the level, replacing the static fields the
		// start screen reads.
		Layman = WorkerPrefab("Layman", Worker.WorkerType.Layman, TerrainPiece.TerrainType.Default, "hammer", "Lays track on plain ground");
		Lumberjack = WorkerPrefab("Lumberjack", Worker.WorkerType.Lumberjack, TerrainPiece.TerrainType.Forest, "chop", "Clears forests");
		BridgeBuilder = WorkerPrefab("BridgeBuilder", Worker.WorkerType.BridgeBuilder, TerrainPiece.TerrainType.Water, "rivet", "Builds track over water");
		SteamTrain = TrainPrefab("SteamTrain", Train.TrainType.Steam, "The old faithful");
		DieselTrain = TrainPrefab("DieselTrain", Train.TrainType.Diesel, "Pulls more carriages");

		Level level = new GameObject("Level").AddComponent<Level>();
		Track track = new GameObject("Track").AddComponent<Track>();
		Transform tiles = level.transform;
		// Only Start and Plain_1_0 carry designed track, added in this order. The other tiles are
		// bare ground.
		DesignTrack(Tile(tiles, 0, 0, "Start", TerrainPiece.TerrainType.Default), track);
		DesignTrack(Tile(tiles, 1, 0, "Plain_1_0", TerrainPiece.TerrainType.Default), track);
		Tile(tiles, 2, 0, "Plain_2_0", TerrainPiece.TerrainType.Default);
		TerrainPiece forest = Tile(tiles, 3, 0, "Forest", TerrainPiece.TerrainType.Forest);
		forest.m_TrackRequiresPrebuild = true;
		forest.m_WoodBonus = 5;
		// Built with no parent at the origin and registered as a prefab, so it stays out of the
		// level's tile hierarchy. It is the plain tile that replaces the forest once it is built
		// on.
		TerrainPiece cleared = Tile(null, 0, 0, "ClearedForest", TerrainPiece.TerrainType.Default);
		forest.m_OnBuildReplacementPrefab = cleared;
		Host.Prefab(cleared.gameObject);
		OnBuildEffect effect = forest.gameObject.AddComponent<OnBuildEffect>();
		effect.m_ObjectsToSpawn.Add(Host.Prefab(new GameObject("Stump")));
		effect.m_ObjectsToSpawn.Add(Host.Prefab(new GameObject("Logs")));
		Tile(tiles, 4, 0, "Plain_4_0", TerrainPiece.TerrainType.Default);
		TerrainPiece river = Tile(tiles, 5, 0, "River", TerrainPiece.TerrainType.Water);
		// The river's bridge piece is placed by design but m_TrackCanBeConnected is false. It
		// switches at startup and has its own open and close sound holders.
		TrackPiece bridge = Make("Bridge", river.transform, Vector3.zero).AddComponent<TrackPiece>();
		bridge.m_TrackCanBeConnected = false;
		river.SetChildTrackPiece(bridge);
		SwitchableBridgeTrack switchable = bridge.gameObject.AddComponent<SwitchableBridgeTrack>();
		switchable.m_SwitchAtStartup = true;
		switchable.m_EventsToPlayWhenBridgeOpen = Sounds(Make("OpenSounds", bridge.transform, Vector3.zero), "bridge_open");
		switchable.m_EventsToPlayWhenBridgeClose = Sounds(Make("CloseSounds", bridge.transform, Vector3.zero), "bridge_close");
		// The deck and rails start 2 and 3 units below the bridge, matching their m_From values.
		// They rise over 1.5 and 2 seconds respectively.
		ggMoveGameObject deck = Make("Deck", bridge.transform, new Vector3(0, -2, 0)).AddComponent<ggMoveGameObject>();
		deck.m_From = new Vector3(0, -2, 0);
		deck.m_Duration = 1.5f;
		ggMoveGameObject rails = Make("Rails", bridge.transform, new Vector3(0, -3, 0)).AddComponent<ggMoveGameObject>();
		rails.m_From = new Vector3(0, -3, 0);
		rails.m_Duration = 2.0f;
		Tile(tiles, 6, 0, "Plain_6_0", TerrainPiece.TerrainType.Default);
		Tile(tiles, 7, 0, "Station", TerrainPiece.TerrainType.Default).m_Type = TerrainPiece.Type.WinGame;
		Tile(tiles, 0, 1, "Plain_0_1", TerrainPiece.TerrainType.Default);
		// The switch target hangs under the tile's own object, with no TrackPiece on the tile.
		Make("Switch", Tile(tiles, 1, 1, "SwitchTile", TerrainPiece.TerrainType.Default).transform, Vector3.zero).AddComponent<SwitchTarget>();
		TerrainPiece collectableTile = Tile(tiles, 2, 1, "CollectableTile", TerrainPiece.TerrainType.Default);
		Make("WorkerCollectable", collectableTile.transform, Vector3.zero).AddComponent<WorkerCollectable>();
		// The price TextMesh is nested under an object named "coin_4_collectable_worker", which
		// sits on the collectable's tile.
		Make("Price", Make("coin_4_collectable_worker", collectableTile.transform, Vector3.zero).transform, Vector3.zero).AddComponent<TextMesh>();
		Tile(tiles, 3, 1, "Lake", TerrainPiece.TerrainType.Water);
		Tile(tiles, 4, 1, "Plain_4_1", TerrainPiece.TerrainType.Default);

		WorkerTeam team = new GameObject("WorkerTeam").AddComponent<WorkerTeam>();
		// The crew starts with the same Layman prefab listed twice.
		team.m_WorkerCrewPrefabList.Add(Layman);
		team.m_WorkerCrewPrefabList.Add(Layman);
		WorkerAudioBank audioBank = new GameObject("WorkerAudioBank").AddComponent<WorkerAudioBank>();
		audioBank.m_SetList = new List<WorkerAudioBank.WorkerAudioSet>();
		// Every terrain type gets two crew clips, e.g. "crew_forest_1" and "crew_forest_2".
		foreach (TerrainPiece.TerrainType type in new[] { TerrainPiece.TerrainType.Default, TerrainPiece.TerrainType.Forest, TerrainPiece.TerrainType.Water })
		{
			WorkerAudioBank.WorkerAudioSet set = new WorkerAudioBank.WorkerAudioSet { m_Type = type };
			set.m_AudioClipList = new List<AudioClip> { new AudioClip { name = "crew_" + type.ToString().ToLower() + "_1" }, new AudioClip { name = "crew_" + type.ToString().ToLower() + "_2" } };
			audioBank.m_SetList.Add(set);
		}
		GameObject timerGO = new GameObject("Timer");
		timerGO.AddComponent<GUIText>();
		Timer timer = timerGO.AddComponent<Timer>();

		// The runtime track piece prefab is marked as not built by design, unlike the pieces
		// placed by DesignTrack.
		TrackPiece trackPiecePrefab = new GameObject("TrackPiece").AddComponent<TrackPiece>();
		trackPiecePrefab.m_BuiltByDesign = false;
		Host.Prefab(trackPiecePrefab.gameObject);

		GameLogic gameLogic = new GameObject("GameLogic").AddComponent<GameLogic>();
		Lumberjack.m_ResourcePurchaseOption = Options(3, 40);
		BridgeBuilder.m_ResourcePurchaseOption = Options(3, 30, 10, 80);
		DieselTrain.m_ResourcePurchaseOption = Options(2, 25);
		// The diesel train is unlocked in both variants. Only the unlocked worker depends on the
		// flag.
		gameLogic.m_WorkerToUnlockOnLevelStartup = unlockLumberjack ? Lumberjack : BridgeBuilder;
		gameLogic.m_TrainToUnlockOnLevelStartup = DieselTrain;
		gameLogic.m_SuggestedChoiceList.Add(Suggestion("SuggestBridgeBuilder", SuggestedChoice.eType.Specialist, BridgeBuilder.gameObject));
		gameLogic.m_SuggestedChoiceList.Add(Suggestion("SuggestLumberjack", SuggestedChoice.eType.Specialist, Lumberjack.gameObject));
		gameLogic.m_SuggestedChoiceList.Add(Suggestion("SuggestDieselTrain", SuggestedChoice.eType.Train, DieselTrain.gameObject));
		GameLogicGlobalSettings settings = new GameObject("GlobalSettings").AddComponent<GameLogicGlobalSettings>();
		PopupLevelSuggestion suggestions = Popup<PopupLevelSuggestion>("Suggestions");
		// The suggestion popup gets three label-less choice buttons, matching the three suggested
		// choices added to m_SuggestedChoiceList.
		for (int i = 1; i <= 3; i++)
		{
			suggestions.m_ChoiceButtons.Add(Button("Suggestion" + i, suggestions.transform, null));
		}
		suggestions.m_CarouselButton = Button("MoreChoices", suggestions.transform, "More choices");
		suggestions.m_TutorialPagesPrefab = Tutorial("SuggestionTutorial", "Touch a suggestion to play it", "Or look at every worker and train");
		Host.Prefab(suggestions.gameObject);
		// Two separate screens are built from the same settings and suggestions. Only the second
		// one is registered as a prefab.
		gameLogic.m_StartOfGameUI = StartOfGameUIObject(settings, suggestions);
		gameLogic.m_StartOfGameUIPrefab = StartOfGameUIObject(settings, suggestions);
		Host.Prefab(gameLogic.m_StartOfGameUIPrefab.gameObject);
		// The icon's texture has no parent, so it sits at the scene root apart from the level.
		gameLogic.m_WorkerPowerUpIcon = Texture("WorkerPowerUp", null, "worker_power_up").gameObject.AddComponent<WorkerPowerUpIcon>();
		gameLogic.m_WorkerPowerUpIcon.m_GameLogic = gameLogic;
		gameLogic.m_Level = level;
		gameLogic.m_Track = track;
		gameLogic.m_WorkerTeam = team;
		gameLogic.m_Timer = timer;
		gameLogic.m_WorkerAudioBank = audioBank;
		gameLogic.m_TrackPiecePrefab = trackPiecePrefab;
		gameLogic.m_Music = new AudioClip { name = "level_music" };
		// Gives the level 90 units of allocated time, and at most 3 track pieces may be under
		// construction at once.
		gameLogic.m_AllocatedTime = 90;
		gameLogic.m_TrackPieceInConstructionMaxCount = 3;
	}

	/// <summary>
	/// Counts the GUITextures made so far. It is never reset, so rows keep growing across scenes
	/// and across rebuilds.
	/// </summary>
	static int s_Row;

	/// A GUITexture of its own row of the screen, so that a touch lands on one.
	static GUITexture Texture(string name, Transform parent, string texture)
	{
		GUITexture gui = Make(name, parent, Vector3.zero).AddComponent<GUITexture>();
		gui.texture = new Texture2D { name = texture };
		// Row n spans y = 50n to 50n + 40, leaving a 10-pixel gap. The sixth texture, row 5,
		// covers y 250 to 290.
		gui.pixelInset = new Rect(0, 50 * s_Row++, 200, 40);
		return gui;
	}

	static GUIDelegate Button(string name, Transform parent, string label)
	{
		// The texture name is the lower-cased button name plus "_button", so "WorkerLeft" gets
		// "workerleft_button".
		GUIDelegate button = Texture(name, parent, name.ToLower() + "_button").gameObject.AddComponent<GUIDelegate>();
		if (label != null)
		{
			button.gameObject.AddComponent<GUIText>().text = label;
		}
		return button;
	}

	/// <summary>
	/// Labels add a GUIText only and take no screen row.
	/// </summary>
	static GUIText Label(string name, Transform parent, string text)
	{
		GUIText label = Make(name, parent, Vector3.zero).AddComponent<GUIText>();
		label.text = text;
		return label;
	}

	/// A popup's GUITexture and component; the builder makes it a prefab once its buttons are in.
	static T Popup<T>(string name) where T : Component
	{
		// The texture name is the lower-cased popup name, and the popup takes a screen row of its
		// own like any texture.
		return Texture(name, null, name.ToLower()).gameObject.AddComponent<T>();
	}

	/// The home screen: start, settings, special passengers, Facebook connect and like (each with
	/// its bonus label), Google Play; the settings, passengers, Google Play, quit and loading
	/// popups as prefabs; three credit lines below the screen. The map it starts is the level.
	static void BuildHome()
	{
		// This scene's GameLogic carries only the home music.
		new GameObject("GameLogic").AddComponent<GameLogic>().m_Music = new AudioClip { name = "home_music" };
		GameLogicGlobalSettings settings = new GameObject("GlobalSettings").AddComponent<GameLogicGlobalSettings>();
		settings.m_DefaultUIButtonSound = new AudioClip { name = "button_click" };
		settings.m_DefaultProfilePicture = new Texture2D { name = "default_profile_picture" };
		settings.m_LoadingTips.Add("Lumberjacks clear forests, bridge builders lay track over water.");
		settings.m_LoadingTips.Add("Press Space to switch the bridges.");

		HomeScreen home = new GameObject("HomeScreen").AddComponent<HomeScreen>();
		home.m_GameLogicGlobalSettings = settings;
		home.m_Skin = new GUISkin();
		home.m_CameraDemo = new GameObject("Camera").AddComponent<CameraDemo>();
		home.m_CreditsLine = new List<TweenLocalTransform>();
		foreach (string line in new[] { "Design and code: the studio", "Art: the studio", "Thanks for playing" })
		{
			// Credit lines are numbered by the list's count before each is added: CreditLine1,
			// CreditLine2 and CreditLine3.
			TweenLocalTransform tween = Label("CreditLine" + (home.m_CreditsLine.Count + 1), null, line).gameObject.AddComponent<TweenLocalTransform>();
			// Each line starts at its tween's from point, y -1 below the screen, and moves to the
			// middle at y 0.5.
			tween.m_From = tween.transform.localPosition = new Vector3(0.5f, -1, 0);
			tween.m_To = new Vector3(0.5f, 0.5f, 0);
			home.m_CreditsLine.Add(tween);
		}
		home.m_WaitDurationBetweenEachCreditLine = 2.0f;

		PopupSettings popupSettings = Popup<PopupSettings>("SettingsPopup");
		popupSettings.m_MusicButton = Button("Music", popupSettings.transform, "Music");
		popupSettings.m_SoundButton = Button("Sound", popupSettings.transform, "Sound");
		popupSettings.m_FacebookButton = Button("FacebookToggle", popupSettings.transform, "Facebook");
		popupSettings.m_CreditsButton = Button("Credits", popupSettings.transform, "Credits");
		popupSettings.m_BackButton = Button("SettingsBack", popupSettings.transform, "Back");
		// One popup serves as both settings variants.
		home.m_PopupSettings = home.m_PopupSettingsNoRestorePurchase = popupSettings;
		SpecialPassengersScreen passengers = Popup<SpecialPassengersScreen>("SpecialPassengersScreen");
		passengers.m_BackButton = Button("PassengersBack", passengers.transform, "Back");
		home.m_SpecialPassengersScreen = passengers;
		PopupPGSMenu pgsMenu = Popup<PopupPGSMenu>("GooglePlayMenu");
		pgsMenu.m_BackButtonDelegate = Button("GooglePlayBack", pgsMenu.transform, "Back");
		home.m_PopupPGSMenu = pgsMenu;
		PopupYesOrNo quit = Popup<PopupYesOrNo>("QuitPrompt");
		quit.gameObject.AddComponent<GUIText>().text = "Quit the game?";
		quit.m_YesDelegate = Button("Yes", quit.transform, "Yes");
		quit.m_NoDelegate = Button("No", quit.transform, "No");
		home.m_QuitGamePopupPrefab = quit;
		Popup loading = Popup<Popup>("LoadingPopup");
		loading.gameObject.AddComponent<GUIText>();
		home.m_LoadingPopupPrefab = loading;
		// The popups become prefabs only after their buttons are attached.
		foreach (Component popup in new Component[] { popupSettings, passengers, pgsMenu, quit, loading })
		{
			Host.Prefab(popup.gameObject);
		}

		// Reads Backend, so Register must have run before this scene is built.
		home.m_BirdCageURL = Backend.Url;
		home.m_BirdcageGameID = "track-game";
		home.m_GameTitle = Texture("Title", null, "title");
		home.m_StartGameButton = Button("StartGame", null, null);
		home.m_SettingsButton = Button("Settings", null, null);
		home.m_ShowSpecialPassngersButton = Button("SpecialPassengers", null, null);
		home.m_FacebookButton = Button("Facebook", null, null);
		Label("FacebookBonus", home.m_FacebookButton.transform, "+{0} coins for connecting");
		home.m_FacebookButtonTextureGreyedOut = new Texture2D { name = "facebook_button_greyed_out" };
		home.m_IxronorGamesButton = Button("Studio", null, null);
		home.m_FacebookProfilePicTexture = Texture("ProfilePicture", null, "no_picture");
		home.m_FacebookLikeButton = Button("LikePage", null, null);
		Label("LikeBonus", home.m_FacebookLikeButton.transform, "+{0} coins for a like");
		home.m_GooglePlayConnectButton = Button("GooglePlay", null, null);
		// Matches the "level" name registered above, so starting the game loads BuildLevel(false).
		home.m_MapScreenSceneName = "level";
		home.m_DebugIAP = Label("StoreStatus", null, "");
		Label("Stars", home.transform, "0").gameObject.AddComponent<StarCountUI>();
		Label("Coins", home.transform, "0").gameObject.AddComponent<CoinCountUI>();
	}

	static void BuildBCUITest()
	{
		BCUITest test = new GameObject("BCUITest").AddComponent<BCUITest>();
		// Points at the same in-process backend and game id as the home screen.
		test.m_BirdCageURL = Backend.Url;
		test.m_GameID = "track-game";
	}
}
