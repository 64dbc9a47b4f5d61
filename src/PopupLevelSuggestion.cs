/*
 * Init stores the StartOfGameUI and the choice list, then gives each used button its index,
 * texture and touch handler, and marks a choice locked when its descriptor is locked.
 * OnChoiceTouched looks up the choice by the button's index, so touches rely on Init having run
 * with the same list. A picked worker or train is selected on StartOfGameUI before
 * StartGame(true), and then the legacy start UI is hidden. The carousel instead shows that UI and
 * asks StartOfGameUI to destroy this popup. When the tutorial pages close, their object is
 * destroyed and a coroutine makes every button touchable again half a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The level's suggested starts, one button each (locked when its worker or train is locked):
/// touching an unlocked one with resources left starts the game with it; the carousel button
/// opens the full choice. Its tutorial pages show on the first visit.
/// </summary>
public class PopupLevelSuggestion : MonoBehaviour
{
	public List<GUIDelegate> m_ChoiceButtons = new List<GUIDelegate>();
	public GUIDelegate m_CarouselButton;
	public TutorialPages m_TutorialPagesPrefab;

	GameLogic m_GameLogic;
	StartOfGameUI m_StartOfGameUI;
	List<SuggestedChoice> m_Choices;
	GameObject m_TutorialPagesInstance;

	public void SetGameLogic(GameLogic gl)
	{
		m_GameLogic = gl;
	}

	public void SetStartOfGameUI(StartOfGameUI startOfGameUI)
	{
		m_StartOfGameUI = startOfGameUI;
	}

	public void Show(bool b)
	{
		gameObject.SetActiveRecursivelyOK(b);
	}

	public void Init(StartOfGameUI startOfGameUI, List<SuggestedChoice> choices)
	{
		m_StartOfGameUI = startOfGameUI;
		m_Choices = choices;
		// Buttons past the choice count are hidden, and choices past the button count get no
		// button, so they can never be touched.
		for (int i = 0; i < m_ChoiceButtons.Count; ++i)
		{
			bool used = i < choices.Count;
			m_ChoiceButtons[i].gameObject.SetActive(used);
			if (!used)
			{
				continue;
			}
			SuggestedChoice choice = choices[i];
			// The lock state comes from the worker descriptor for Specialist choices and from the
			// train descriptor for every other type.
			bool locked = choice.m_Type == SuggestedChoice.eType.Specialist
				? startOfGameUI.FindWorkerDesc(choice.m_Prefab.GetComponent<Worker>()).Locked
				: startOfGameUI.FindTrainDesc(choice.m_Prefab.GetComponent<Train>()).Locked;
			if (locked)
			{
				choice.SetIsLocked();
			}
			// OnChoiceTouched gets this index back as idx and uses it to index m_Choices.
			m_ChoiceButtons[i].m_Index = i;
			m_ChoiceButtons[i].guiTexture.texture = choice.GetTexture();
			m_ChoiceButtons[i].m_OnTouchedGUIDelegate = OnChoiceTouched;
		}
		m_CarouselButton.m_OnTouchedGUIDelegate = OnCarouselTouched;

		// The flag defaults to 1, so a missing key shows the pages; it is cleared before they are
		// created, so they show at most once even if never finished, and a null prefab leaves it
		// untouched.
		if (m_TutorialPagesPrefab != null && PlayerPrefs.GetInt("ShowSuggestionUITutorialPages", 1) == 1)
		{
			PlayerPrefs.SetInt("ShowSuggestionUITutorialPages", 0);
			TutorialPages pages = (TutorialPages)Instantiate(m_TutorialPagesPrefab);
			pages.m_OnLastPageDelegate = OnTutorialPagesDone;
			m_TutorialPagesInstance = pages.gameObject;
		}
	}

	void OnTutorialPagesDone()
	{
		Destroy(m_TutorialPagesInstance);
		m_TutorialPagesInstance = null;
		StartCoroutine(ReenableTouchesCo());
	}

	public bool IsShowingSuggestionUITutorials()
	{
		return m_TutorialPagesInstance != null;
	}

	public void IgnoreAllTouches(bool b)
	{
		foreach (GUIDelegate button in m_ChoiceButtons)
		{
			button.m_CanUpdate = !b;
		}
		m_CarouselButton.m_CanUpdate = !b;
	}

	public IEnumerator ReenableTouchesCo()
	{
		yield return new WaitForSeconds(0.5f);
		IgnoreAllTouches(false);
	}

	void OnChoiceTouched(int idx, GameObject go)
	{
		SuggestedChoice choice = m_Choices[idx];
		if (choice.GetIsLocked())
		{
			return;
		}
		if (choice.m_Type == SuggestedChoice.eType.Specialist)
		{
			StartOfGameUI.WorkerDesc worker = m_StartOfGameUI.FindWorkerDesc(choice.m_Prefab.GetComponent<Worker>());
			// With no resources and no free one, the touch does nothing: nothing is selected and
			// the game does not start; trains follow the same rule below.
			if (worker.ResourceCount == 0 && !worker.FreeResource)
			{
				return;
			}
			m_StartOfGameUI.SelectWorker(worker);
		}
		else
		{
			StartOfGameUI.TrainDesc train = m_StartOfGameUI.FindTrainDesc(choice.m_Prefab.GetComponent<Train>());
			if (train.ResourceCount == 0 && !train.FreeResource)
			{
				return;
			}
			m_StartOfGameUI.SelectTrain(train);
		}
		m_StartOfGameUI.StartGame(true);
		m_StartOfGameUI.LegacyStartGameUI_setDisplayGUI(false);
	}

	void OnCarouselTouched(int idx, GameObject go)
	{
		m_StartOfGameUI.LegacyStartGameUI_setDisplayGUI(true);
		m_StartOfGameUI.DestroyPopupLevelSuggestionInstance();
	}
}
