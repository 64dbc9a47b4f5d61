using UnityEngine;

/// <summary>
/// Something the crew builds: a track piece or a terrain piece to prepare. Build progress runs
/// from 0 to 1; each Build call adds its force divided by m_BuildCost.
/// </summary>
public class Piece : MonoBehaviour
{
	public enum ePieceType
	{
		eTerrain,
		eTrack
	}

	public float m_BuildCost = 10.0f;

	ePieceType m_PieceType;
	float m_BuildProgress;
	bool m_BuildStarted;
	int m_WorkerAssignedCount;

	protected void SetType(ePieceType type)
	{
		m_PieceType = type;
	}

	public bool IsTerrain()
	{
		return m_PieceType == ePieceType.eTerrain;
	}

	public bool IsTrack()
	{
		return m_PieceType == ePieceType.eTrack;
	}

	protected bool BuildHasStarted()
	{
		return m_BuildStarted;
	}

	public float GetCurrentBuildPctAsAlpha()
	{
		return m_BuildProgress;
	}

	public bool IsBuildDone()
	{
		return m_BuildProgress >= 1.0f;
	}

	public void IncrWorkerAssignedCount()
	{
		++m_WorkerAssignedCount;
	}

	public void DecrWorkerAssignedCount()
	{
		--m_WorkerAssignedCount;
	}

	/// <summary>
	/// The first call starts the build; returns true once it is done. The call that finishes it
	/// tells the team when it may end the game.
	/// </summary>
	public virtual bool Build(float amount, bool canEndGame)
	{
		m_BuildStarted = true;
		if (IsBuildDone())
		{
			return true;
		}
		m_BuildProgress = Mathf.Min(1.0f, m_BuildProgress + amount / m_BuildCost);
		if (!IsBuildDone())
		{
			return false;
		}
		if (canEndGame)
		{
			Debug.Log((IsTrack() ? "Track piece" : "Terrain") + " built at " + Level.GridPosition(transform.position));
			((WorkerTeam)FindObjectOfType(typeof(WorkerTeam))).FinishedBuilding(this);
		}
		return true;
	}

	/// <summary>
	/// Sends the worker to prepare this terrain; TrackPiece sends it to the end of the track.
	/// </summary>
	public virtual void PrepareWorker(Worker worker, TerrainPiece.TerrainType terrainType)
	{
		worker.SetPieceToBuild(this, terrainType, true);
		worker.GoToSpecificPositionBeforePreparingTerrainState(transform.position, transform.rotation);
	}
}
