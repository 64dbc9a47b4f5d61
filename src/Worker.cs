/*
 * Moves one crew member through a physics-step state machine, selected in FixedUpdate from
 * m_State, and feeds build progress into the Piece it is assigned. WorkerTeam drives it from
 * outside: it hands over a piece with SetPieceToBuild, a route with SetTransformListToFollow, and
 * a ring offset with SetBuildOffset. It reads back IsIdle, IsReadyToBuild and
 * GetPieceWeHaveJustBuilt. When a piece reports it is done, the worker enters AskForAJob, and on
 * the next step it calls WorkerTeam.WorkerIdle and waits. The child pivot is tweened with HOTween
 * so that workers stand apart while building and come back together while walking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class Worker : MonoBehaviour {

	public enum WorkerType {
		
		Layman,
        DEPRECATED_SuperLayman,
		
		BridgeBuilder,
		BridgeBuilderExpert,
		
		Lumberjack,
		ChainsawLumberjack,
		
		DemoMan,
		DemoExpert,

		Tunneller,
		TunnellerExpert
    }
	
	public enum State {
		
		AskForAJob=0,
		WaitingForAJob,
		FollowTransforms,
		BuildAndFollowEndOfTrack,
		PreparingTerrain,
		GoToSpecificPositionBeforePreparingTerrain,

		GoToEndOfTrack,
		
		JobDone,
		Happy,
		Sad,
		
		None		
	};
			
	/// <summary>
	/// Starts at None so that the first SetState call in Start counts as a change and reaches the
	/// animator.
	/// </summary>
	State m_State=State.None;
		
	public WorkerType m_WorkerType=WorkerType.Layman;
	
	public TerrainPiece.TerrainType m_CanBuild = TerrainPiece.TerrainType.Default;
	
	public int m_ResourceGivenWhenUnlocked=3;

	[System.Serializable]
	public class ResourcePurchaseOption
	{
		public int m_HowManyResources = 0;
		public int m_HowManyCoins = 0;
	}
	
	public List <ResourcePurchaseOption> m_ResourcePurchaseOption; 

	Vector3 m_TargetPos;
	Quaternion m_TargetRot;
	public float m_Speed=0.1f;
	public float m_BuildForce = 10.0f;
	public float m_DefaultBuildForce = 10.0f;
	public float m_BuildForceDecrement = 5.0f;
	
	float m_SavedBuildForce;

	/// <summary>
	/// Set by WorkerTeam.AddExtraWorker to 1 divided by the crew size, so default-terrain work is
	/// shared out across the crew.
	/// </summary>
	float m_BuildForceMultiplier = 1.0f;

	Piece m_PieceToBuild=null;
	/// <summary>
	/// Holds the piece that was replaced by the last SetPieceToBuild call. WorkerTeam reads it to
	/// find how far along the track the crew has got.
	/// </summary>
	Piece m_PieceWeHaveJustBuilt = null;
	 
	TerrainPiece.TerrainType m_PieceToBuildTerrainType = TerrainPiece.TerrainType.Default;

	public LocalizedString m_Title;
	public LocalizedString m_Description;
	public Texture2D m_UITexture;

	float m_DistanceCheckThreshold = 1.5f;
	
	WorkerTeam m_WorkerTeam=null;
	List <Transform> m_AllTransformsToFollow = null;
	
	
	public ggEventListHolder m_EventListToPlayWhenBuilding;
	public TerrainPiece.TerrainType m_EventListToPlayWhenBuildingOnTerrainType;
		
	WorkerAnimator m_Animator;

	/// <summary>
	/// Set by WorkerTeam when it gives this worker a piece, and cleared in WorkerIdle. An assigned
	/// worker is skipped in the next assignment pass.
	/// </summary>
	bool m_Assigned = false;

	Vector3 m_PreviousPos;
	
	GameLogic m_GameLogic;
	public Transform m_TWEEN_WorkerPivot;



	//Public to string func for analytics only use!
	public string GetTypeAsString()
	{
		return m_WorkerType.ToString ();
	}

	public string GetTitleAsString()
	{
		return m_Title.Get ();
	}

	public void SetBuildForceMultiplier(float f)
	{
		m_BuildForceMultiplier = f;
	}


	/// <summary>
	/// Default terrain is shared work: with 4 workers the multiplier is 0.25, so the force is 0.25
	/// × 10 = 2.5 per second. Specialist terrain uses this worker's own m_BuildForce, which the
	/// team may have boosted.
	/// </summary>
	float GetBuildForce()
	{
		if(m_PieceToBuildTerrainType == TerrainPiece.TerrainType.Default)
		{
			return m_BuildForceMultiplier * m_DefaultBuildForce;
		}
		
		return m_BuildForce;
	}
		
	
	void DecreaseBuildForce()
	{
		m_BuildForce = Mathf.Max(10.0f, m_BuildForce - m_BuildForceDecrement);
	}
	
	/// <summary>
	/// Restores the value captured in Awake or SetBuildForce, which undoes any multiplying done by
	/// WorkerTeam.BoostWorkerCrew.
	/// </summary>
	public void ResetBuildForce()
	{
		m_BuildForce = m_SavedBuildForce;
	}
	
	public void SetBuildForce(float f)
	{
		m_BuildForce = m_SavedBuildForce = f;
	}
	
	public bool IsIdle()
	{
		return m_State == State.WaitingForAJob;	
	}
	
	public void UnSetPieceToBuild()
	{
		m_PieceToBuild = null;
	}
	
	public Piece GetPieceToBuild()
	{
		return m_PieceToBuild;
	}
	
	public Piece GetPieceWeHaveJustBuilt()
	{
		return m_PieceWeHaveJustBuilt;
	}

	public bool Assigned 
	{
		get 
		{ 
			return m_Assigned;
		}
		set
		{
			m_Assigned = value;
		}
	}

	/// <summary>
	/// The single child becomes the tween pivot. Only child 0 is used, so extra children are
	/// ignored after the warning.
	/// </summary>
	void Awake()
	{
		m_GameLogic = (GameLogic)FindObjectOfType(typeof(GameLogic));

		if (transform.childCount != 1)
			Debug.LogWarning("We expect only one child per worker, please check "+name);

		m_TWEEN_WorkerPivot = transform.GetChild (0);
		m_SavedBuildForce = m_BuildForce;
	}
	
	void Start () 
	{
		m_PreviousPos = transform.position;
		m_Animator = GetComponent<WorkerAnimator>();
		SetState(State.WaitingForAJob);
	}

	/// <summary>
	/// The animator is only told about real changes, so setting the same state again does not
	/// restart its clip.
	/// </summary>
	public void SetState(State state)
	{	
		if (m_Animator!= null && m_State != state)
			m_Animator.ChangeAnimState(state);

		m_State = state;
	}
	
	Vector3 m_SpecificPositionBeforePreparingTerrainState;
	
	public void GoToSpecificPositionBeforePreparingTerrainState(Vector3 pos, Quaternion rot)
	{
		SetState(State.GoToSpecificPositionBeforePreparingTerrain);
		m_SpecificPositionBeforePreparingTerrainState = pos;
		m_TargetRot = rot;
	}
	
	/// <summary>
	/// Compares the squared distance with zero, within m_DistanceCheckThreshold, using
	/// ggMath.Approx. The direction is normalised even on the step where the target counts as
	/// reached, so callers still move one step along it.
	/// </summary>
	bool CheckPosition(Vector3 targetPos, out Vector3 normalizedDir)
	{
		normalizedDir = targetPos - transform.position;
		bool ret = ggMath.Approx(normalizedDir.sqrMagnitude, 0, m_DistanceCheckThreshold);
		normalizedDir.Normalize();
		return ret;
	}

	void Move(Vector3 dir)
	{
		// The step is frame-rate independent because this runs from FixedUpdate: speed 0.1 gives
		// 0.1 × fixedDeltaTime world units per step.
		transform.Translate(dir*m_Speed*Time.fixedDeltaTime, Space.World);
	}

	/// <summary>
	/// Runs for exactly one physics step: it reports idleness to the team, which may give new work
	/// right away, and then parks in WaitingForAJob.
	/// </summary>
	void UpdateAskForAJobState()
	{
		if (m_WorkerTeam != null)
			m_WorkerTeam.WorkerIdle(this);

		SetState(State.WaitingForAJob);
	}

	void UpdateWaitingForAJob()
	{

	}

	void UpdateJobDoneState()
	{

	}

	void UpdateBuildAndFollowEndOfTrackState()
	{
		// Short-circuits when the piece is already finished, so Build is not called again.
		// Otherwise this step's share of force is applied, and a true result ends the job.
		if (m_PieceToBuild.IsBuildDone() || m_PieceToBuild.Build(Time.fixedDeltaTime * GetBuildForce(), true))
		{
            SetState(State.AskForAJob);
		}
		else
		{
			// Moving halfway to the end of the track on every step keeps the worker glued to it as
			// the track grows.
			transform.position = ggMath.Lerp(transform.position, m_GameLogic.GetEndOfTrackPosition(),0.5f);
			transform.rotation = Quaternion.Lerp(transform.rotation, m_GameLogic.GetEndOfTrackRotation(),0.5f);
			
			m_TWEEN_WorkerPivot.LookAt(m_GameLogic.GetEndOfTrackPosition(),transform.up);
		}
	}

	void UpdatePreparingTerrainState()
	{	
		if (m_PieceToBuild.IsBuildDone() || m_PieceToBuild.Build(Time.fixedDeltaTime * GetBuildForce(), true))
		{
			SetState(State.AskForAJob);
		}
	}
	
	bool m_EventListWhenBuildingAlreadyPlayed=false;
	/// <summary>
	/// The flag makes the event list play at most once until it is cleared. Only the GoToEndOfTrack
	/// path clears it.
	/// </summary>
	void PlayEventListWhenBuilding()
	{
		if (m_EventListWhenBuildingAlreadyPlayed)
			return;
		
		if (m_PieceToBuildTerrainType == m_EventListToPlayWhenBuildingOnTerrainType)
		{
			m_EventListToPlayWhenBuilding.Apply();
		}
		
		m_EventListWhenBuildingAlreadyPlayed = true;
	}


	void UpdateGoToSpecificPositionBeforePreparingTerrainState()
	{
		Vector3 normalizedDir;
	
		if(CheckPosition(m_SpecificPositionBeforePreparingTerrainState, out normalizedDir))
		{
			SetState(State.PreparingTerrain);
			PlayEventListWhenBuilding();
		}
		
		Move(normalizedDir);
	}

	void UpdateGoToEndOfTrackState()
	{
		Vector3 normalizedDir;
		if(CheckPosition(m_GameLogic.GetEndOfTrackPosition(), out normalizedDir))
		{
            if (m_PieceToBuild != null)
            {
                SetState(State.BuildAndFollowEndOfTrack);
                PlayEventListWhenBuilding();
                m_EventListWhenBuildingAlreadyPlayed = false;
            }
            else
                SetState(State.AskForAJob);
		}
		
		Move(normalizedDir);
	}

	void UpdateFollowTransformsState()
	{
		// An empty route sends the worker back to ask for work. Nulling the list makes
		// IsReadyToBuild true again, and the ring offset is tweened back in.
		if (m_AllTransformsToFollow.Count == 0)
		{
			SetState(State.AskForAJob);
			m_AllTransformsToFollow = null;
			ApplyBuildOffset();
			return;
		}

		Transform tr = m_AllTransformsToFollow[0];
		Vector3 normalizedDir;
		if(CheckPosition(tr.position, out normalizedDir))
		{
			// Waypoints are taken strictly in order, and the head is dropped once it is reached.
			m_AllTransformsToFollow.RemoveAt(0);
		}
		
		Move(normalizedDir);
	}

	void FixedUpdate () 
	{
		switch(m_State)
		{
			case State.AskForAJob:
				UpdateAskForAJobState();
				break;
			
			case State.WaitingForAJob:
				UpdateWaitingForAJob();
				break;

			case State.JobDone:
				UpdateJobDoneState();
				break;

			case State.BuildAndFollowEndOfTrack:
				UpdateBuildAndFollowEndOfTrackState();
				break;

			case State.PreparingTerrain:
				UpdatePreparingTerrainState();
				break;

			case State.GoToSpecificPositionBeforePreparingTerrain:
				UpdateGoToSpecificPositionBeforePreparingTerrainState();
				break;

			case State.GoToEndOfTrack:
				UpdateGoToEndOfTrackState();
				break;

			case State.FollowTransforms:
				UpdateFollowTransformsState();
				break;

		}
	}

	/// <summary>
	/// Assigning the same piece again does nothing, which keeps the piece's worker count from being
	/// decremented twice. The outgoing piece is remembered as the one just built. With
	/// updateBuildForce false, as WorkerIdle passes, the stored terrain type and force stay as they
	/// were.
	/// </summary>
	public void SetPieceToBuild(Piece tp, TerrainPiece.TerrainType tt, bool updateBuildForce)
	{
		if (m_PieceToBuild == tp)
			return;

		if (m_PieceToBuild != null)
			m_PieceToBuild.DecrWorkerAssignedCount();

		if (m_PieceToBuild != null)
			m_PieceWeHaveJustBuilt = m_PieceToBuild;
		
		m_PieceToBuild = tp;
		if (updateBuildForce)
		{
			m_PieceToBuildTerrainType = tt;
			if(m_PieceToBuildTerrainType == TerrainPiece.TerrainType.Default)
				ResetBuildForce();
		}
	}
	
	public void SetWorkerTeam(WorkerTeam wt)
	{
		m_WorkerTeam = wt;
	}
	
	public void Unparent()
	{
		transform.parent = null;
	}

	/// <summary>
	/// Every worker can build Default terrain. Any other type must match m_CanBuild exactly.
	/// </summary>
	public bool CanBuild(TerrainPiece.TerrainType terrainType)
	{
		if (terrainType == TerrainPiece.TerrainType.Default)
			return true;
		
		return terrainType == m_CanBuild;
	}

	public void Stop()
	{
		SetState(State.JobDone);
	}

	IEnumerator DestroyGameObjectAfterNSeconds(GameObject go, float after)
	{
		yield return new WaitForSeconds(after);
		
		Destroy(go);
	}

	/// <summary>
	/// Waits waitTime seconds before taking the route. WorkerTeam staggers these delays so the crew
	/// sets off one after another.
	/// </summary>
	public void SetTransformListToFollow(List <Transform> allTransformsToFollow, float waitTime)
	{
		StartCoroutine( SetTransformListToFollowCo(allTransformsToFollow, waitTime) );
	}
	
	IEnumerator SetTransformListToFollowCo(List <Transform> allTransformsToFollow, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		SetTransformListToFollow(allTransformsToFollow);
	}
	
	public void SetTransformListToFollow(List <Transform> allTransformsToFollow)
	{
		// Copies the list, because the team hands the same list instance to every worker and each
		// one consumes its copy with RemoveAt.
		m_AllTransformsToFollow = new List<Transform>(allTransformsToFollow.Count);
		
		foreach(Transform t in allTransformsToFollow)
		{
			m_AllTransformsToFollow.Add(t);
		}

		RemoveBuildOffset();
		SetState(State.FollowTransforms);
	}
	

	private Vector3 m_BuildOffset = Vector3.zero;
	public void SetBuildOffset(Vector3 bo)
	{
		m_BuildOffset = bo;
		ApplyBuildOffset();
	}

	Tweener oldTweener;
	/// <summary>
	/// Keeps at most one pivot tween alive, so a new offset tween cannot fight an older one on
	/// localPosition.
	/// </summary>
	void KillTweener()
	{
		if (oldTweener != null)
		{
			HOTween.Kill(oldTweener);
			oldTweener = null;
		}
	}
	
	void ApplyBuildOffset()
	{
		KillTweener();

		// Slides the pivot over 0.5 s, linearly, to this worker's slot on the ring that WorkerTeam
		// computes.
		oldTweener = HOTween.To(m_TWEEN_WorkerPivot, 0.5f, new TweenParms().Prop("localPosition", m_BuildOffset, false).Ease( EaseType.Linear));
	}
	
	void RemoveBuildOffset()
	{	
		KillTweener();

		oldTweener = HOTween.To(m_TWEEN_WorkerPivot, 0.5f, new TweenParms().Prop("localPosition", Vector3.zero, false).Ease( EaseType.Linear));
	}
	
	/// <summary>
	/// A worker is ready when it has no route, or when its route has been used up.
	/// </summary>
	public bool IsReadyToBuild()
	{
		if (m_AllTransformsToFollow != null)
		if (m_AllTransformsToFollow.Count!=0)
			return false;
		
		return true;
	}

	public void SetPositionAndRotation(Vector3 pos, Quaternion rot)
	{
		ggTransform.SetPosition(transform, pos);
		ggTransform.SetRotation(transform, rot);
	}
}
