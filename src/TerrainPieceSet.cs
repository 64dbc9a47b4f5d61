/*
 * Holds a list of terrain pieces, with room for four.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainPieceSet : MonoBehaviour
{
    public List<TerrainPiece>    m_Set    = new List<TerrainPiece>(4);
}
