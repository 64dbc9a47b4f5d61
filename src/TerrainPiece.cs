/*
 * Tile of terrain that snaps itself to a 10-unit grid, stores its grid coordinate and holds up to
 * two track pieces. Track laying asks the tile holding the last track piece whether the
 * neighbouring tile in a given direction can take the next piece. That answer rests on the
 * neighbour's current track piece and on the worker team's terrain abilities. When a replacement
 * prefab is set, building spawns effects as build progress rises, and SwitchToBuildPrefab creates
 * the replacement tile at the same place and grid coordinate.
 */
using UnityEngine;

public class TerrainPiece : Piece
{
    public enum TerrainType
    {
        Default,
        Water,
        Forest,
        Rock,
        Mountain,
        Ice,
        QuickSand,
        Building,
        Crevasse,
    }
    
    public enum Type
    {
        Default,
        Checkpoint,
        WinGame
    } ;

    public bool                    m_CanHaveTrack    = true;
    public bool                    m_TrackRequiresPrebuild = false;
    
    public ggEventListHolder    m_EventListToRandomlyPlayAtStartup;
    public int                    m_WoodBonus = 0;
    public Type                    m_Type = Type.Default;
    public TerrainType            m_TerrainType = TerrainType.Default;
    public TerrainPiece            m_OnBuildReplacementPrefab;
    public TrackPieceSet        m_ReplacementTrackPieceSetPrefab;
    public bool                    m_Hack_DoNotProposeRewind;
    
    public bool            CanHaveTrack    { get { return m_CanHaveTrack; } }
    public bool            TrackRequiresPrebuild    { get { return m_TrackRequiresPrebuild; } }

    Vector2 m_OrgPosition;
    TrackPiece m_TrackPieceToPlaceOnceTerrainIsBuilt;

    public TrackPiece m_ChildTrackPiece = null;    
    TrackPiece m_SecondaryChildTrackPiece = null;
    OnBuildEffect obe;
    
    bool     m_CalledCreateOnBuildEffects    = false;
    
    public bool Checkpoint
    {
        get {return m_Type == Type.Checkpoint;}
    }

    public bool WinGame
    {
        get { return (m_Type == Type.WinGame); }
    }

    public Vector2 OrgPosition
    {
        get { return m_OrgPosition; }
        set { m_OrgPosition = value; }
    }

    public TrackPiece TrackPieceToPlaceOnceTerrainIsBuilt
    {
        get { return m_TrackPieceToPlaceOnceTerrainIsBuilt; }
        set { m_TrackPieceToPlaceOnceTerrainIsBuilt = value; }
    }
    
    void Awake()
    {
        // snap our position to the tile grid
        SetType(ePieceType.eTerrain);
        Vector3 position = transform.position;
        // Casting truncates toward zero, so x = 27 gives 20 and x = -15 gives -10 rather than -20.
        int x = (int)(position.x / 10);
        int y = (int)(position.y / 10);
        int z = (int)(position.z / 10);
        transform.position = new Vector3(x * 10, y * 10, z * 10);
        Collider[]             collList    = gameObject.GetComponentsInChildren<Collider>();
        // Only colliders whose own object has a renderer are disabled; colliders on render-less
        // children stay active.
        foreach (Collider coll in collList)
        {
            if (coll.gameObject.renderer != null)
            {
                coll.enabled = false;
            }
        }
    }
    
    public void HackColor()
    {
        Renderer    r    = gameObject.GetComponentInChildren<Renderer>();
        if (r != null)
        {
        }
    }
    
