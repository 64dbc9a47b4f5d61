using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a level: the timer, the music, the train and the crew, and the player's input (arrow keys
/// lay track from the end of the track, Space switches the bridges).
/// </summary>
public class GameLogic : MonoBehaviour
{
	public Level m_Level;
	public Track m_Track;
	public WorkerTeam m_WorkerTeam;
	public Timer m_Timer;
	public WorkerAudioBank m_WorkerAudioBank;
	public TrackPiece m_TrackPiecePrefab;
	public AudioClip m_Music;
	public int m_AllocatedTime = 120;
	public int m_TrackPieceInConstructionMaxCount = 4;
	public StartOfGameUI m_StartOfGameUI;
	public StartOfGameUI m_StartOfGameUIPrefab;
	public List<SuggestedChoice> m_SuggestedChoiceList = new List<SuggestedChoice>();
	public Worker m_WorkerToUnlockOnLevelStartup;
	public Train m_TrainToUnlockOnLevelStartup;
	public PowerUpIcon m_WorkerPowerUpIcon;

	int m_Wood;
	int m_AddExtraWorkerIconCount;
	bool m_GameStarted;

	void Start()
	{
		if (m_Timer != null)
		{
			m_Timer.Init(m_AllocatedTime);
		}
		StartMusic();
		if (m_StartOfGameUI != null)
		{
			StartCoroutine(ShowStartOfGameUICo());
		}
		RefreshWorkerPowerUpIcon();
	}

	/// <summary>
	/// Waits a frame, so that the start-of-level screen has started, then shows it.
	/// </summary>
	IEnumerator ShowStartOfGameUICo()
	{
		yield return null;
		m_StartOfGameUI.DisplayGUI = true;
	}

	public bool IsSuggestedChoiceListToUseValid()
	{
		return m_SuggestedChoiceList != null && m_SuggestedChoiceList.Count > 0;
	}

	public List<SuggestedChoice> GetSuggestedChoiceListToUse()
	{
		return m_SuggestedChoiceList;
	}

	/// <summary>
	/// The tutorial pages are gone: the in-game icons show as they should again.
	/// </summary>
	public void ResetGameUITuto()
	{
		RefreshWorkerPowerUpIcon();
	}

	void RefreshWorkerPowerUpIcon()
	{
		if (m_WorkerPowerUpIcon != null)
		{
			m_WorkerPowerUpIcon.guiTexture.enabled = m_GameStarted && m_AddExtraWorkerIconCount > 0;
		}
	}

	/// <summary>
	/// Opens the worker-only start screen; the level's input waits until it closes.
	/// </summary>
	public void UseWorkerPowerUp()
	{
		m_GameStarted = false;
		RefreshWorkerPowerUpIcon();
		StartOfGameUI workerChoice = (StartOfGameUI)Instantiate(m_StartOfGameUIPrefab);
		workerChoice.SpecialIngameCaseShowWorkerChoiceOnly();
		workerChoice.DisplayGUI = true;
	}

	public void AddExtraWorker(Worker worker, bool initTransform)
	{
		m_WorkerTeam.AddExtraWorker(worker, initTransform);
	}

	public void DecrAddExtraWorkerIconCount()
	{
		--m_AddExtraWorkerIconCount;
	}

	/// <summary>
	/// The worker-only start screen has closed: the level's input goes on.
	/// </summary>
	public void CancelAddWorker(bool unpauseTrain)
	{
		m_GameStarted = true;
		RefreshWorkerPowerUpIcon();
	}

	public Level GetLevel()
	{
		return m_Level;
	}

	/// <summary>
	/// Where the track has got to: along the piece in construction as far as it is built, or the
	/// last piece when every piece is built.
	/// </summary>
	public Vector3 GetEndOfTrackPosition()
	{
		TrackPiece building = m_Track.GetFirstPieceInConstruction();
		if (building == null)
		{
			return m_Track.GetLastTrackPiece().transform.position;
		}
		int index = m_Track.GetTrackPieceIndex(building);
		Vector3 from = index > 0 ? m_Track.m_TrackPieces[index - 1].transform.position : building.transform.position;
		return ggMath.Lerp(from, building.transform.position, building.GetCurrentBuildPctAsAlpha());
	}

	public Quaternion GetEndOfTrackRotation()
	{
		TrackPiece building = m_Track.GetFirstPieceInConstruction();
		return (building != null ? building : m_Track.GetLastTrackPiece()).transform.rotation;
	}

	/// <summary>
	/// The last piece of the built part of the track.
	/// </summary>
	public TrackPiece GetLastValidTrackPiece()
	{
		TrackPiece building = m_Track.GetFirstPieceInConstruction();
		if (building == null)
		{
			return m_Track.GetLastTrackPiece();
		}
		int index = m_Track.GetTrackPieceIndex(building);
		return index > 0 ? m_Track.m_TrackPieces[index - 1] : null;
	}

	public void CollectWood(int wood)
	{
		m_Wood += wood;
		Debug.Log("Collected " + wood + " wood, " + m_Wood + " in all");
	}

