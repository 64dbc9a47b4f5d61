using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns its objects one by one as the build progresses: object i of n stands once the build is
/// i/n done.
/// </summary>
public class OnBuildEffect : MonoBehaviour
{
	public List<GameObject> m_ObjectsToSpawn = new List<GameObject>();

	int m_SpawnedCount;

	public void SpawnGameObjects(float alpha)
	{
		int count = Mathf.Min(m_ObjectsToSpawn.Count, Mathf.FloorToInt(alpha * m_ObjectsToSpawn.Count) + 1);
		for (; m_SpawnedCount < count; ++m_SpawnedCount)
		{
			Instantiate(m_ObjectsToSpawn[m_SpawnedCount], transform.position, transform.rotation);
			Debug.Log("Build effect " + m_ObjectsToSpawn[m_SpawnedCount].name + " spawned at " + Level.GridPosition(transform.position));
		}
	}
}