    public bool CanAddTrackTo(Level a_Level, WorkerTeam WT, TrackPiece lastTP, TrackPiece.CurrentDirection dir)
    {
        int x = 0, z = 0;
        TrackPiece.ComputeOffsets(dir, ref x, ref z);
        
        // OrgPosition is the grid coordinate, so the offset is added in grid units; its y
        // component carries the z axis.
        Vector2 nextPosition = new Vector2(OrgPosition.x + x, OrgPosition.y + z);
        TerrainPiece nextTerrainPiece = a_Level.FindTerrainPiece(nextPosition);
        
        if (nextTerrainPiece == null)
        {
            return false;
        }
        
        if (nextTerrainPiece.AlreadyHaveGamePlayPlacedTrack(lastTP, dir))
        {
            return false;
        }
        
        TrackPiece nextTrackPiece = nextTerrainPiece.GetChildTrackPiece();
        if (nextTrackPiece)
        {
            // If the last piece cannot connect as it stands, its path is inverted and tried again;
            // the inversion is undone only on failure, so a successful call can leave lastTP
            // inverted.
            TrackPiece.ConnectionType eConnectionType = lastTP.CanBeConnectedTo(nextTrackPiece);
            if (eConnectionType == TrackPiece.ConnectionType.None)
            {
                lastTP.InvertPath(true);
                eConnectionType = lastTP.CanBeConnectedTo(nextTrackPiece);
                if (eConnectionType == TrackPiece.ConnectionType.None)
                {
                    lastTP.UnInvertPath(true);
                }
            }

            return (eConnectionType != TrackPiece.ConnectionType.None);
        }                
        
        if (nextTerrainPiece == null)
        {
            return false;
        }
        
        if (nextTerrainPiece.CanHaveTrack == false)
        {            
           return false;
        }

        // With no track piece on the neighbour, the tile must allow track and the worker team must
        // be able to build on its terrain type.
        return (nextTerrainPiece.GetChildTrackPiece() != null || WT.CanBuildOnTerrainType(nextTerrainPiece.m_TerrainType));
    }

    public void        SetChildTrackPiece(TrackPiece trackPiece)
    {
        // The first piece set fills the primary slot; every later call overwrites the secondary
        // slot.
        if (m_ChildTrackPiece == null)
        { 
            m_ChildTrackPiece = trackPiece;
        }
        else
        {
            m_SecondaryChildTrackPiece = trackPiece;
        }
    }

    public TrackPiece GetChildTrackPiece()
    {
        if (m_ChildTrackPiece == null)
        {
            return null;    
        }

        if (m_SecondaryChildTrackPiece == null)
        {
            return m_ChildTrackPiece;
        }  
        
        // With two pieces, the primary is returned when it is connectable; otherwise the secondary
        // is returned without being checked.
        if (m_ChildTrackPiece.m_TrackCanBeConnected)
        {
            return m_ChildTrackPiece;
        }
          
        return m_SecondaryChildTrackPiece;         
    }
    
    bool AlreadyHaveGamePlayPlacedTrack(TrackPiece lastTP, TrackPiece.CurrentDirection dir)
    {   
        if (m_ChildTrackPiece == null && m_SecondaryChildTrackPiece == null)
        {
            return false;       
        }
        
        // Picks the same piece GetChildTrackPiece would return and reports whether that one was
        // placed during gameplay.
        if (m_SecondaryChildTrackPiece == null)
        {
            return m_ChildTrackPiece.IsGamePlayPlacedTrack();
        }
                
        if (m_ChildTrackPiece.m_TrackCanBeConnected)
        {
            return m_ChildTrackPiece.IsGamePlayPlacedTrack();
        }
        
        return m_SecondaryChildTrackPiece.IsGamePlayPlacedTrack();
    }
    
    
    
    public TerrainPiece    SwitchToBuildPrefab()
    {
        if (m_OnBuildReplacementPrefab != null)
        {
            // The new tile shares the old one's parent, position, rotation and grid coordinate;
            // this method does not remove the old tile.
            TerrainPiece    newPrefab    = (TerrainPiece) GameObject.Instantiate(m_OnBuildReplacementPrefab, transform.position, transform.rotation);
            newPrefab.transform.parent    = transform.parent;
            newPrefab.OrgPosition        = OrgPosition;
            ggTransform.SetPosition(newPrefab.transform, transform.position);
            return newPrefab;
        }
        return null;
    }
    
    public override bool Build(float f, bool canEndGame)
    {
        // Effects are looked up once, on the first Build call after building has started; the flag
        // stops repeat lookups even when none were found.
        if(BuildHasStarted() && m_CalledCreateOnBuildEffects == false)
        {
            CreateOnBuildEffects();
            m_CalledCreateOnBuildEffects    = true;
        }
        
        if(obe != null)
        {
            // Spawned objects follow the build progress expressed as an alpha.
            obe.SpawnGameObjects(GetCurrentBuildPctAsAlpha());
        }
        
        return base.Build(f, canEndGame);
    }
    
    void    CreateOnBuildEffects()
    {
        if (m_OnBuildReplacementPrefab == null)
        {
            // Tiles without a replacement prefab get no build effects.
            return;
        }
        
        obe = gameObject.GetComponent<OnBuildEffect>();
    }
}
