using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The track in order: the pieces placed by design, then the pieces laid in play.
/// </summary>
public class Track : MonoBehaviour
{
	public List<TrackPiece> m_TrackPieces = new List<TrackPiece>();

	void Awake()
	{
		foreach (TrackPiece piece in m_TrackPieces)
		{
			piece.m_Connected = true;
		}
	}

	public void AddTrackPiece(TrackPiece piece)
	{
		piece.m_Connected = true;
		m_TrackPieces.Add(piece);
	}

	public TrackPiece GetLastTrackPiece()
	{
		return m_TrackPieces[m_TrackPieces.Count - 1];
	}

	public int GetTrackPieceIndex(TrackPiece piece)
	{
		return m_TrackPieces.IndexOf(piece);
	}

	/// <summary>
	/// The first piece not built yet, or null when every piece is built.
	/// </summary>
	public TrackPiece GetFirstPieceInConstruction()
	{
		return m_TrackPieces.Find(p => !p.IsBuildDone());
	}

	/// <summary>
	/// The waypoints from that piece to the end of the track.
	/// </summary>
	public List<Transform> ComputeAllTransformToFollowFromTrack(int startIndex)
	{
		List<Transform> transforms = new List<Transform>();
		for (int i = Mathf.Max(0, startIndex); i < m_TrackPieces.Count; ++i)
		{
			transforms.Add(m_TrackPieces[i].transform);
		}
		return transforms;
	}

	/// <summary>
	/// The level is won: the timer and the crew stop, the level's input ends and the worker power-up
	/// is hidden.
	/// </summary>
	public void EndGame()
	{
		GameLogic gl = (GameLogic)FindObjectOfType(typeof(GameLogic));
		gl.m_Timer.Stop();
		gl.m_WorkerTeam.Stop();
		gl.enabled = false;
		if (gl.m_WorkerPowerUpIcon != null)
		{
			gl.m_WorkerPowerUpIcon.gameObject.SetActive(false);
		}
		Debug.Log("Level complete with " + gl.m_Timer.GetRemainingTime() + " seconds left");
	}
}
