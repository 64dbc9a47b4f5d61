/*
 * Plays looping animation clips that match the owning Worker's state. The Worker calls
 * ChangeAnimState whenever its state changes. Each configured batch either redirects to another
 * state's batch or picks a random clip that avoids the one played just before. A coroutine waits
 * for the clip's length and picks again while the state is still the same, so long states cycle
 * through their clips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorkerAnimator : MonoBehaviour 
{
	[System.Serializable]
	public class AnimationBatchPerState
	{
		public Worker.State m_State;
		
		public bool m_CopyOtherState = false;
		public Worker.State m_OtherState;

		public List <AnimationClip> m_AnimClipList;

		int animIndexToPlay;
		int previousAnimIndexToPlay = -1;


		float prevTime;
	
		/// <summary>
		/// With more than one clip, a repeat of the last index is bumped by one and wrapped. For
		/// example, with 3 clips and a previous index of 2, a roll of 2 becomes 3, which wraps to
		/// 0. With one clip the index stays at its default of 0. Returns the clip length, which is
		/// used as the delay before the next pick.
		/// </summary>
		public float PlayRandomAnimClip(Animation anim)
		{
			if (m_AnimClipList.Count>1)
			{
				animIndexToPlay = Random.Range(0, m_AnimClipList.Count);
				if (animIndexToPlay == previousAnimIndexToPlay)
				{
					++animIndexToPlay;
				}
			
				if (animIndexToPlay == m_AnimClipList.Count)
				{
					animIndexToPlay = 0;
				}
			}

			
			anim.clip = m_AnimClipList[animIndexToPlay];
			anim.wrapMode = WrapMode.Loop;
			anim.Play();
			
			previousAnimIndexToPlay = animIndexToPlay;
			prevTime = Time.time;
			return anim.clip.length;
		}
	}
	
	public List < AnimationBatchPerState > m_AnimationBatchPerStateList;

	Animation m_Anim;

    Worker.State currentState = Worker.State.None;

	void Awake()
	{
		m_Anim = GetComponentInChildren<Animation>();
		if (m_Anim == null)
		{
			Debug.LogError("No animation component for "+gameObject.name);
			// Clearing the list makes every later ChangeAnimState call find no batch, so nothing
			// tries to play on the missing component.
			m_AnimationBatchPerStateList.Clear();
		}

	}

	IEnumerator PrepareNextChangeState(float wait, Worker.State stateToPlayAgain)
	{
		yield return new WaitForSeconds(wait);

        // Replays only if no other state has been entered during the wait.
        if(currentState == stateToPlayAgain)
		    ChangeAnimState(stateToPlayAgain);
	}


	public void ChangeAnimState(Worker.State state)
	{
        currentState = state;
		foreach(AnimationBatchPerState a in m_AnimationBatchPerStateList)
		{
			if (a.m_State == state)
			{
				if (a.m_CopyOtherState)
				{
					// The recursive call records the target state as the current one, so the
					// replay timer follows that state.
					ChangeAnimState(a.m_OtherState);
					return;
				}
				
				
				float animClipLength = a.PlayRandomAnimClip(m_Anim);
				
				// Cancels the pending replay of the previous state before scheduling the new one.
				StopAllCoroutines();
				StartCoroutine(PrepareNextChangeState(animClipLength, state) );
				
				break;
			}
		}
	}
	
	
}
