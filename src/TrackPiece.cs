using UnityEngine;
using System.Collections;

/// <summary>
/// A piece of track on one tile. Its path runs from m_EntryDirection (the direction of travel
/// into the tile) to m_ExitDirection (the direction of travel out of it).
/// </summary>
public class TrackPiece : Piece
{
	public enum CurrentDirection
	{
		North,
		East,
		South,
		West
	}

	public enum ConnectionType
	{
		None,
		Normal,
		Inverted
	}

	public CurrentDirection m_EntryDirection = CurrentDirection.East;
	public CurrentDirection m_ExitDirection = CurrentDirection.East;
	public bool m_TrackCanBeConnected = true;
	public bool m_BuiltByDesign = true;

	TerrainPiece.TerrainType m_TerrainType = TerrainPiece.TerrainType.Default;
	bool m_GamePlayPlaced;
	bool m_UpdateBuildForce = true;
	bool m_Inverted;
	bool m_WillBeConnectable;
	internal bool m_Connected;

	public bool CurrentlyUsedByTrain { get; set; }

	void Awake()
	{
		SetType(ePieceType.eTrack);
		m_WillBeConnectable = m_TrackCanBeConnected;
		if (m_BuiltByDesign)
		{
			Build(m_BuildCost, false);
		}
	}

	/// <summary>
	/// Grid offsets of one step in a direction: north is +z, east is +x.
	/// </summary>
	public static void ComputeOffsets(CurrentDirection dir, ref int x, ref int z)
	{
		x = dir == CurrentDirection.East ? 1 : dir == CurrentDirection.West ? -1 : 0;
		z = dir == CurrentDirection.North ? 1 : dir == CurrentDirection.South ? -1 : 0;
	}

	public static CurrentDirection Opposite(CurrentDirection dir)
	{
		return (CurrentDirection)(((int)dir + 2) % 4);
	}

	public static Vector3 ToVector(CurrentDirection dir)
	{
		int x = 0, z = 0;
		ComputeOffsets(dir, ref x, ref z);
		return new Vector3(x, 0, z);
	}

	/// <summary>
	/// Makes this a piece laid by the player on a tile of that terrain, heading in dir.
	/// </summary>
	public void PlaceInGamePlay(CurrentDirection dir, TerrainPiece.TerrainType terrainType)
	{
		m_EntryDirection = m_ExitDirection = dir;
		m_TerrainType = terrainType;
		m_GamePlayPlaced = true;
	}

	/// <summary>
	/// How next, on the neighbouring tile, joins the end of this piece: Normal when its path
	/// continues ours, Inverted when it runs the other way; None for a piece already in the track.
	/// A piece laid by the player can still turn its exit, except back the way it came.
	/// </summary>
	public ConnectionType CanBeConnectedTo(TrackPiece next)
	{
		Vector3 step = next.transform.position - transform.position;
		CurrentDirection dir = Mathf.Abs(step.x) > Mathf.Abs(step.z) ? (step.x > 0 ? CurrentDirection.East : CurrentDirection.West)
			: (step.z > 0 ? CurrentDirection.North : CurrentDirection.South);
		bool exitFits = m_GamePlayPlaced ? dir != Opposite(m_EntryDirection) : dir == m_ExitDirection;
		if (!next.m_TrackCanBeConnected || next.m_Connected || !exitFits)
		{
			return ConnectionType.None;
		}
		if (next.m_EntryDirection == dir)
		{
			return ConnectionType.Normal;
		}
		return next.m_ExitDirection == Opposite(dir) ? ConnectionType.Inverted : ConnectionType.None;
	}

	/// <summary>
	/// Reverses the path; turnAround also turns the piece itself.
	/// </summary>
	public void InvertPath(bool turnAround)
	{
		CurrentDirection entry = m_EntryDirection;
		m_EntryDirection = Opposite(m_ExitDirection);
		m_ExitDirection = Opposite(entry);
		m_Inverted = !m_Inverted;
		if (turnAround)
		{
			transform.rotation = transform.rotation * Quaternion.AngleAxis(180, Vector3.up);
		}
	}

	public void UnInvertPath(bool turnAround)
	{
		if (m_Inverted)
		{
			InvertPath(turnAround);
		}
	}

	public bool IsConnected()
	{
		return m_Connected;
	}

	public bool IsGamePlayPlacedTrack()
	{
		return m_GamePlayPlaced;
	}

	public TerrainPiece.TerrainType GetTerrainType()
	{
		return m_TerrainType;
	}

	/// <summary>
	/// The workers coming from prepared terrain keep their build force on this piece.
	/// </summary>
	public void UnsetUpdateBuildForce()
	{
		m_UpdateBuildForce = false;
	}

	public void InitWorkerTransform(Worker worker)
	{
		worker.SetPositionAndRotation(transform.position, transform.rotation);
	}

	public override void PrepareWorker(Worker worker, TerrainPiece.TerrainType terrainType)
	{
		worker.SetPieceToBuild(this, terrainType, m_UpdateBuildForce);
		worker.SetState(Worker.State.GoToEndOfTrack);
	}

	/// <summary>
	/// Flips whether the piece can be connected (a bridge that moves): it can no longer be at once,
	/// and can again only once the delay is over.
	/// </summary>
	public void ChangeCanBeConnectedStateIn(float delay, GameLogic gl)
	{
		StopAllCoroutines();
		m_WillBeConnectable = !m_WillBeConnectable;
		if (m_WillBeConnectable)
		{
			StartCoroutine(BecomeConnectableCo(delay));
		}
		else
		{
			SetCanBeConnected(false);
		}
	}

	IEnumerator BecomeConnectableCo(float delay)
	{
		yield return new WaitForSeconds(delay);
		SetCanBeConnected(true);
	}

	void SetCanBeConnected(bool canBeConnected)
	{
		m_TrackCanBeConnected = canBeConnected;
		Debug.Log("Track at " + Level.GridPosition(transform.position) + (canBeConnected ? " can" : " cannot") + " be connected");
	}
}
