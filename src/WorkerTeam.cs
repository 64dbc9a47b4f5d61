/*
 * Owns the crew of Worker instances and the list of pieces waiting to be built, and decides in
 * Update who works on what. Build and PrepareTerrain queue pieces, and WorkerIdle dequeues them,
 * or swaps a finished terrain piece for its follow-up track piece. Both set ReassignWorkers, which
 * makes the next Update run an assignment pass. When nothing is left to build, the crew is walked
 * along track waypoints to the end of the track. Members that join after Init also rebalance a
 * shared build-force multiplier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorkerTeam : MonoBehaviour {

	
	public List <Worker> m_WorkerCrewPrefabList = new List<Worker>(4);
	
	List <Worker> m_CurrentCrew = new List<Worker>(4);
	List <TerrainPiece.TerrainType> m_SuppTerrainTypeList = new List<TerrainPiece.TerrainType>(4);
	/// <summary>
	/// Pieces currently under construction, in order. Assignment walks it from the front, and
	/// CanBuildNewTrack caps its size.
	/// </summary>
	List <Piece> m_GenPieceToWorkOn = new List<Piece>(4);
	
	
	int m_TrackPieceInConstructionMaxCount = 4;
	public int TrackPieceInConstructionMaxCount
	{
		set { m_TrackPieceInConstructionMaxCount = value; }
	}

	WorkerAudioBank m_AudioBank;
	public WorkerAudioBank AudioBank
	{
		set 	{ m_AudioBank = value; }
	}
	
	GameLogic m_GameLogic;
	
	bool m_MuteMode = false;
	
	public float m_BuildForceMultiplier = 1.0f;
	public float m_SpeedMultiplier = 1.0f;
	
	
	
	public bool ReassignWorkers {
		get {	return m_ReassignWorkers;	}
		set {	m_ReassignWorkers = value;	}
	}

	public void Start()
	{
	}

	public void SetMuteMode(bool b)
	{
		m_MuteMode = b;
	}
	
	void PlayAudioClip(TerrainPiece.TerrainType tp)
	{
		if (!m_MuteMode)
			m_AudioBank.Play(tp);
	}
	
	
	
	/// <summary>
	/// m_Track has to be stored before the loop, because LocalAddExtraWorker places each new worker
	/// on the track's last piece.
	/// </summary>
	public void Init(GameLogic gl, Track T, TrackPiece lastTrackPieceBuilt)
	{
		m_GameLogic = gl;
		m_Track = T;
		m_LastTrackPieceAlreadyPlacedByDesign = lastTrackPieceBuilt;
		
		foreach(Worker w in m_WorkerCrewPrefabList)
		{
			if (w==null)
				continue;
			
			Worker worker  = (Worker) Instantiate(w);
			
			LocalAddExtraWorker(worker, true);
		}
	}
	
	
	float GetRotationStepInDegrees()
	{
		return 360.0f / m_CurrentCrew.Count;
	}

	/// <summary>
	/// Spreads the crew on a circle of radius 2.5 around the build point. For 4 workers the step is
	/// 90°, giving offsets of about (2.5,0,0), (0,0,2.5), (-2.5,0,0) and (0,0,-2.5). A lone worker
	/// keeps whatever offset it already has.
	/// </summary>
	public void AssignBuildOffsetToWorkers()
	{	
		if (m_CurrentCrew.Count <= 1)
			return;

		float r = 2.5f;
		float crewAngle = 0.0f;

		float rotationStepInDegrees = GetRotationStepInDegrees();

		for(int i=0; i<m_CurrentCrew.Count;++i)
		{
			float rAngleInRads = Mathf.Deg2Rad * crewAngle;
			
			float z = r * Mathf.Sin( rAngleInRads );
			float x = r * Mathf.Cos( rAngleInRads );
			
			Vector3 newBuildOffset = new Vector3(x, 0, z);
			crewAngle += rotationStepInDegrees;
			
			m_CurrentCrew[i].SetBuildOffset(newBuildOffset);
		}
	}
	
	/// <summary>
	/// The track piece is stored on the terrain piece, and WorkerIdle swaps it in once the terrain
	/// is done.
	/// </summary>
	public void PrepareTerrain(TerrainPiece terrainPiece, TrackPiece trackPieceToPlaceOnceTerrainIsBuilt)
	{
		Build(terrainPiece);
		terrainPiece.TrackPieceToPlaceOnceTerrainIsBuilt = trackPieceToPlaceOnceTerrainIsBuilt;
	}
	
	public void Build( Piece trackPieceToBuild)
	{
		// Build gives us a chance to do some work before the piece's Build function is called in the Worker.Update
		m_GenPieceToWorkOn.Add(trackPieceToBuild);
		trackPieceToBuild.Build(0.0f, false);
		
		foreach(Worker worker in m_CurrentCrew)
		{
			if(worker.IsIdle()) //Assign a worker as soon as we can
			{
				// Only raises the flag. The assignment itself happens in the next Update.
				ReassignWorkers = true;
				break;
			}
        }
	}
	
	public void ReplacePiece(TerrainPiece tp, TrackPiece trackPieceToPlaceOnceTerrainIsBuilt)
	{		
		// swap it so we stop building the terrain and build the direction
		int index = m_GenPieceToWorkOn.IndexOf(tp);
		// Replacing the piece at the same index keeps its place in the build order.
		m_GenPieceToWorkOn[index] = trackPieceToPlaceOnceTerrainIsBuilt;
		trackPieceToPlaceOnceTerrainIsBuilt.UnsetUpdateBuildForce();
		m_GameLogic.GetLevel().SwitchTerrainPiece(trackPieceToPlaceOnceTerrainIsBuilt, tp);
	}

	public void WorkerIdle(Worker w)
	{	
		bool dontRemoveWorker = false;
		
		Piece pieceBuild = w.GetPieceToBuild();
		// A terrain piece with a follow-up track piece stays in the work list as that track piece
		// and pays its wood bonus. Any other piece is removed.
		if (pieceBuild != null)
		if (pieceBuild.IsTerrain())
		{
			TerrainPiece tp = (TerrainPiece) pieceBuild;
			
			if (tp.TrackPieceToPlaceOnceTerrainIsBuilt != null)
			{
				ReplacePiece(tp, tp.TrackPieceToPlaceOnceTerrainIsBuilt);
				m_GameLogic.CollectWood(tp.m_WoodBonus);
				tp.TrackPieceToPlaceOnceTerrainIsBuilt = null;
				dontRemoveWorker = true;
			}
		}
		
		if (!dontRemoveWorker)
			m_GenPieceToWorkOn.Remove(w.GetPieceToBuild());
		
		
		
		// Clearing the piece also records it as the worker's just-built piece, which the
		// end-of-track logic reads.
		w.SetPieceToBuild(null, TerrainPiece.TerrainType.Default, false);
		
		ReassignWorkers = true;
		w.Assigned = false;
	}
	
	List <TerrainPiece.TerrainType> FindAllOurSpecialists()
	{
		List <TerrainPiece.TerrainType> l = new List<TerrainPiece.TerrainType>(4);
		
		foreach(Worker w in m_CurrentCrew)
		{
			TerrainPiece.TerrainType ct = w.m_CanBuild; 
			
			if (ct != TerrainPiece.TerrainType.Default)
			if (!l.Contains( ct ))
				l.Add (ct );
		}
		
		return l;
	}
	
	/// <summary>
	/// Track pieces report their own terrain type, and a terrain piece reports its type only when
	/// its track needs a prebuild. Anything else falls back to Default with a warning.
	/// </summary>
	TerrainPiece.TerrainType GetTerrainTypeOnPiece(Piece p)
	{
		if (p.IsTrack())
		{
			TrackPiece tp = (TrackPiece) p;
			return tp.GetTerrainType();
		}
		else
		{
			TerrainPiece tp = (TerrainPiece) p;
			if (tp.TrackRequiresPrebuild)
				return tp.m_TerrainType;
		}
		
		Debug.LogWarning("GetTerrainTypeOnPiece unknown piece terrain type");
		return TerrainPiece.TerrainType.Default;
	}
	
	

	void AssignWorkerToPiece(Worker w, Piece piece, TerrainPiece.TerrainType tp)
	{
		// Voices play at most once per assignment pass, and only when 5 seconds have passed since
		// the last one. soundPlayedTime starts at -10, so the first assignment can speak.
		if(Time.time > soundPlayedTime + 5 && !soundPlayed) //Getting around play multiple sounds that are too close together
		{
			PlayAudioClip(tp);
			soundPlayed = true;
			soundPlayedTime = Time.time;
		}
		
		w.Assigned = true;
		piece.PrepareWorker(w, tp);
		piece.IncrWorkerAssignedCount();
	}

	bool m_ReassignWorkers = false;
	bool m_CanReassignWorkersToEndOfTrack = false, m_ForceReassignWorkersToEndOfTrack=false;
	
	bool soundPlayed = false;
	float soundPlayedTime = -10f;
	
	TrackPiece m_LastValidTrackPiece;
	TrackPiece m_LastTrackPieceAlreadyPlacedByDesign;
	
	/// <summary>
	/// Finds the furthest track index any worker has just finished, skipping terrain pieces, and
	/// sends every worker along the waypoints after it. The delays are 0, 0.15, 0.3 and so on, so
	/// the crew files out in sequence. It does nothing if no worker has finished a track piece or
	/// if there are no waypoints.
	/// </summary>
	void ReassignWorkersToEndOfTrack(TrackPiece lastValidTrackPiece)
	{	
		int lastWorkerTrackIndex = 0;
		bool bJustBuilt = false;
		
		// find out where our most advanced track is
		// ignore deprecated track ie track pieces that have been overlayed by a new terrain type track piece
		foreach(Worker w in m_CurrentCrew)
		{
			Piece p = w.GetPieceWeHaveJustBuilt();
			if (!p)
				continue;
			
			if (! p.IsTrack() )//It's a terrain and we don't want to be assigned back to that by accident.
				continue;
			
			bJustBuilt = true;
			
			TrackPiece trackPiece = (TrackPiece)w.GetPieceWeHaveJustBuilt();
			int currtrackIndex = m_Track.GetTrackPieceIndex(trackPiece);
			
			if (currtrackIndex > lastWorkerTrackIndex)
				lastWorkerTrackIndex = currtrackIndex;
		}
		
		if (!bJustBuilt)
			return;
		
		// find the transforms we can ask the workers to follow
		List <Transform> allTransformsToFollow = m_Track.ComputeAllTransformToFollowFromTrack(lastWorkerTrackIndex+1);
		
		if (allTransformsToFollow.Count==0)
			return;
		
		float waitTime = 0.0f;
		
		foreach(Worker w in m_CurrentCrew)
		{
			w.SetTransformListToFollow(allTransformsToFollow, waitTime);
			waitTime += 0.15f;
		}
	}
	
	IEnumerator ReassignWorkersToEndOfTrackCo(bool immediate)
	{		
		TrackPiece lastValidTrackPiece = m_GameLogic.GetLastValidTrackPiece();

		// Reassignment runs only when the cached last valid piece differs from the one GameLogic
		// reports.
		if (m_LastValidTrackPiece != lastValidTrackPiece)
		{
			ReassignWorkersToEndOfTrack(lastValidTrackPiece);	
		}
		
		yield return new WaitForEndOfFrame();
	}
		

	public void ReassignWorkersToEndOfTrack(bool immediate)
	{		
		StartCoroutine( ReassignWorkersToEndOfTrackCo(immediate) );
	}
	
	/// <summary>
	/// Every free, ready worker that can handle the first piece takes it, so the crew piles onto
	/// the front of the list before moving on. With two Default pieces and three free workers, all
	/// three go to the first one. The pass stops after a specialist piece, so pieces behind it
	/// wait.
	/// </summary>
	void ReassignWorkersFunc()
	{
		soundPlayed = false;  //reset our sound played bool so different workers can reasonably play
		foreach(Piece pieceToBuild in m_GenPieceToWorkOn)
		{
			TerrainPiece.TerrainType tp = GetTerrainTypeOnPiece(pieceToBuild);
			
			//Try and find a worker that can build a general piece
	        foreach (Worker w in m_CurrentCrew) {
	            if (w.Assigned)
	                continue;

	            //Give most workers we can a piece to build
	            if (w.IsReadyToBuild() && w.CanBuild(tp))
	            {
	                AssignWorkerToPiece(w, pieceToBuild, tp);
	                continue;
	            }

	        }
			
			if (tp != TerrainPiece.TerrainType.Default)
				break;
		}
	}

	bool canWinGame = false;
	
	void Update()
    {
		// The game ends once winning has been enabled and the work list has drained.
		if (canWinGame && m_GenPieceToWorkOn.Count == 0)
		{
			m_Track.EndGame();
			canWinGame = false;
		}
		
		if (ReassignWorkers)
        {
            if (m_GenPieceToWorkOn.Count > 0) //Only do something if we have something to build
            {
				ReassignWorkersFunc();
                m_CanReassignWorkersToEndOfTrack = true;
            }
			else if (m_CanReassignWorkersToEndOfTrack) //We've got nothing to build so prepare to go to the end of the track
			{
				m_CanReassignWorkersToEndOfTrack = false;
				ReassignWorkersToEndOfTrack(true);
			}
			
			ReassignWorkers = false;
        }
	}
	
	public bool CanBuildOnTerrainType(TerrainPiece.TerrainType a_TerrainType)
	{
		if (a_TerrainType == TerrainPiece.TerrainType.Default)
			return true;
		
		return m_SuppTerrainTypeList.Contains(a_TerrainType);
	}
	
	public bool CanBuildNewTrack()
	{
		// With the default of 4, a fifth piece cannot start until one of the four in progress
		// leaves the list.
		return (m_GenPieceToWorkOn.Count < m_TrackPieceInConstructionMaxCount);
	}
	
	public void PrepareToWinGame()
	{
		canWinGame = true;
	}

	public void Stop()
	{
		foreach (Worker w in m_CurrentCrew)
		{
			w.Stop();
		}

		// Also cancels any pending end-of-track reassignment coroutine.
		StopAllCoroutines();
	}
	
	Track m_Track;
	
	public void AddExtraWorker(Worker w, bool initTransform)
	{
        LocalAddExtraWorker(w, initTransform);

        // Each member's share of default-terrain force becomes 1/crew size, for example 1/3 with
        // three workers.
        m_BuildForceMultiplier = 1.0f / m_CurrentCrew.Count;

        foreach (Worker worker in m_CurrentCrew)
        {
            worker.SetBuildForceMultiplier(m_BuildForceMultiplier);
        }

	}

    void LocalAddExtraWorker(Worker w, bool initTransform)
    {
        // The team's speed multiplier is applied once, at the moment the worker joins.
        w.m_Speed *= m_SpeedMultiplier;

        if (initTransform)
            m_Track.GetLastTrackPiece().InitWorkerTransform(w);

        m_CurrentCrew.Add(w);
        w.SetWorkerTeam(this);
        w.Unparent();

        // Records each distinct m_CanBuild value, Default included, for CanBuildOnTerrainType.
        if (!m_SuppTerrainTypeList.Contains(w.m_CanBuild))
            m_SuppTerrainTypeList.Add(w.m_CanBuild);

		ReassignWorkers = true;
		AssignBuildOffsetToWorkers();
    }
	
	public void AddSpecialist(Worker a_CurrentlySelectedSpecialistPrefab)
	{
		if (a_CurrentlySelectedSpecialistPrefab != null)
			m_WorkerCrewPrefabList.Add(a_CurrentlySelectedSpecialistPrefab);
	}

	public void Clear()
	{
		m_WorkerCrewPrefabList.Clear();
	}
	
	/// <summary>
	/// Returns the most recently added crew member, or null when the crew is empty.
	/// </summary>
	public Worker GetSpecialist()
	{
		if (m_CurrentCrew == null || m_CurrentCrew.Count == 0)
			return null;
		
		return m_CurrentCrew[m_CurrentCrew.Count-1];
	}
	
	public void BoostWorkerCrew(float multiplier)
	{	
		BoostWorkerCrew(multiplier, multiplier);
	}
	

	public void BoostWorkerCrew(float speedMult, float buildForceMult)
	{
        // Multiplies the live values, so repeated boosts compound. ResetBuildForce later restores
        // the saved force but not the speed.
        foreach (Worker w in m_CurrentCrew)
        {
            w.m_BuildForce *= buildForceMult;
            w.m_Speed *= speedMult;
        }
	}


	bool m_ReassignWorkersToEndOfTrackWhenBuildDone = false;
	public void ReassignWorkersToEndOfTrackWhenBuildDone()
    {
        m_ReassignWorkersToEndOfTrackWhenBuildDone = true;
    }

	/// <summary>
	/// One-shot: an end-of-track move that was requested earlier runs on the next finished piece,
	/// and then the request is cleared.
	/// </summary>
	public void FinishedBuilding(Piece a_Piece)
    {
        if (m_ReassignWorkersToEndOfTrackWhenBuildDone)
		{
            ReassignWorkersToEndOfTrack(true);
			m_ReassignWorkersToEndOfTrackWhenBuildDone = false;
		}
    }


    public void AskWorkersToGoAtTheEndOfTheTrack()
    {
        foreach (Worker w in m_CurrentCrew)
        {
            // Clears the piece directly instead of through SetPieceToBuild, so the piece's worker
            // count and the just-built record are left as they are.
            w.UnSetPieceToBuild();
            w.ResetBuildForce();
            w.SetState(Worker.State.GoToEndOfTrack);
        }
    }

	public void SetWorkersState(Worker.State state)
	{
		foreach (Worker w in m_CurrentCrew)
		{
			w.UnSetPieceToBuild();
			w.ResetBuildForce();
			w.SetState(state);
		}
	}
}
