using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pages shown one at a time; touching the page shows the next, and after the last one
/// m_OnLastPageDelegate is called.
/// </summary>
public class TutorialPages : MonoBehaviour
{
	public delegate void OnLastPageDelegate();

	public List<GUITexture> m_Pages = new List<GUITexture>();
	public OnLastPageDelegate m_OnLastPageDelegate;

	int m_CurrentPage;

	void Start()
	{
		ShowPage(0);
	}

	void ShowPage(int page)
	{
		m_CurrentPage = page;
		for (int i = 0; i < m_Pages.Count; ++i)
		{
			m_Pages[i].gameObject.SetActive(i == page);
		}
	}

	void Update()
	{
		if (m_CurrentPage < m_Pages.Count && ggTouchManager.TouchedGUITexture(0, TouchPhase.Ended, m_Pages[m_CurrentPage]))
		{
			ShowPage(m_CurrentPage + 1);
			if (m_CurrentPage == m_Pages.Count && m_OnLastPageDelegate != null)
			{
				m_OnLastPageDelegate();
			}
		}
	}
}
