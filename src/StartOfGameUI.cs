/*
 * Runs the pre-level screen where the player picks a worker and a train from two circle menus,
 * tops up their paid uses or coins through popups, and then starts the level. In one in-game mode
 * it instead adds a single extra worker. Awake reads the player's last carousel choice and moves
 * it into slot 0 of each descriptor list. It then loads lock and count state from GameApplication
 * and creates the level suggestion popup. The DisplayGUI setter sends show and hide either to that
 * popup or to the legacy carousel UI, and the latch m_NowCallLegacyCodeInDisplayGUI decides which.
 * SelectWorker and SelectTrain compute two validity flags that RefreshPlayButton combines.
 * EnableAllTouch blocks or restores input after a delay, while a popup is open.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Prime31;

/// <summary>
/// Input is read from touch 0 in Update, and from the Escape key in LateUpdate.
/// </summary>
public class StartOfGameUI : MonoBehaviour
{
	/// <summary>
	/// Supplies m_ExtraCarriageCoinsCost, the coin price charged for each extra carriage.
	/// </summary>
	public GameLogicGlobalSettings m_GlobalSettingsPrefab;
	
	public PopupLevelSuggestion m_SuggestionUIPrefab;
	public PopupUnlockedItem m_UnlockedTrainOrWorkerPrefab;
	
	public LocalizedString m_TrainUnlockedLocString;
	public LocalizedString m_WorkerUnlockedLocString;
	
	/// <summary>
	/// Pairs a worker prefab with its lock state and remaining paid uses, and stores both through
	/// GameApplication under the worker's type string.
	/// </summary>
	[System.Serializable]
	public class WorkerDesc
	{
		public Worker m_WorkerPrefab;
		/// <summary>
		/// When true, StartGame saves an empty carousel choice for this worker instead of its type.
		/// FindWorker then returns 0 on the next Awake, and no swap happens.
		/// </summary>
		public bool m_HackDontTouchThis;
		
		/// <summary>
		/// Stays locked until Init reads the stored state.
		/// </summary>
		private bool m_Locked = true;
		private bool m_FreeResource; //val changes after purchase
		private int m_ResourceCount; //val changes after purchase
		
		public bool Locked { get { return m_Locked; } set { m_Locked = value; } }
		public bool FreeResource { get { return m_FreeResource; } }
		public int ResourceCount { 
			get { return m_ResourceCount; }
			// Every write is stored right away through Save, so `ResourceCount--` in StartGame and
			// `+=` after a purchase each reach GameApplication.
			set { m_ResourceCount = value; Save(); }
		}
		
		public Worker.WorkerType GetWorkerType()
		{
			return m_WorkerPrefab.m_WorkerType;
		}
		
		public string GetTypeAsString()
		{
			return m_WorkerPrefab.GetTypeAsString();
		}
		
		public string GetTitle()
		{
			return m_WorkerPrefab.m_Title.Get();
		}
		
		public string GetDescription()
		{
			return m_WorkerPrefab.m_Description.Get();
		}
						
		/// <summary>
		/// Rebuilds lock, count and free status from stored data. Call it before reading Locked or
		/// ResourceCount.
		/// </summary>
		public void Init( int totalStarCount)
		{
			bool b = GameApplication.GetWorkerLocked(GetTypeAsString());

			// FreeResource still holds its value from before this call at this point, which is
			// false on a new descriptor, because m_FreeResource is only set below.
			Locked = b && (!FreeResource);
					
			m_ResourceCount = GameApplication.GetWorkerCount(GetTypeAsString());
			
			// A worker counts as free when its prefab has no purchase options, or when its stored
			// count is int.MaxValue, the value Save writes for free resources. A free worker is
			// always shown unlocked, but this class does not store that unlock.
			if(m_WorkerPrefab.m_ResourcePurchaseOption==null ||
			m_WorkerPrefab.m_ResourcePurchaseOption.Count==0 ||
			GameApplication.GetWorkerCount(GetTypeAsString())==int.MaxValue)
			{
				m_FreeResource = true;
				Locked = false;
			}
		}
		
		private void Save()
		{
			// A free resource is saved as int.MaxValue whatever m_ResourceCount holds, so
			// decrementing a free worker's count still writes int.MaxValue back.
			GameApplication.SetWorkerCount(GetTypeAsString(), m_FreeResource ? int.MaxValue : m_ResourceCount);
		}
	}
	
	/// <summary>
	/// Train counterpart of WorkerDesc. The difference is that a free train's unlock is also stored
	/// through GameApplication.SetTrainUnlocked.
	/// </summary>
	[System.Serializable]
	public class TrainDesc
	{
		public Train m_TrainPrefab;
		public bool m_HackDontTouchThis;
		private bool m_Locked = true;
		private bool m_FreeResource; //val changes after purchase
		private int m_ResourceCount; //val changes after purchase

		public bool Locked { get { return m_Locked; } set { m_Locked = value; } }
		public bool FreeResource { get { return m_FreeResource; } }
		public int ResourceCount { 
			get { return m_ResourceCount; }
			set { m_ResourceCount = value; Save(); }
		}
		
		public string GetTypeAsString()
		{
			return m_TrainPrefab.GetTypeAsString();
		}
		
		public string GetTitle()
		{
			return m_TrainPrefab.m_Title.Get();
		}
		
		public string GetDescription()
		{
			return m_TrainPrefab.m_Description.Get();
		}
		
		public void Init( int totalStarCount )
		{
				bool b = GameApplication.GetTrainLocked(GetTypeAsString());

					// On a new descriptor FreeResource is false, so this reduces to the stored
					// lock. The auto-unlock branch below runs only when Init is called again on a
					// descriptor already marked free.
					Locked = b && (!FreeResource);
					if (FreeResource && b) 
	    			{
						        //autounlock if free train
						GameApplication.SetTrainUnlocked(GetTypeAsString());
						Locked = false;
					}
					
				m_ResourceCount = GameApplication.GetTrainCount(GetTypeAsString());
				
				// Same free test as for workers: no purchase options, or a stored count of
				// int.MaxValue. Here the unlock is also stored.
				if(m_TrainPrefab.m_ResourcePurchaseOption==null ||
				m_TrainPrefab.m_ResourcePurchaseOption.Count==0 ||
				GameApplication.GetTrainCount(GetTypeAsString())==int.MaxValue)
				{
					m_FreeResource = true;
					Locked = false;
					GameApplication.SetTrainUnlocked(GetTypeAsString());
				}
		}
		
		private void Save()
		{
			GameApplication.SetTrainCount(GetTypeAsString(), m_FreeResource ? int.MaxValue : m_ResourceCount);
		}

	}

	/// <summary>
	/// Found by type in Awake, and used for suggestions, level unlocks and starting the game.
	/// </summary>
	private GameLogic m_GameLogic;

	/// <summary>
	/// Set by SelectWorker and SelectTrain. The play button is enabled only while both flags are
	/// true.
	/// </summary>
	private bool m_IsSelectedWorkerValid;
	private bool m_IsSelectedTrainValid;

	/// <summary>
	/// Shows or hides every carousel element at once. Showing also sets the legacy latch, so later
	/// DisplayGUI writes come back here. On show, both current selections are selected again to
	/// recompute the play button. A tutorial is also opened the first time, based on a PlayerPrefs
	/// key that defaults to 1.
	/// </summary>
	public void LegacyStartGameUI_setDisplayGUI(bool value)
	{
			if (value) m_NowCallLegacyCodeInDisplayGUI = true;
			
			m_DisplayGUI = value;
			
			DisplayCountUIs(value);
			ShowTrainsAndWorkersMenu(value);
			ShowIcons(value);
			ShowTitlesAndDescriptions(value);
			ShowBackgrounds(value);
      
			// While m_DisableExtraCarriageStuff is true, the carriage widgets stay hidden even
			// when the rest of the UI is shown.
			if(!m_DisableExtraCarriageStuff)
			{
				ggGameObject.SetActiveRecursivelyOK(m_CarriageStuff, value);
			}else{ 
				ggGameObject.SetActiveRecursivelyOK(m_CarriageStuff, false);
			}
			
			ShowLockedIcons(value);
			ShowWorkerAndTrainCountUIs(value);
			
			if (value)
			{
				//hack bc we can't init these values in awake no matter what (SEE PLEASE THROUGH COMMENT !!!!)
				StartCoroutine( FinishInitAtNextFrame() );
				
        		if (m_CurrentlySelectedWorkerDesc!=null)
        			SelectWorker(m_CurrentlySelectedWorkerDesc); //hack to enable play button as needed
        		if (m_CurrentlySelectedTrainDesc!=null)
					SelectTrain(m_CurrentlySelectedTrainDesc); //hack to enable play button as needed
     
		        // The in-game worker-only mode and the normal screen use separate tutorial pages
		        // and separate PlayerPrefs keys. Each key is set to 0 as soon as its pages open,
		        // so they appear once.
		        if(m_SpecialIngameCaseShowWorkerChoiceOnly)
				{
					if(PlayerPrefs.GetInt("ShowInGameAddExtraWorkerTutorialPage", 1) == 1)
					{
						storeShowWorkerOnlyTutorialPages = true;
						TutorialPages tutorialpages_instance = Instantiate(m_InGameAddExtraWorkerExplanationPage) as TutorialPages;
						tutorialpages_instance.m_OnLastPageDelegate = this.OnTutorialPagesDone;
						m_InstancedTutoPagesGO = tutorialpages_instance.gameObject;
						
						// Touch is turned off here after EnableAllTouch's 0.5 s delay, and
						// OnTutorialPagesDone turns it back on.
						EnableAllTouch(false);
						ShowIcons(false);
						PlayerPrefs.SetInt("ShowInGameAddExtraWorkerTutorialPage",0);
					}
				}else{
					if(PlayerPrefs.GetInt("ShowStartOfGameUITutorialPages", 1) == 1)
					{
						storeShowTutorialPages = true;
						TutorialPages tutorialpages_instance = Instantiate(m_ExplanationPages) as TutorialPages;
						tutorialpages_instance.m_OnLastPageDelegate = this.OnTutorialPagesDone;
						m_InstancedTutoPagesGO = tutorialpages_instance.gameObject;
						
						EnableAllTouch(false);
						ShowIcons(false);
						PlayerPrefs.SetInt("ShowStartOfGameUITutorialPages",0);
					}
		        }
	        
       	    }else{ 
				// On hide, a key whose pages were opened during this showing is written 0 again
				// and its store flag is cleared.
				if(storeShowWorkerOnlyTutorialPages)
				{
					PlayerPrefs.SetInt("ShowInGameAddExtraWorkerTutorialPage", 0);
					storeShowWorkerOnlyTutorialPages = false;
				}
				if(storeShowTutorialPages)
				{
					PlayerPrefs.SetInt("ShowStartOfGameUITutorialPages", 0);
					storeShowTutorialPages = false;
				}
			}
	}

	/// <summary>
	/// Switches to the in-game mode where only a worker is chosen. Start and InitCircleMenus read
	/// m_SpecialIngameCaseShowWorkerChoiceOnly. Calling this before Start therefore makes them drop
	/// worker slot 0 and destroy the train widgets.
	/// </summary>
	public void SpecialIngameCaseShowWorkerChoiceOnly()
	{
		m_SpecialIngameCaseShowWorkerChoiceOnly = true;
		
		//legacy, we know we will use them in this case
		m_NowCallLegacyCodeInDisplayGUI = true;
		
		//tmp destroy this button
		Destroy(m_PreviewLevelButton.gameObject);
		DestroyPopupLevelSuggestionInstance();
		
		//forget trains for now
		m_TrainRightButton.m_OnTouchedGUIDelegate = null;
		m_TrainLeftButton.m_OnTouchedGUIDelegate = null;
		m_TrainRightButton.SetCanUpdate(false);
		m_TrainLeftButton.SetCanUpdate(false);
		m_TrainRightButton.gameObject.guiTexture.enabled = false;
		m_TrainLeftButton.gameObject.guiTexture.enabled = false;
	}
	
	/// <summary>
	/// Setting the value routes to the legacy UI once the latch is set. Otherwise it shows or hides
	/// the suggestion popup.
	/// </summary>
	public bool DisplayGUI
	{
		get
		{
			return m_DisplayGUI;
		}
		set
		{	 
			if (m_NowCallLegacyCodeInDisplayGUI)
			{
				LegacyStartGameUI_setDisplayGUI(value);
				return;
			}
			
			// The coin counter is only shown on this path, never hidden.
			if (value)
			{
				m_CoinCountUI.Show(true);
			}
			
			m_PopupLevelSuggestionInstance.Show(value);
			
			if (value)
			{	
				// If GameLogic has no usable suggestion list, the latch is set. The nested
				// assignment then takes the legacy branch, so the carousel UI appears in place of
				// the popup.
				if (!m_GameLogic.IsSuggestedChoiceListToUseValid())
				{
					m_NowCallLegacyCodeInDisplayGUI = true;
					DisplayGUI = value;
					Destroy(m_PopupLevelSuggestionInstance.gameObject);
				}
				else
				{
					m_PopupLevelSuggestionInstance.Init(this, m_GameLogic.GetSuggestedChoiceListToUse());
				}
				
				// Touches on the popup start out ignored. ReenableTouchesCo restores them when no
				// suggestion tutorial is showing; otherwise the tutorial's end takes over.
				m_PopupLevelSuggestionInstance.IgnoreAllTouches(true);
				if (!m_PopupLevelSuggestionInstance.IsShowingSuggestionUITutorials()) 
					StartCoroutine(m_PopupLevelSuggestionInstance.ReenableTouchesCo()); //at end of tutorial the co will take over
			}
		}
	}
		
	/// <summary>
	/// Filled in the inspector. Slot 0 is the default entry: Awake swaps the carousel choice into
	/// it, and StartGame counts a special use only when the pick differs from it. Indexes must
	/// match the worker menu's prefab order.
	/// </summary>
	public List<WorkerDesc> m_WorkerDescList;
	/// <summary>
	/// Set to slot 0 in Awake, then replaced by SelectWorker.
	/// </summary>
	private WorkerDesc m_CurrentlySelectedWorkerDesc;
	
	public List<TrainDesc> m_TrainDescList;
	private TrainDesc m_CurrentlySelectedTrainDesc;
	
	public TutorialPages m_ExplanationPages;
	public TutorialPages m_InGameAddExtraWorkerExplanationPage;
	
	public GUIDelegate m_WorkerLeftButton;
	public GUIDelegate m_WorkerRightButton;
	
	public GUIDelegate m_TrainLeftButton;
	public GUIDelegate m_TrainRightButton;
		
	public GUITexture m_BackButton;
	public GUITexture m_PlayButton;
	public Texture m_GreyedOutPlayButtonImg;
	/// <summary>
	/// Captured in Awake before any greying out, so EnablePlayButtonFunc can restore it.
	/// </summary>
	private Texture m_SavedPlayButtonImg;
	public GUITexture m_PreviewLevelButton;
	
	public GUIText m_TrainTitleGuiText;
	public GUIText m_TrainDescGuiText;
	
	public GUIText m_WorkerTitleGuiText;
	public GUIText m_WorkerDescGuiText;
	
	public StarCountUI m_StarCountUI;
	public CoinCountUI m_CoinCountUI;
	public GUITexture m_PurchaseCoinsButton;
	public GameObject m_PurchaseCoinsPopupPrefab;
	
	public CircleMenu m_WorkersMenu;
	public CircleMenu m_TrainsMenu;
	
	public GUITexture m_WorkersBackground;
	public GUITexture m_TrainsBackground;
	
	public GameObject m_CarriageStuff;
	public GameObject m_PopupExtraCarriageQuestionPrefab;	
	public GUITexture m_AddExtraCarriageButton;
	public GUITexture m_ExtraCarriage1;
	public GUITexture m_ExtraCarriage2;
	public GUITexture m_ExtraCarriage3;
	public GUITexture m_ExtraCarriage4;
	public Texture2D m_CarriageOnImage;
	
	public Material m_LockedTrainOrWorkerMaterial;
	
	public GUITexture m_WorkerLockedGuiTexture;
	public LocalizedString m_WorkerUnlockText;
	
	public GUITexture m_TrainLockedGuiTexture;
	public LocalizedString m_TrainUnlockText;
		
	public GameObject m_PopupHireWorkersPrefab;
	public GameObject m_PopupBuyTrainsPrefab;
	
	public GUIDelegate m_AddWorkerResourceButton;
	public GUIDelegate m_AddTrainResourceButton;
	public GUIText m_WorkerResourceCountText;
	public GUIText m_TrainResourceCountText;

	/// <summary>
	/// Set through SetMaxCarriageCount. AddExtraCarriage refuses to go past it.
	/// </summary>
	private int m_MaxCarriageCount;
	
	private GameObject m_InstancedTutoPagesGO;
	private PopupLevelSuggestion m_PopupLevelSuggestionInstance;
	
	private bool m_SpecialIngameCaseShowWorkerChoiceOnly;
	private bool storeShowTutorialPages;
	private bool storeShowWorkerOnlyTutorialPages;
		
	private bool m_DisplayGUI;
	
	/// <summary>
	/// Once true, it stays true for the life of this component, since every assignment in the class
	/// sets it to true. Set here, in SpecialIngameCaseShowWorkerChoiceOnly, on a legacy show, and
	/// when no suggestion list is valid.
	/// </summary>
	private bool m_NowCallLegacyCodeInDisplayGUI;
	
	public bool m_UnlockAll;
	public bool m_ResetAllConsumables;
	
	/// <summary>
	/// Keeps the extra-carriage widgets hidden while true.
	/// </summary>
	public bool m_DisableExtraCarriageStuff = true; //for now hes not implemented

	
	/// <summary>
	/// Order matters here. The carousel swap must happen before InitWorkerDescList and
	/// InitTrainDescList, and before Start builds the circle menus from the lists.
	/// </summary>
	void Awake()
	{   
		m_GameLogic = GameObject.FindObjectOfType(typeof(GameLogic)) as GameLogic;
		
		//move the train or worker the player selected in carroussel to position 0 (if we are coming from carroussel screen)
		
		string wtypeInCarroussel = GameApplication.GetLevelStartedWithCarousselChoiceWorker();
		// FindWorker returns 0 for an empty or unknown type, and 0 here means no swap.
		int wIdx = FindWorker(wtypeInCarroussel);
		
		string ttypeInCarroussel = GameApplication.GetLevelStartedWithCarousselChoiceTrain();
		var tIdx = FindTrain(ttypeInCarroussel);
		
		if(GameApplication.GetLevelStartedFromCarousselScreen())
		{
			// When the carousel picks differ from slot 0, the carousel UI is used instead of the
			// suggestion popup.
			if(wIdx != 0 || tIdx != 0)
			{
				m_NowCallLegacyCodeInDisplayGUI = true;
				
				if(wIdx != 0)
				{
					// Only the prefab references are swapped. Lock and count state follow because
					// Init, below, recomputes them from each slot's prefab type. For example, a
					// carousel worker found at index 2 trades prefabs with index 0, and Awake then
					// selects slot 0.
					Worker changedWorker = m_WorkerDescList[0].m_WorkerPrefab;
					
					m_WorkerDescList[0].m_WorkerPrefab = m_WorkerDescList[wIdx].m_WorkerPrefab;
					m_WorkerDescList[wIdx].m_WorkerPrefab = changedWorker;
				}
				
				if(tIdx != 0)
				{
					Train changedTrain = m_TrainDescList[0].m_TrainPrefab;
					
					m_TrainDescList[0].m_TrainPrefab = m_TrainDescList[tIdx].m_TrainPrefab;
					m_TrainDescList[tIdx].m_TrainPrefab = changedTrain;			  
				}
			}
		}
		
		
		int totalStarCount = m_StarCountUI.GetTotalStarCount();

		InitWorkerDescList(totalStarCount);
		InitTrainDescList(totalStarCount);
		
		// The suggestion popup is a separate instantiated object. OnDestroy and
		// DestroyPopupLevelSuggestionInstance destroy it.
		m_PopupLevelSuggestionInstance = Instantiate(m_SuggestionUIPrefab) as PopupLevelSuggestion;
		m_PopupLevelSuggestionInstance.SetGameLogic(m_GameLogic);
		m_PopupLevelSuggestionInstance.Show(false);
		
		// Hides the legacy widgets. This still starts ReEnableCircleMenus, which wires the arrow
		// buttons one second later.
		LegacyStartGameUI_setDisplayGUI(false);
		
		// After the swap, slot 0 holds the carousel choice when there was one.
		m_CurrentlySelectedWorkerDesc = m_WorkerDescList[0];
		m_CurrentlySelectedTrainDesc = m_TrainDescList[0];
		
		m_PopupLevelSuggestionInstance.SetStartOfGameUI(this);
		
		m_SavedPlayButtonImg = m_PlayButton.guiTexture.texture;
		
		//DISPLAY SUGGESTION SCREEN FIRST!!! (in a way it is already called by Show above)
		DisplayGUI = false;
		
		
		m_WorkerResourceCountText.text = "0"; //workaround
		m_TrainResourceCountText.text = "0"; //workaround
		//DONT CALL update before this!
		
		m_AddWorkerResourceButton.m_OnTouchedGUIDelegate = PurchaseWorkerResources;
		m_AddTrainResourceButton.m_OnTouchedGUIDelegate = PurchaseTrainResources;
	}
	
	/// <summary>
	/// Builds both menus' prefab lists in descriptor order. A menu index then addresses the same
	/// descriptor in the selection callbacks and in locked-material assignment.
	/// </summary>
	private void InitCircleMenus()
	{
		m_TrainsMenu.m_Prefabs = new List<GameObject>(m_TrainDescList.Count);		
	  	foreach( var trainDesc in m_TrainDescList)
	  	{
			m_TrainsMenu.m_Prefabs.Add(trainDesc.m_TrainPrefab.gameObject);
		}
		
		m_WorkersMenu.m_Prefabs = new List<GameObject>(m_WorkerDescList.Count);

    if(m_SpecialIngameCaseShowWorkerChoiceOnly){
      // In worker-only mode, slot 0 is removed from the descriptor list itself, not just from the
      // menu. This keeps the menu and list indexes aligned.
      m_WorkerDescList.RemoveAt(0);
    }				
	  	foreach( var workerDesc in m_WorkerDescList)
	  	{
			m_WorkersMenu.m_Prefabs.Add(workerDesc.m_WorkerPrefab.gameObject);
		}
   		
   		
  		m_WorkersMenu.m_OnSelectedPrefabDelegate = OnSelectedWorkerPrefabDelegate;
  		m_TrainsMenu.m_OnSelectedPrefabDelegate = OnSelectedTrainPrefabDelegate;
  		
  		// The menus call these after they create their instances, so locked entries can be
  		// recoloured.
  		m_WorkersMenu.m_OnGameObjectsInstancedDelegate = AssignWorkerLockedMaterialIfNeeded;
  		m_TrainsMenu.m_OnGameObjectsInstancedDelegate = AssignTrainLockedMaterialIfNeeded;
  		
  		// The menus start frozen, and ReEnableCircleMenus unfreezes them.
  		DisableCircleMenus(true);
	}
	
	private void DisableCircleMenus(bool b)
	{
		m_WorkersMenu.SetSkipUpdate(b);
		m_TrainsMenu.SetSkipUpdate(b);
	}
	
	/// <summary>
	/// idx is a menu index, valid in m_WorkerDescList only because both lists were built in the
	/// same order.
	/// </summary>
	private void OnSelectedWorkerPrefabDelegate(int idx, GameObject go)
	{
		SelectWorker(m_WorkerDescList[idx]);
		currentlySelectedWorkerPrefab = idx;
	}
	
	private void OnSelectedTrainPrefabDelegate(int idx, GameObject go)
	{
		SelectTrain(m_TrainDescList[idx]);
		currentlySelectedTrainPrefab = idx;
	}
	
	/// <summary>
	/// Every call, on show or hide, starts a new ReEnableCircleMenus coroutine.
	/// </summary>
	private void ShowTrainsAndWorkersMenu(bool b)
	{
		ggGameObject.SetActiveRecursivelyOK(m_TrainsMenu.gameObject, b);
		ggGameObject.SetActiveRecursivelyOK(m_WorkersMenu.gameObject, b);
		
		//standard button setups
		m_WorkerRightButton.gameObject.SetActive(b);
		m_WorkerLeftButton.gameObject.SetActive(b);
		m_TrainRightButton.gameObject.SetActive(b);
		m_TrainLeftButton.gameObject.SetActive(b);

		StartCoroutine( ReEnableCircleMenus() );	
	}
	
	/// <summary>
	/// After one second, this unfreezes both menus and attaches the arrow handlers.
	/// </summary>
	private IEnumerator ReEnableCircleMenus()
	{
		yield return new WaitForSeconds(1.0f);
		
		DisableCircleMenus(false);
		
		m_WorkersMenu.m_OnGameObjectsInstancedDelegate = AssignWorkerLockedMaterialIfNeeded;
		m_WorkerRightButton.m_OnTouchedGUIDelegate = WorkersMenuShowNextPrefab;
		m_WorkerLeftButton.m_OnTouchedGUIDelegate =	WorkersMenuShowPreviousPrefab;
		
		m_TrainRightButton.m_OnTouchedGUIDelegate = TrainsMenuShowNextPrefab;
		m_TrainLeftButton.m_OnTouchedGUIDelegate = TrainsMenuShowPreviousPrefab;
	}

	/// <summary>
	/// Blocks the given button for the menu's animation duration, so the arrow cannot fire again
	/// until that time has passed.
	/// </summary>
	private IEnumerator DisableGUIDelegateFor(float timer, GUIDelegate dlg)
	{
		dlg.m_CanUpdate = false;
		yield return new WaitForSeconds(timer);
		dlg.m_CanUpdate = true;
	}
	
	public void WorkersMenuShowNextPrefab(int idx, GameObject go)
	{
		m_WorkersMenu.ShowNextPrefab();
		StartCoroutine( DisableGUIDelegateFor(m_WorkersMenu.m_AnimationDuration, m_WorkerRightButton));
	}
	
	public void WorkersMenuShowPreviousPrefab(int idx, GameObject go)
	{
		m_WorkersMenu.ShowPreviousPrefab();
		StartCoroutine( DisableGUIDelegateFor(m_WorkersMenu.m_AnimationDuration, m_WorkerLeftButton));
	}

	public void TrainsMenuShowNextPrefab(int idx, GameObject go)
	{
		m_TrainsMenu.ShowNextPrefab();
		StartCoroutine( DisableGUIDelegateFor(m_TrainsMenu.m_AnimationDuration, m_TrainRightButton));
	}
	
	public void TrainsMenuShowPreviousPrefab(int idx, GameObject go)
	{
		m_TrainsMenu.ShowPreviousPrefab();
		StartCoroutine( DisableGUIDelegateFor(m_TrainsMenu.m_AnimationDuration, m_TrainLeftButton));
	}
			
	/// <summary>
	/// Each button is null-checked because the preview button is destroyed in worker-only mode.
	/// Unity treats a destroyed object as false here.
	/// </summary>
	private void ShowIcons(bool b)
	{
		if (m_BackButton)
		{
			m_BackButton.enabled = b;
		}
		
		if (m_PlayButton)
		{
			m_PlayButton.enabled = b;
		}
		
		if (m_PreviewLevelButton)
		{
			m_PreviewLevelButton.enabled = b;
		}
	}
		
	private void ShowTitlesAndDescriptions(bool b)
	{
	  m_TrainTitleGuiText.enabled = b;
		m_WorkerTitleGuiText.enabled = b;
		
		m_TrainDescGuiText.enabled = b;
		m_WorkerDescGuiText.enabled = b;
	}
	
	private void ShowBackgrounds(bool b)
	{
		m_WorkersBackground.enabled = b;
		m_TrainsBackground.enabled = b;
	}
				
	/// <summary>
	/// On show, each lock icon follows the current selection instead of simply turning on.
	/// </summary>
	private void ShowLockedIcons(bool b)
	{
		m_WorkerLockedGuiTexture.enabled = b;
		m_TrainLockedGuiTexture.enabled = b;
		
		if (b)
		{
			if (m_CurrentlySelectedWorkerDesc!=null)
				m_WorkerLockedGuiTexture.enabled = m_CurrentlySelectedWorkerDesc.Locked;
			
			if (m_CurrentlySelectedTrainDesc!=null)
				m_TrainLockedGuiTexture.enabled = m_CurrentlySelectedTrainDesc.Locked;
		}
	}

	private void ShowWorkerAndTrainCountUIs(bool b)
	{
		ShowWorkerCountUIs(b);
		ShowTrainCountUIs(b);
	}
		
	private void ShowWorkerCountUIs(bool b)
	{
		// Toggles the add button's parent and everything under it.
		ggGameObject.SetActiveRecursivelyOK(ggUtils.GetParent(m_AddWorkerResourceButton.gameObject), b);
	}
	
	private void ShowTrainCountUIs(bool b)
	{
    	ggGameObject.SetActiveRecursivelyOK(ggUtils.GetParent(m_AddTrainResourceButton.gameObject), b);
	}

	/// <summary>
	/// InitCircleMenus runs here, after Awake has swapped and initialised the lists.
	/// </summary>
	void Start()
	{   
		InitCircleMenus();
    
    if(m_SpecialIngameCaseShowWorkerChoiceOnly)
    { 
      // In worker-only mode, the train menu and its widgets are destroyed outright.
      m_TrainsMenu.SetSkipUpdate(true);
      ggGameObject.SetActiveRecursivelyOK(m_TrainsMenu.gameObject, false);
      
      //full delete, cuz no replacement of choice in swrip ui possible for now
      Destroy(m_TrainsMenu.gameObject);
      Destroy(m_TrainsBackground.gameObject);
      Destroy(m_TrainTitleGuiText.gameObject);
    }

		ggGuiHelper.CreateWhiteTexture();

    m_UnlockAll = false;
    m_ResetAllConsumables = false;
	}
	
	/// <summary>
	/// Called by the tutorial pages on their last page. It reverses the EnableAllTouch(false) and
	/// ShowIcons(false) done when they opened.
	/// </summary>
	private void OnTutorialPagesDone()
	{
		Destroy(m_InstancedTutoPagesGO);
		m_InstancedTutoPagesGO = null;
		
		EnableAllTouch(true);
		ShowIcons(true);
		
		m_GameLogic.ResetGameUITuto();	
	}
	
	private IEnumerator FinishInitAtNextFrame()
	{
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// For each locked descriptor, every material slot of every renderer under its menu instance is
	/// replaced with m_LockedTrainOrWorkerMaterial. A renderer with three slots, for example, gets
	/// three copies. Unlocked entries keep their materials. Instance i is assumed to belong to
	/// descriptor i.
	/// </summary>
	private void AssignWorkerLockedMaterialIfNeeded()
	{
		List<GameObject> instancedGameObjects = m_WorkersMenu.GetInstancedGameObjects();
		
		for(int i = 0; i < m_WorkerDescList.Count; i++)
		{
			WorkerDesc workerDesc = m_WorkerDescList[i];
			if(!workerDesc.Locked) continue;
	  	
	  		GameObject go = instancedGameObjects[i];
	  		
			Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
			for (int j = 0; j<renderers.Length; ++j) 
			{
				// A new array is built and assigned as a whole, which is how a renderer's material
				// list is replaced.
				Material[] mat = new Material[renderers[j].sharedMaterials.Length];
				for(int k = 0; k < renderers[j].sharedMaterials.Length; k++) 
				{
					mat[k] = m_LockedTrainOrWorkerMaterial;
				}
				renderers[j].sharedMaterials = mat;
			}
  		}
	}
	
	private void AssignTrainLockedMaterialIfNeeded()
	{
		List<GameObject> instancedGameObjects = m_TrainsMenu.GetInstancedGameObjects();
		
		for(int i = 0; i < m_TrainDescList.Count; i++)
		{
			TrainDesc trainDesc = m_TrainDescList[i];
			if(!trainDesc.Locked) continue;
	  	
	  		GameObject go = instancedGameObjects[i];
	  		
			Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
			for (int j = 0; j<renderers.Length; ++j) 
			{
				Material[] mat = new Material[renderers[j].sharedMaterials.Length];
				for(int k = 0; k < renderers[j].sharedMaterials.Length; k++) 
				{
					mat[k] = m_LockedTrainOrWorkerMaterial;
				}
				renderers[j].sharedMaterials = mat;
			}			
		}
	}
	
	private void DisplayCountUIs(bool b)
	{
		m_StarCountUI.Show(b);
		m_CoinCountUI.Show(b);
	}
	
	/// <summary>
	/// Calls Init on each descriptor, then unlocks the one worker GameLogic names for this level.
	/// That grant happens only if the worker is still locked after Init.
	/// </summary>
	private void InitWorkerDescList( int totalStarCount )
	{
		foreach( var workerDesc in m_WorkerDescList )
		{
			workerDesc.Init(totalStarCount);
			
			if ( (m_GameLogic.m_WorkerToUnlockOnLevelStartup == workerDesc.m_WorkerPrefab) && workerDesc.Locked )
			{
				workerDesc.Locked = false;
				// Goes through the ResourceCount setter, so the granted count is stored at once.
				workerDesc.ResourceCount = workerDesc.m_WorkerPrefab.m_ResourceGivenWhenUnlocked;
				GameApplication.SetWorkerUnlocked(workerDesc.m_WorkerPrefab.GetTypeAsString());
			}
		}
	}
	
	/// <summary>
	/// Shows the selected count and shrinks the text by its digit count. For example, "12" is drawn
	/// at half the base scale and "150" at a third.
	/// </summary>
	private void UpdateWorkerResourceCountText()
	{
		m_WorkerResourceCountText.text = m_CurrentlySelectedWorkerDesc.ResourceCount.ToString();
    	
    	//hack dynamic scaling
    	if (defaultWorkerResourceCountTextLocalScale==Vector3.zero) 
        	defaultWorkerResourceCountTextLocalScale = m_WorkerResourceCountText.transform.localScale;
      	m_WorkerResourceCountText.transform.localScale = defaultWorkerResourceCountTextLocalScale / m_WorkerResourceCountText.text.Length;
	}
	
	/// <summary>
	/// Base scales for the two count texts. They stay at zero until first use.
	/// </summary>
	private Vector3 defaultWorkerResourceCountTextLocalScale = Vector3.zero;
	private Vector3 defaultTrainResourceCountTextLocalScale = Vector3.zero;
	
	private void InitTrainDescList(int totalStarCount)
	{
		foreach( var trainDesc in m_TrainDescList )
		{
			trainDesc.Init(totalStarCount);
			
			if ( (m_GameLogic.m_TrainToUnlockOnLevelStartup == trainDesc.m_TrainPrefab) && trainDesc.Locked )
			{
				trainDesc.Locked = false;
				trainDesc.ResourceCount = trainDesc.m_TrainPrefab.m_ResourceGivenWhenUnlocked;
				GameApplication.SetTrainUnlocked(trainDesc.m_TrainPrefab.GetTypeAsString());
			}
		}
	}
	
	private void UpdateTrainResourceCountText()
	{
		m_TrainResourceCountText.text = m_CurrentlySelectedTrainDesc.ResourceCount.ToString();
    	
    	//hack dynamic scaling
    	if (defaultTrainResourceCountTextLocalScale==Vector3.zero) 
        	defaultTrainResourceCountTextLocalScale = m_TrainResourceCountText.transform.localScale;
      	m_TrainResourceCountText.transform.localScale = defaultTrainResourceCountTextLocalScale / m_TrainResourceCountText.text.Length;
	}
	
	
	/// <summary>
	/// Handles touch 0 in a fixed order. It first checks whether touches are blocked. Then it
	/// handles the preview toggle and the coin purchase, both of which also work on the suggestion
	/// screen. Play and back are handled only while the carousel UI is shown.
	/// </summary>
	private void Update()
	{
		if (ggTouchManager.touchCount == 0) return;
		
		if (m_SkipUpdate) return; //for now, cf below we employ two systems
		
		// In legacy mode, a disabled preview button means the icons are hidden by a popup or
		// tutorial, so all touch is ignored.
		if (m_NowCallLegacyCodeInDisplayGUI && m_PreviewLevelButton && (!m_PreviewLevelButton.enabled) ) return;
		
		if (m_PreviewLevelButton && m_PreviewLevelButton.enabled && ggTouchManager.TouchedGUITexture(0, TouchPhase.Ended, m_PreviewLevelButton))
		{
			// The preview button swaps between the chooser and the level view. Hiding the UI also
			// disables this button, so it is turned back on here.
			DisplayGUI = !DisplayGUI;
			m_PreviewLevelButton.enabled = true;  //hack, cf above we try to disable
			m_PreviewingLevel = !m_PreviewingLevel;
		}
		
		// Coin purchase is blocked while previewing the level, while the coin button is disabled,
		// or while the coin counter is hidden.
		if (
			!m_PreviewingLevel &&
			m_PurchaseCoinsButtonEnabled &&
			ggTouchManager.TouchedGUITexture(0, TouchPhase.Ended, m_PurchaseCoinsButton) &&
			m_CoinCountUI.IsVisible()
		)
		{
			PurchaseCoins();
		}
		// Play and back below only respond while the carousel UI is displayed.
		if (!m_DisplayGUI) return;
		
		if (m_PlayButtonEnabled && ggTouchManager.TouchedGUITexture(0, TouchPhase.Ended, m_PlayButton))
		{
			// In worker-only mode, play adds the selected worker to the running level instead of
			// starting a new one.
			if (m_SpecialIngameCaseShowWorkerChoiceOnly) 
			{
				JustAddWorker();
			}
			else
			{	
				StartGame(false);
			}
		}
	
		if (ggTouchManager.TouchedGUITexture(0, TouchPhase.Ended, m_BackButton))
		{
			Back();
		}
	}
	
	public void EnablePurchaseCoinsButton()
	{
		m_PurchaseCoinsButtonEnabled = true;
	}
	
	public void DisablePurchaseCoinsButton()
	{
		m_PurchaseCoinsButtonEnabled = false;
	}
	
	/// <summary>
	/// Toggled from outside through EnablePurchaseCoinsButton and DisablePurchaseCoinsButton.
	/// </summary>
	private bool m_PurchaseCoinsButtonEnabled = true;
	
   	/// <summary>
   	/// Returns the index of the first descriptor whose prefab type matches wType. It returns 0 for
   	/// an empty or unmatched type, so 0 also means "leave slot 0 as is".
   	/// </summary>
   	private int FindWorker(string wType)
   	{
   		if(wType != String.Empty)
   		{
   			for (var i = 0; i < m_WorkerDescList.Count; i++) 
   			{
   				if(wType == m_WorkerDescList[i].GetTypeAsString())
   					return i;
   			}
   		}
   		return 0;
   	}
   	
   	private int FindTrain(string tType)
   	{
   	  	if(tType != String.Empty)
   		{
   			for (var i = 0; i < m_TrainDescList.Count; i++) 
   			{
   				if(tType == m_TrainDescList[i].GetTypeAsString())
   					return i;
   			}
   		}
   		return 0;
   	}
      	
	private void BackToWorldMap()
	{
		GameApplication.LoadCurrentWorldMap();
	}
	
	/// <summary>
	/// Charges one carriage, closes the popup, then lights carriage icons 1 through the new count.
	/// The early returns do the stopping. For example, a count of 2 lights icons 1 and 2.
	/// </summary>
	private void AddExtraCarriagePopupTouchedYesIcon(int idx, GameObject go)
	{
		m_AddedExtraCarriageCount++;
		m_CoinCountUI.Spend(m_GlobalSettingsPrefab.m_ExtraCarriageCoinsCost);
		AddExtraCarriagePopupTouchedNoIcon(idx, go);
		
		m_ExtraCarriage1.guiTexture.texture = m_CarriageOnImage;
		if(m_AddedExtraCarriageCount == 1) return;
		
		m_ExtraCarriage2.guiTexture.texture = m_CarriageOnImage;
		if(m_AddedExtraCarriageCount == 2) return;
		
		m_ExtraCarriage3.guiTexture.texture = m_CarriageOnImage;
		if(m_AddedExtraCarriageCount == 3) return;
		
		m_ExtraCarriage4.guiTexture.texture = m_CarriageOnImage;
	}
	
	/// <summary>
	/// Also used as the cleanup step of the yes path. It destroys the popup and restores touch
	/// after the default delay.
	/// </summary>
	private void AddExtraCarriagePopupTouchedNoIcon(int idx, GameObject go)
	{
		Destroy(m_PopupExtraCarriageQuestionGO);
		m_PopupExtraCarriageQuestionComponent = null;
		EnableAllTouch(true);
	}
	
	private void AddExtraCarriage()
	{
		// At most four extra carriages, and never more than m_MaxCarriageCount.
		if (m_AddedExtraCarriageCount == 4 || m_AddedExtraCarriageCount >= m_MaxCarriageCount) return;
			
		EnableAllTouch(false);
		
		m_PopupExtraCarriageQuestionGO  = Instantiate(m_PopupExtraCarriageQuestionPrefab) as GameObject;
		m_PopupExtraCarriageQuestionComponent = m_PopupExtraCarriageQuestionGO.GetComponent<PopupAddExtraCarriageQuestion>(); 
		// The popup receives both callbacks, the coin cost and the player's current coin score.
		m_PopupExtraCarriageQuestionComponent.Init(AddExtraCarriagePopupTouchedYesIcon, AddExtraCarriagePopupTouchedNoIcon, m_GlobalSettingsPrefab.m_ExtraCarriageCoinsCost, GameApplication.CoinScore); 	
	}
	/// <summary>
	/// Closes the hire popup and restores touch. The yes path also calls it.
	/// </summary>
	private void PurchaseWorkerResourcesNoIconTouched(int idx, GameObject go)
	{
		Destroy(m_PopupHireWorkersGO);
		m_PopupHireWorkersComponent = null;
		EnableAllTouch(true);
	}
	/// <summary>
	/// Adds the chosen number of uses, which is stored through the setter. It then spends the coins
	/// and records the pack. Reselecting afterwards recomputes validity, so a worker that was at 0
	/// uses can enable play.
	/// </summary>
	private void PurchaseWorkerResourcesYesIconTouched(int idx, GameObject go)
	{
		m_CurrentlySelectedWorkerDesc.ResourceCount += m_PopupHireWorkersComponent.GetChosenResourcesCount();
		m_CoinCountUI.Spend(m_PopupHireWorkersComponent.GetChosenCoinsCount());
		
		GameApplication.AddPurchasedWorkerPack(m_PopupHireWorkersComponent.GetChoiceAsString(), m_PopupHireWorkersComponent.GetChosenCoinsCount(), "StartGameScreen");

		UpdateWorkerResourceCountText();
		SelectWorker(m_CurrentlySelectedWorkerDesc);
		PurchaseWorkerResourcesNoIconTouched(idx, go);
	}
	
	/// <summary>
	/// Opens the hire popup for the selected worker. Touch elsewhere is blocked after
	/// EnableAllTouch's delay.
	/// </summary>
	private void PurchaseWorkerResources(int idx, GameObject go)
	{
		EnableAllTouch(false);
				
		m_PopupHireWorkersGO  = Instantiate(m_PopupHireWorkersPrefab) as GameObject;
		m_PopupHireWorkersComponent = m_PopupHireWorkersGO.GetComponent<PopupHireWorkers>();
		m_PopupHireWorkersComponent.m_YesDelegate.m_OnTouchedGUIDelegate = PurchaseWorkerResourcesYesIconTouched;
		m_PopupHireWorkersComponent.m_NoDelegate.m_OnTouchedGUIDelegate = PurchaseWorkerResourcesNoIconTouched;
		m_PopupHireWorkersComponent.m_WorkerPrefab = m_CurrentlySelectedWorkerDesc.m_WorkerPrefab; 
	}
	
	private void BuyTrainResourcesNoIconTouched(int idx, GameObject go)
	{
		Destroy(m_PopupBuyTrainsGO);
		m_PopupBuyTrainsComponent = null;
		EnableAllTouch(true);
	}
	
	/// <summary>
	/// Train counterpart of the worker purchase. It adds uses, spends coins, records the pack,
	/// reselects the train and closes the popup.
	/// </summary>
	private void BuyTrainResourcesYesIconTouched(int idx, GameObject go)
	{
		m_CurrentlySelectedTrainDesc.ResourceCount += m_PopupBuyTrainsComponent.GetChosenResourcesCount();
		m_CoinCountUI.Spend(m_PopupBuyTrainsComponent.GetChosenCoinsCount());
		
		GameApplication.AddPurchasedTrainPack(m_PopupBuyTrainsComponent.GetChoiceAsString(), m_PopupBuyTrainsComponent.GetChosenCoinsCount(), "StartGameScreen");

		UpdateTrainResourceCountText();
		SelectTrain(m_CurrentlySelectedTrainDesc);
		BuyTrainResourcesNoIconTouched(idx, go);
	}
	
	private void PurchaseTrainResources(int idx, GameObject go)
	{
		EnableAllTouch(false);
				
		m_PopupBuyTrainsGO  = Instantiate(m_PopupBuyTrainsPrefab) as GameObject;
		m_PopupBuyTrainsComponent = m_PopupBuyTrainsGO.GetComponent<PopupBuyTrains>();
		m_PopupBuyTrainsComponent.m_YesDelegate.m_OnTouchedGUIDelegate = BuyTrainResourcesYesIconTouched;
		m_PopupBuyTrainsComponent.m_NoDelegate.m_OnTouchedGUIDelegate = BuyTrainResourcesNoIconTouched;
		m_PopupBuyTrainsComponent.m_TrainPrefab = m_CurrentlySelectedTrainDesc.m_TrainPrefab; 
	}
	
	/// <summary>
	/// Restores icons and the coin button. When the suggestion popup exists, it also restores that
	/// popup's touches and leaves only the play button visible among back, play and preview.
	/// </summary>
	private void PurchaseCoinsNoIconTouched(int idx, GameObject go)
	{
		Destroy(m_PopupPurchaseCoinsGameObject);
		m_PopupPurchaseCoinsComponent = null;
		EnableAllTouch(true);
		ShowIcons(true);
		m_PurchaseCoinsButton.enabled = true;
		
		if (m_PopupLevelSuggestionInstance)
		{
			m_PopupLevelSuggestionInstance.IgnoreAllTouches(false);
			if (m_BackButton) m_BackButton.enabled = false;
			if (m_PlayButton) m_PlayButton.enabled = true;
			if (m_PreviewLevelButton) m_PreviewLevelButton.enabled = false;
		}
	}
	
	/// <summary>
	/// The store purchase runs asynchronously, and the popup stays open until the callback runs.
	/// The popup is read inside the callback before it is closed, on success or failure.
	/// </summary>
	private void PurchaseCoinsYesIconTouched(int idx, GameObject go)
	{
		string iapKey = m_PopupPurchaseCoinsComponent.GetIapKey();
		Prime31.IAP.purchaseConsumableProduct(iapKey, (bool didSucceed, string error) =>
		{
		    Debug.Log("purchasing product " + iapKey + " result: " + didSucceed);
		    if(!didSucceed) 
		    {
		    	Debug.Log("purchase error: " + error);
		    }
		    else
		    {
		    	// Spend with a negative amount adds the purchased coins to the counter.
		    	m_CoinCountUI.Spend(-m_PopupPurchaseCoinsComponent.GetCoinContentChosen());
		    	GameApplication.AddPurchasedCoinsPack(m_PopupPurchaseCoinsComponent.GetChoice(), m_PopupPurchaseCoinsComponent.GetRealCost(), m_PopupPurchaseCoinsComponent.GetCoinContentChosen() , "startGameScreen");
		    }
			PurchaseCoinsNoIconTouched(idx, go);
		});
	}
	
	/// <summary>
	/// Opens the coin store popup. It hides the screen's icons and blocks touches on the suggestion
	/// popup until PurchaseCoinsNoIconTouched runs.
	/// </summary>
	private void PurchaseCoins()
	{
		EnableAllTouch(false);
		
		m_PopupPurchaseCoinsGameObject = Instantiate(m_PurchaseCoinsPopupPrefab) as GameObject;
		m_PopupPurchaseCoinsComponent = m_PopupPurchaseCoinsGameObject.GetComponent<PopupPurchaseCoins>();
	
		m_PopupPurchaseCoinsComponent.m_YesDelegate.m_OnTouchedGUIDelegate = PurchaseCoinsYesIconTouched;
		m_PopupPurchaseCoinsComponent.m_NoDelegate.m_OnTouchedGUIDelegate = PurchaseCoinsNoIconTouched;
	
		ShowIcons(false);
		m_PurchaseCoinsButton.enabled = false;
		
		if (m_PopupLevelSuggestionInstance)
		{
			m_PopupLevelSuggestionInstance.IgnoreAllTouches(true);
			if (m_PlayButton) m_PlayButton.enabled = false;
		}
	}
	
	/// <summary>
	/// Tells GameLogic the add was cancelled, passing the given flag, then destroys this whole UI.
	/// OnDestroy then removes the suggestion popup.
	/// </summary>
	private void CancelAddWorker(bool unpauseTrain)
	{
		m_GameLogic.CancelAddWorker(unpauseTrain);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Instantiates the selected worker into the running level and uses up one of its stored uses.
	/// The worker is dropped from 10 units above, along its own up axis, onto its position with a
	/// 0.7 s bounce. The UI is then closed with false, whereas Back passes true.
	/// </summary>
	private void JustAddWorker()
	{
		Worker worker = Instantiate(m_CurrentlySelectedWorkerDesc.m_WorkerPrefab) as Worker;
		m_GameLogic.AddExtraWorker(worker, true);
		m_CurrentlySelectedWorkerDesc.ResourceCount--;
		GameApplication.AddCurrentLevelStat("IngameWorker_" + m_CurrentlySelectedWorkerDesc.GetTypeAsString());
		
		m_GameLogic.DecrAddExtraWorkerIconCount();
		
		Vector3 destPos = worker.transform.position;
		Vector3 fromPos = worker.transform.position + worker.transform.up * 10f;
		worker.transform.position = fromPos;
		HOTween.To(worker.transform, 0.7f, new TweenParms().Prop("position", destPos).Ease(EaseType.EaseOutBounce));
		
		GameApplication.MaxSpecialistsUsed++;
		
		CancelAddWorker(false);		
	}
	
	/// <summary>
	/// Uses up one stored use of each selection and records stats. A special use is counted when
	/// the pick differs from slot 0: workers are compared by type, trains by title. It then hands
	/// the train, carriage count and worker to GameLogic and starts the level.
	/// </summary>
	public void StartGame(bool comingFromSuggestionScreen)
	{	
		if (m_CurrentlySelectedWorkerDesc!=null)
			m_CurrentlySelectedWorkerDesc.ResourceCount--;
		
		if (m_CurrentlySelectedTrainDesc!=null)
			m_CurrentlySelectedTrainDesc.ResourceCount--;
    
    	GameApplication.AddCurrentLevelStat("Worker_" + m_CurrentlySelectedWorkerDesc.GetTypeAsString());
    	GameApplication.AddCurrentLevelStat("Train_" +  m_CurrentlySelectedTrainDesc.GetTypeAsString());
    	
    	if(m_CurrentlySelectedWorkerDesc.GetWorkerType() != m_WorkerDescList[0].GetWorkerType())
    	{
    		GameApplication.MaxSpecialistsUsed++;
    	}
    	
    	if(m_CurrentlySelectedTrainDesc.GetTitle() != m_TrainDescList[0].GetTitle())
    	{
    		GameApplication.MaxSpecialTrainsUsed++;
    	}
    			
		// The carousel choice is only saved when play was pressed on this screen. The next Awake
		// reads it back to preselect the same worker and train.
		if (!comingFromSuggestionScreen)
		{
			//not used for reinit atm, only the suggestion list is
			GameApplication.SetLevelStartedFromCarousselScreen(true);
			GameApplication.SetLevelStartedFromSuggestionScreen(false);
			GameApplication.SetLevelStartedWithCarousselChoiceWorker(m_CurrentlySelectedWorkerDesc.m_HackDontTouchThis ? String.Empty : m_CurrentlySelectedWorkerDesc.GetTypeAsString());
			GameApplication.SetLevelStartedWithCarousselChoiceTrain(m_CurrentlySelectedTrainDesc.m_HackDontTouchThis ? String.Empty : m_CurrentlySelectedTrainDesc.GetTypeAsString());
		}
		
		m_GameLogic.InitTrain(m_CurrentlySelectedTrainDesc.m_TrainPrefab, m_AddedExtraCarriageCount);
		m_GameLogic.InitWorkerTeam(m_CurrentlySelectedWorkerDesc.m_WorkerPrefab);
			
		m_GameLogic.StartGame();
		
		DisplayGUI = false;
	}
		
	/// <summary>
	/// The suggestion popup is a separate object, so it is removed along with this component.
	/// </summary>
	void OnDestroy()
	{
		DestroyPopupLevelSuggestionInstance();
	}
	
	/// <summary>
	/// A selection is valid unless it is locked, or it has 0 uses and is not free. For example, an
	/// unlocked paid worker with 0 uses greys out play and still shows its add button so uses can
	/// be bought.
	/// </summary>
	public void SelectWorker(WorkerDesc sd)
	{
		m_CurrentlySelectedWorkerDesc = sd;
		m_WorkerTitleGuiText.text = m_CurrentlySelectedWorkerDesc.GetTitle();
		
		m_IsSelectedWorkerValid = true;

    m_WorkerDescGuiText.text = m_CurrentlySelectedWorkerDesc.GetDescription();
		
		if (sd.Locked)
		{
			m_IsSelectedWorkerValid = false;
		}
		else if (sd.ResourceCount==0 && !sd.FreeResource)
		{
			m_IsSelectedWorkerValid = false;
		}
		
		m_WorkerLockedGuiTexture.enabled = m_CurrentlySelectedWorkerDesc.Locked;
		
		UpdateWorkerResourceCountText();
		// The count widgets only appear for unlocked, paid workers.
		ShowWorkerCountUIs(!sd.FreeResource && !sd.Locked);
		RefreshPlayButton();
    
			Color color = m_AddWorkerResourceButton.guiTexture.color;
			m_AddWorkerResourceButton.guiTexture.color = new Color(color.r, color.g, color.b, 0.5f);
			m_AddWorkerResourceButton.m_CanUpdate = true;
	}
	
	public void SelectTrain(TrainDesc td)
	{
    	// In worker-only mode the train is always valid and the current train is left unchanged,
    	// so play depends on the worker alone.
    	if(m_SpecialIngameCaseShowWorkerChoiceOnly){
    	  m_IsSelectedTrainValid = true;
    	  ShowTrainCountUIs(false);
    	  return;
    	}
    
		m_CurrentlySelectedTrainDesc = td;
		m_TrainTitleGuiText.text = m_CurrentlySelectedTrainDesc.GetTitle();
		
		m_IsSelectedTrainValid = true;
		
    m_TrainDescGuiText.text = m_CurrentlySelectedTrainDesc.GetDescription();
  
		if (td.Locked)
		{
			m_IsSelectedTrainValid = false;
		}
		else if (td.ResourceCount==0 && !td.FreeResource)
		{
			m_IsSelectedTrainValid = false;
		}
		
		m_TrainLockedGuiTexture.enabled = m_CurrentlySelectedTrainDesc.Locked;
		
		UpdateTrainResourceCountText();
		ShowTrainCountUIs(!td.FreeResource && !td.Locked);
		RefreshPlayButton();
    
			Color color = m_AddTrainResourceButton.guiTexture.color;
			m_AddTrainResourceButton.guiTexture.color = new Color(color.r, color.g, color.b, 0.5f);
			m_AddTrainResourceButton.m_CanUpdate = true;
	}
	
	/// <summary>
	/// Disabling happens immediately, while enabling waits 0.5 s and checks again. An enable
	/// followed quickly by a disable therefore leaves play disabled.
	/// </summary>
	private void RefreshPlayButton()
	{
		if (m_IsSelectedTrainValid && m_IsSelectedWorkerValid)
		{
			EnablePlayButton();
		}
		else
		{
			DisablePlayButton();
		}
	}
	
	private void EnablePlayButton()
	{
		StartCoroutine(EnablePlayButtonCo());
	}
	
	private IEnumerator EnablePlayButtonCo()
	{   
		yield return new WaitForSeconds(0.5f); //KEEP for hack below else crash when re-enables (android iphone)
		if (m_IsSelectedTrainValid && m_IsSelectedWorkerValid)
		{
			EnablePlayButtonFunc();
		}
	}
	
	private void EnablePlayButtonFunc()
	{
		m_PlayButtonEnabled = true;
		m_PlayButton.guiTexture.texture = m_SavedPlayButtonImg;
	}
	
	private void DisablePlayButton()
	{
		m_PlayButtonEnabled = false;
		m_PlayButton.guiTexture.texture = m_GreyedOutPlayButtonImg;
	}
	
	/// <summary>
	/// Dims the carriage icons above the allowed count to 0.1 alpha, using icon 1's colour. For
	/// example, i = 2 dims icons 4 and 3 and then returns. Any i of 4 or more changes nothing.
	/// </summary>
	public void SetMaxCarriageCount(int i)
	{
		m_MaxCarriageCount = i;
		
		if (m_MaxCarriageCount>=4) return; //0,1,2,3
		
		Color col = m_ExtraCarriage1.guiTexture.color;
		Color ccol = new Color(col.r, col.g, col.b, 0.1f);
		m_ExtraCarriage4.guiTexture.color = ccol;
		
		if (m_MaxCarriageCount>=3) return; // 0,1,2
		
		m_ExtraCarriage3.guiTexture.color = ccol;
		
		if (m_MaxCarriageCount>=2) return; // 0,1
		
		m_ExtraCarriage2.guiTexture.color = ccol;
		
		if (m_MaxCarriageCount>=1) return; // 0
		m_ExtraCarriage1.guiTexture.color = ccol;
	}
	
	private void EnableAllTouch(bool b, float wait)
	{
		StartCoroutine(EnableAllTouchCo(b, wait));
	}
	
	/// <summary>
	/// After the wait, both selections are reselected to refresh the play button. SetCanUpdate runs
	/// afterwards so that disabling overrides the m_CanUpdate = true that SelectWorker and
	/// SelectTrain set on the add buttons.
	/// </summary>
	private IEnumerator EnableAllTouchCo(bool b, float wait)
	{
		yield return new WaitForSeconds(wait);
		
		SelectWorker(m_CurrentlySelectedWorkerDesc);//cf refreshplaybutton
		SelectTrain(m_CurrentlySelectedTrainDesc);//cf refreshplaybutton
		
		m_WorkersMenu.SetSkipUpdate(!b);
		m_TrainsMenu.SetSkipUpdate(!b);
		m_AddWorkerResourceButton.SetCanUpdate(b);
		m_AddTrainResourceButton.SetCanUpdate(b);

		// Update returns early while this is set.
		m_SkipUpdate = !b; //hack for nontreated update parts 
	}
	
	/// <summary>
	/// Uses the default 0.5 s delay.
	/// </summary>
	private void EnableAllTouch(bool b)
	{
		EnableAllTouch(b, 0.5f);
	}
	
	/// <summary>
	/// Matches by prefab reference and returns the first match, or null if no descriptor uses
	/// trainPrefab.
	/// </summary>
	public TrainDesc FindTrainDesc(Train trainPrefab)
	{
	 	foreach(TrainDesc trainDesc in m_TrainDescList)
	 	{
			if(trainDesc.m_TrainPrefab == trainPrefab)
				return trainDesc;
		}
		return null;
	}
	
	public WorkerDesc FindWorkerDesc(Worker workerPrefab)
	{
	 	foreach(WorkerDesc workerDesc in m_WorkerDescList)
	 	{
			if(workerDesc.m_WorkerPrefab == workerPrefab)
				return workerDesc;
		}
		return null;
	}
	
	private int currentlySelectedWorkerPrefab;
	private int currentlySelectedTrainPrefab;
	/// <summary>
	/// Set only by EnableAllTouchCo.
	/// </summary>
	private bool m_SkipUpdate = false;
			
	/// <summary>
	/// Flipped by each tap on the preview button. It blocks coin purchases while true.
	/// </summary>
	private bool m_PreviewingLevel;
	
	private GameObject m_PopupExtraCarriageQuestionGO;
 	private PopupAddExtraCarriageQuestion m_PopupExtraCarriageQuestionComponent;
	/// <summary>
	/// Passed to GameLogic.InitTrain as the number of extra carriages.
	/// </summary>
	private int m_AddedExtraCarriageCount;

	private GameObject m_PopupHireWorkersGO;
	private PopupHireWorkers m_PopupHireWorkersComponent;
	
	private GameObject m_PopupBuyTrainsGO;
	private PopupBuyTrains m_PopupBuyTrainsComponent;
	
	private GameObject m_PopupPurchaseCoinsGameObject;
	private PopupPurchaseCoins m_PopupPurchaseCoinsComponent;
		
	/// <summary>
	/// Becomes true only through EnablePlayButtonCo's delayed check.
	/// </summary>
	private bool m_PlayButtonEnabled;
	/// <summary>
	/// Safe to call more than once: after the first call the field is null and later calls return.
	/// </summary>
	public void DestroyPopupLevelSuggestionInstance()
	{
		if (m_PopupLevelSuggestionInstance==null) return;
		
		Destroy(m_PopupLevelSuggestionInstance.gameObject);
		m_PopupLevelSuggestionInstance = null;
	}
	
	/// <summary>
	/// Worker-only mode cancels the add with true. Otherwise the player returns to the world map.
	/// </summary>
	private void Back()
	{
		if(m_SpecialIngameCaseShowWorkerChoiceOnly)
		{
			CancelAddWorker(true);
		}
		else
		{
			BackToWorldMap();
		}
	}
	
	/// <summary>
	/// Escape, which Unity also reports for the Android back button, triggers Back. Unlike touch in
	/// Update, this is not gated by m_SkipUpdate or the display state.
	/// </summary>
	void LateUpdate() 
	{
	   if(Input.GetKeyDown(KeyCode.Escape))
	   {
	   		Back();
	   }
	}
	
	public enum PowerUpType {
		CoinVacuum, EnergyDrink, None
	};
	
}
