using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's terrain tiles by grid position (the tile's position divided by 10 on x and z).
/// </summary>
public class Level : MonoBehaviour
{
	List<TerrainPiece> m_TerrainPieces = new List<TerrainPiece>();

	public static Vector2 GridPosition(Vector3 position)
	{
		return new Vector2(Mathf.RoundToInt(position.x / 10), Mathf.RoundToInt(position.z / 10));
	}

	void Awake()
	{
		foreach (TerrainPiece piece in GetComponentsInChildren<TerrainPiece>())
		{
			Vector3 position = piece.transform.position;
			piece.OrgPosition = new Vector2((int)(position.x / 10), (int)(position.z / 10));
			m_TerrainPieces.Add(piece);
		}
	}

	public TerrainPiece FindTerrainPiece(Vector2 gridPosition)
	{
		return m_TerrainPieces.Find(p => p && p.OrgPosition.x == gridPosition.x && p.OrgPosition.y == gridPosition.y);
	}

	/// <summary>
	/// The prepared terrain becomes its build prefab, which then holds the track piece.
	/// </summary>
	public void SwitchTerrainPiece(TrackPiece newPiece, TerrainPiece oldPiece)
	{
		TerrainPiece replacement = oldPiece.SwitchToBuildPrefab();
		if (replacement == null)
		{
			return;
		}
		m_TerrainPieces[m_TerrainPieces.IndexOf(oldPiece)] = replacement;
		newPiece.transform.parent = replacement.transform;
		replacement.SetChildTrackPiece(newPiece);
		Destroy(oldPiece.gameObject);
	}
}