	public void StartMusic()
	{
		ggAudioManager.Instance.PlayMusic(m_Music);
	}

	public void StopMusic()
	{
		ggAudioManager.Instance.StopMusic();
	}

	/// <summary>
	/// The chosen train stands on the first piece of the track.
	/// </summary>
	public void InitTrain(Train trainPrefab, int extraCarriageCount)
	{
		TrackPiece first = m_Track.m_TrackPieces[0];
		Train train = (Train)Instantiate(trainPrefab, first.transform.position, first.transform.rotation);
		first.CurrentlyUsedByTrain = true;
		Debug.Log("Train " + train.GetTypeAsString() + " with " + extraCarriageCount + " extra carriages at " + Level.GridPosition(first.transform.position));
	}

	/// <summary>
	/// The crew is its prefab list and the chosen worker, standing on the last track piece.
	/// </summary>
	public void InitWorkerTeam(Worker workerPrefab)
	{
		m_WorkerTeam.AddSpecialist(workerPrefab);
		m_WorkerTeam.AudioBank = m_WorkerAudioBank;
		m_WorkerTeam.TrackPieceInConstructionMaxCount = m_TrackPieceInConstructionMaxCount;
		m_WorkerTeam.Init(this, m_Track, m_Track.GetLastTrackPiece());
	}

	public void StartGame()
	{
		m_Timer.StartTimer();
		m_WorkerTeam.AskWorkersToGoAtTheEndOfTheTrack();
		m_GameStarted = true;
		RefreshWorkerPowerUpIcon();
	}

	void Update()
	{
		if (!m_GameStarted)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			LayTrack(TrackPiece.CurrentDirection.North);
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			LayTrack(TrackPiece.CurrentDirection.East);
		}
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			LayTrack(TrackPiece.CurrentDirection.South);
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			LayTrack(TrackPiece.CurrentDirection.West);
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			foreach (SwitchableBridgeTrack bridge in m_Level.GetComponentsInChildren<SwitchableBridgeTrack>())
			{
				if (!bridge.Switch(this, true))
				{
					Debug.Log("The bridge at " + Level.GridPosition(bridge.transform.position) + " is connected and does not switch");
				}
			}
		}
	}

	/// <summary>
	/// Extends the track one tile from its end: the piece already on that tile joins the track, or
	/// a new piece is laid, for the crew to build (after preparing the terrain when it needs it).
	/// </summary>
	void LayTrack(TrackPiece.CurrentDirection dir)
	{
		TrackPiece last = m_Track.GetLastTrackPiece();
		TerrainPiece from = m_Level.FindTerrainPiece(Level.GridPosition(last.transform.position));
		if (!m_WorkerTeam.CanBuildNewTrack() || !from.CanAddTrackTo(m_Level, m_WorkerTeam, last, dir))
		{
			Debug.Log("Track cannot go " + dir + " from " + from.OrgPosition);
			return;
		}
		int x = 0, z = 0;
		TrackPiece.ComputeOffsets(dir, ref x, ref z);
		TerrainPiece to = m_Level.FindTerrainPiece(new Vector2(from.OrgPosition.x + x, from.OrgPosition.y + z));
		if (last.IsGamePlayPlacedTrack())
		{
			last.m_ExitDirection = dir;
		}
		TrackPiece piece = to.GetChildTrackPiece();
		if (piece)
		{
			if (last.CanBeConnectedTo(piece) == TrackPiece.ConnectionType.Inverted)
			{
				piece.InvertPath(true);
			}
			m_Track.AddTrackPiece(piece);
			if (piece.IsBuildDone())
			{
				m_WorkerTeam.ReassignWorkersToEndOfTrack(true);
			}
			else
			{
				m_WorkerTeam.Build(piece);
			}
		}
		else
		{
			piece = (TrackPiece)Instantiate(m_TrackPiecePrefab, to.transform.position, Quaternion.LookRotation(TrackPiece.ToVector(dir), Vector3.up));
			piece.transform.parent = to.transform;
			piece.PlaceInGamePlay(dir, to.TrackRequiresPrebuild ? TerrainPiece.TerrainType.Default : to.m_TerrainType);
			to.SetChildTrackPiece(piece);
			m_Track.AddTrackPiece(piece);
			if (to.TrackRequiresPrebuild)
			{
				m_WorkerTeam.PrepareTerrain(to, piece);
			}
			else
			{
				m_WorkerTeam.Build(piece);
			}
		}
		Debug.Log("Track laid " + dir + " to " + to.OrgPosition);

		WorkerCollectable collectable = to.GetComponentInChildren<WorkerCollectable>();
		if (collectable)
		{
			++m_AddExtraWorkerIconCount;
			RefreshWorkerPowerUpIcon();
			collectable.Cleanup();
			Debug.Log("Worker collected: " + m_AddExtraWorkerIconCount + " to add");
		}
		if (to.WinGame)
		{
			m_WorkerTeam.PrepareToWinGame();
		}
	}
}
