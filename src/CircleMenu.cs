using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A carousel: its prefabs are instanced around a circle when it starts, the first one selected,
/// and the next or previous one turns to the front over m_AnimationDuration; while its update is
/// skipped, the selection stays.
/// </summary>
public class CircleMenu : MonoBehaviour
{
	public delegate void OnSelectedPrefabDelegate(int idx, GameObject go);
	public delegate void OnGameObjectsInstancedDelegate();

	public List<GameObject> m_Prefabs = new List<GameObject>();
	public float m_AnimationDuration = 0.5f;
	public float m_Radius = 3.0f;
	public OnSelectedPrefabDelegate m_OnSelectedPrefabDelegate;
	public OnGameObjectsInstancedDelegate m_OnGameObjectsInstancedDelegate;

	List<GameObject> m_InstancedGameObjects = new List<GameObject>();
	int m_SelectedIndex;
	float m_Angle;
	bool m_SkipUpdate;

	void Start()
	{
		for (int i = 0; i < m_Prefabs.Count; ++i)
		{
			GameObject go = (GameObject)Instantiate(m_Prefabs[i]);
			go.transform.parent = transform;
			m_InstancedGameObjects.Add(go);
		}
		PlaceAroundCircle();
		if (m_OnGameObjectsInstancedDelegate != null)
		{
			m_OnGameObjectsInstancedDelegate();
		}
		Select(0);
	}

	public List<GameObject> GetInstancedGameObjects()
	{
		return m_InstancedGameObjects;
	}

	public void SetSkipUpdate(bool b)
	{
		m_SkipUpdate = b;
	}

	public void ShowNextPrefab()
	{
		if (!m_SkipUpdate)
		{
			Select(m_SelectedIndex + 1);
		}
	}

	public void ShowPreviousPrefab()
	{
		if (!m_SkipUpdate)
		{
			Select(m_SelectedIndex - 1);
		}
	}

	void Select(int index)
	{
		int count = m_InstancedGameObjects.Count;
		if (count == 0)
		{
			return;
		}
		m_SelectedIndex = (index + count) % count;
		if (m_OnSelectedPrefabDelegate != null)
		{
			m_OnSelectedPrefabDelegate(m_SelectedIndex, m_InstancedGameObjects[m_SelectedIndex]);
		}
	}

	/// <summary>
	/// Turns the carousel toward the selected object, a full step per m_AnimationDuration.
	/// </summary>
	void Update()
	{
		int count = m_InstancedGameObjects.Count;
		if (m_SkipUpdate || count == 0)
		{
			return;
		}
		float step = 360.0f / count;
		float target = m_SelectedIndex * step;
		float speed = step / Mathf.Max(m_AnimationDuration, 0.01f) * Time.deltaTime;
		m_Angle = Mathf.Abs(target - m_Angle) <= speed ? target : m_Angle + (target > m_Angle ? speed : -speed);
		PlaceAroundCircle();
	}

	void PlaceAroundCircle()
	{
		int count = m_InstancedGameObjects.Count;
		for (int i = 0; i < count; ++i)
		{
			float angle = (i * 360.0f / count - m_Angle) * Mathf.Deg2Rad;
			m_InstancedGameObjects[i].transform.localPosition = new Vector3(Mathf.Sin(angle) * m_Radius, 0, -Mathf.Cos(angle) * m_Radius);
		}
	}
}
