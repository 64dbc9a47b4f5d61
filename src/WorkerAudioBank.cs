/*
 * Plays a random voice clip picked by terrain type, at a fixed pitch, through ggAudioManager.
 * Within each set the same clip is never played twice in a row when the set has more than one
 * clip. WorkerTeam calls Play when it assigns a worker to a piece.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkerAudioBank : MonoBehaviour 
{
	[System.Serializable]
	public class WorkerAudioSet
	{
		public TerrainPiece.TerrainType m_Type;
		public List < AudioClip > m_AudioClipList;
		
		int m_PreviouslyPlayed = -1;
		
		public void Play(float pitch)
		{
			int index = Random.Range(0, m_AudioClipList.Count);
			
			// Re-rolls until the index differs from the last one. The Count > 1 check keeps a
			// one-clip set from looping forever.
			if (m_PreviouslyPlayed != -1 && m_AudioClipList.Count > 1)
				if (m_PreviouslyPlayed == index)
					while (m_PreviouslyPlayed == index)
						index = Random.Range(0, m_AudioClipList.Count);
			
			ggAudioManager.Instance.Play(m_AudioClipList[index], pitch, ggAudioManager.eAudioType.Voice);
			m_PreviouslyPlayed = index;
		}
		
	}
	
	public List < WorkerAudioSet > m_SetList;
	
	public float m_VoicePitch = 1.375f;
	
	public void Play(TerrainPiece.TerrainType tp)
	{
		// Only the first set that matches the type plays.
		foreach	(WorkerAudioSet a in m_SetList)
		{
			if (a.m_Type == tp)
			{
				a.Play(m_VoicePitch);
				break;
			}
		}
	}
	
	
	
}
