/*
 * Drives the game's home screen: it wires the main menu buttons, shows the Facebook and Google
 * Play controls, opens the settings, special passengers, Google Play and quit overlays, plays the
 * credits and starts the level load. Start connects every button delegate and, only when the
 * network is reachable, starts IAP product loading and Facebook init; offline it just syncs the
 * Facebook icon. Facebook login state drives the rest: OnInitComplete or LoginCallback call
 * SyncConnectionStatusOnFacebookIcon, which starts or stops BirdcageManager, whose login callback
 * fetches the profile picture. Each overlay sets its instance field and clears m_AllowBackButton,
 * and Update reads these to decide what Escape does. One-time Facebook coin bonuses are recorded
 * as PlayerPrefs flags set to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HomeScreen : MonoBehaviour {

    public GUISkin		m_Skin;
	public CameraDemo	m_CameraDemo;
	
	public List< TweenLocalTransform >	m_CreditsLine;
	/// <summary>
	/// Seconds each credit line is held between its two Play calls in PlayCredits.
	/// </summary>
	public float						m_WaitDurationBetweenEachCreditLine = 3.5f;

	public PopupSettings				m_PopupSettings;
	/// <summary>
	/// The variant ShowSettings instantiates.
	/// </summary>
	public PopupSettings				m_PopupSettingsNoRestorePurchase;
	/// <summary>
	/// Non-null only while the settings popup is open; Update ignores Escape then, and the Facebook
	/// handlers resync its button.
	/// </summary>
	private PopupSettings				m_PopupSettingsInstance = null;

	public SpecialPassengersScreen		m_SpecialPassengersScreen;
	private SpecialPassengersScreen		m_SpecialPassengersScreenInstance;
	
	public PopupPGSMenu					m_PopupPGSMenu;
	private PopupPGSMenu				m_PopupPGSMenuInstance;
	
    //  Birdcage things
    public string   m_BirdCageURL = "http://trainology.birdcagenetworks.net/api/v3/";
    public string   m_BirdcageGameID = "YOUR_BIRDCAGE_GAME_ID";

    //-------------------
	
	public GUITexture				m_GameTitle;

	public GUIDelegate				m_StartGameButton;
	public GUIDelegate				m_SettingsButton;
	public GUIDelegate				m_ShowSpecialPassngersButton;
	public GUIDelegate				m_FacebookButton;
	/// <summary>
	/// Captured in InitFB before SyncConnectionStatusOnFacebookIcon swaps in the greyed-out
	/// texture, so it can be restored on login.
	/// </summary>
	private Texture					m_DefaultFacebookButtonTexture;
	public Texture2D				m_FacebookButtonTextureGreyedOut;
	
	public GUIDelegate				m_IxronorGamesButton;


	public GUITexture				m_FacebookProfilePicTexture;
	public GUIDelegate				m_FacebookLikeButton;

	public GUIDelegate				m_GooglePlayConnectButton;

	bool							m_MusicEnabled;
	bool							m_SoundFXEnabled;
	
	/// <summary>
	/// Cleared whenever an overlay opens and set back 0.25 s after it closes by ReallowBackButton,
	/// so Escape is not handled here right away.
	/// </summary>
	bool							m_AllowBackButton				= true;
	
	public ggGuiHelper.String		m_ResetGame;
	public ggGuiHelper.String		m_AddCoins;
	public ggGuiHelper.String		m_AddStars;
	public ggGuiHelper.String		m_AddRewind;
	public ggGuiHelper.String		m_ToggleDebugMode;
	public ggGuiHelper.String		m_CollectAllSecPsgers;
	
	public string					m_MapScreenSceneName;
	public Popup					m_LoadingPopupPrefab;
	
	public GUIText					m_DebugIAP;
	
	StarCountUI						m_StarCountUI;
	CoinCountUI						m_CoinCountUI;
	
	bool							m_DisplayDebugMenu				= false;

	GameLogic						m_GameLogic;

	public GameLogicGlobalSettings	m_GameLogicGlobalSettings;

	/// <summary>
	/// Set by PlayCredits; from then on Update only reloads the home screen on Escape.
	/// </summary>
	bool							m_ReloadHomeScreenOnBackButton;

	public PopupYesOrNo				m_QuitGamePopupPrefab;
	PopupYesOrNo					m_QuitGamePopupInstance;

	/// <summary>
	/// Static, so it survives reloads of this scene; after the first InitFB, later calls return
	/// early when already logged in.
	/// </summary>
	static bool						s_FirstTimeInitFBIsCalled		= true;

	void Start () {
        GameApplication.UnSetAllSmartRestartStuff();
		
		m_FacebookProfilePicTexture.enabled = false;
		    
		// The like bonus flag is 0 until LikeFacebookPage pays the bonus.
		if ( PlayerPrefs.GetInt ( "LIKED_FB_COIN_BONUS_GIVEN" , 0 ) == 0 ) {
			m_FacebookLikeButton.m_OnTouchedGUIDelegate = new GUIDelegate.OnTouchedGUIDelegate ( LikeFacebookPage );
			GUIText[] t = m_FacebookLikeButton.gameObject.GetComponentsInChildren< GUIText >();
			// The first child GUIText's text serves as the format string, so any {0} in it
			// receives the bonus amount.
			t[0].text = String.Format( t[0].text, m_GameLogicGlobalSettings.m_CoinBonusWhenLikeFacebookPage );
		}
        ShowFacebookLikeButtonAndCoinBonus ( true );			
			
		m_FacebookButton.Show ( true );
		
		if ( PlayerPrefs.GetInt ( "CONNECTED_TO_FB_COIN_BONUS_GIVEN" , 0 ) == 0 ) {
			m_FacebookButton.gameObject.SetActiveRecursivelyOK ( true );
			GUIText[] t = m_FacebookButton.gameObject.GetComponentsInChildren< GUIText >();
			t[0].text = String.Format( t[0].text, m_GameLogicGlobalSettings.m_CoinBonusWhenConnectedToFacebook );
		}
		else {
			// Bonus already given: only the button's first child is hidden, the button stays.
			m_FacebookButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( false );
		}

        //  Facebook stuff
        if (FB.IsLoggedIn) 
		{
			m_FacebookButton.Show ( false );
			m_FacebookProfilePicTexture.enabled = true;
			// Reuses the picture stored by GetCurrentFBUserIdProfilePicture on an earlier visit
			// instead of downloading it again.
			m_FacebookProfilePicTexture.texture = GameApplication.GetPlayerFBProfilePic ( m_GameLogicGlobalSettings );			
		}

		m_GooglePlayConnectButton.m_OnTouchedGUIDelegate = new GUIDelegate.OnTouchedGUIDelegate ( TouchGooglePlayConnectButton );		

		GameLogicGlobalSettings.s_DefaultUIButtonSound = m_GameLogicGlobalSettings.m_DefaultUIButtonSound;
    	
		// Needed by ToggleMusic to start and stop the music.
		m_GameLogic = (GameLogic)FindObjectOfType( typeof (GameLogic) );

		m_StartGameButton.m_OnTouchedGUIDelegate				= new GUIDelegate.OnTouchedGUIDelegate ( StartGame );
		m_SettingsButton.m_OnTouchedGUIDelegate				= new GUIDelegate.OnTouchedGUIDelegate ( ShowSettings );
		m_ShowSpecialPassngersButton.m_OnTouchedGUIDelegate	= new GUIDelegate.OnTouchedGUIDelegate ( ShowSpecialPassengers );
		m_FacebookButton.m_OnTouchedGUIDelegate				= new GUIDelegate.OnTouchedGUIDelegate ( DoSomethingWickedWithFacebook );
		
		// Only stores and applies the saved flags; it does not start music through GameLogic.
		SetMusicEnabled( GameApplication.IsMusicEnabled() );
		SetSoundFXEnabled( GameApplication.IsSFXEnabled() );
        
        if ( BirdcageManager.UseBirdcage() )
            Debug.Log( "Birdcage: IsUserLoggedIn " + BirdcageManager.IsUserLoggedIn() );
        
		m_StarCountUI = GetComponentInChildren< StarCountUI >();
		m_CoinCountUI = GetComponentInChildren< CoinCountUI >();
		
		// With no connection, IAP and Facebook init are skipped for this visit.
		if ( Application.internetReachability != NetworkReachability.NotReachable ) {
			InitIap();
			InitFB();
		}
		else {
			SyncConnectionStatusOnFacebookIcon ();
		}		
	}

	/// <summary>
	/// The button itself follows b, while its first child is shown only if b is true and the like
	/// bonus has not been paid. Example: b true with the flag at 1 shows the button without that
	/// child.
	/// </summary>
	void ShowFacebookLikeButtonAndCoinBonus ( bool b ) {
        bool showLikeButton = b;
		if ( PlayerPrefs.GetInt ( "LIKED_FB_COIN_BONUS_GIVEN" , 0 ) == 1 ) {
			b = false;
		}
		m_FacebookLikeButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( b );
		m_FacebookLikeButton.Show ( showLikeButton );
	}

	
	/// <summary>
	/// The flag is written before the animation starts, so a second tap returns at the top and the
	/// bonus is paid once. Hiding both and then showing the button again leaves it visible without
	/// its first child.
	/// </summary>
	void LikeFacebookPage ( int idx , GameObject go ) {
		if ( PlayerPrefs.GetInt ( "LIKED_FB_COIN_BONUS_GIVEN" , 0 ) == 1 ) {
			return;
		}
		
		PlayerPrefs.SetInt ( "LIKED_FB_COIN_BONUS_GIVEN" , 1 );
        ShowFacebookLikeButtonAndCoinBonus ( false );
		m_FacebookLikeButton.Show ( true );
		
		float speed = 0.5f;
	    // Both coroutines use 0.5 s, so the page opens about when the coin count-up ends.
	    StartCoroutine( AnimCoinCountGuiText ( speed , m_GameLogicGlobalSettings.m_CoinBonusWhenLikeFacebookPage ) );
	    StartCoroutine( FinishLikeFacebookPageCo ( speed ) );
    }
	
	/// <summary>
	/// Counts the shown coin total up from the score read at start to that score plus coinBonus over
	/// about speed seconds; the real CoinScore is only raised once the loop ends. Example: coinBonus
	/// 100, speed 0.5 gives step 200 per second, so about 0.5 s at any frame rate.
	/// </summary>
	IEnumerator AnimCoinCountGuiText ( float speed , int coinBonus ) {
        int prevCurrentTotalCoinAmount = GameApplication.CoinScore;
	    float step = coinBonus / speed;
        float countedCoins = 0f;
        
	    while ( countedCoins < coinBonus )
		{
		    countedCoins += step * Time.deltaTime;
            // The cast truncates, so the shown count climbs in whole coins and may pass the target
            // on the last frame.
            int currentCoinScore = prevCurrentTotalCoinAmount + (int) countedCoins;
		    m_CoinCountUI.UpdateGuiText ( currentCoinScore );
	      	yield return new WaitForEndOfFrame();
	    }

        // The score is raised by the exact bonus, not the counted float, so last-frame overshoot
        // does not reach CoinScore.
        GameApplication.CoinScore += coinBonus;
        m_CoinCountUI.Reset();		
	}
	
	
	IEnumerator FinishLikeFacebookPageCo ( float f ) {
	    yield return new WaitForSeconds( f );
	
		OpenGGFacebookPage ();
    }

	
	void InitFB () {

		// Returns early only when this is not the first call and the user is already logged in;
		// Start has then already set the button state.
		if ( !s_FirstTimeInitFBIsCalled && FB.IsLoggedIn ) {
			return;
		}
		s_FirstTimeInitFBIsCalled = false;
		
        m_DefaultFacebookButtonTexture = m_FacebookButton.guiTexture.texture;
		
        // If the SDK is already initialized, OnInitComplete runs at once instead of as the
        // callback.
        if ( !FB.IsInitialized ) {
            FB.Init(OnInitComplete, OnHideUnity);
        }
        else {
            OnInitComplete();
        }
	}
	
    private void OnInitComplete() {
        Debug.Log("OnInitComplete.. IsInitialized=" + FB.IsInitialized + " IsLoggedIn=" + FB.IsLoggedIn + " UserId=" + FB.UserId);

		// Logged out: the button is shown, with its first child only while the connect bonus is
		// unpaid. Logged in: both are hidden and the picture download starts.
		if ( !FB.IsLoggedIn ) {
			m_FacebookButton.Show ( true );
			m_FacebookButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( true );
			if ( PlayerPrefs.GetInt ( "CONNECTED_TO_FB_COIN_BONUS_GIVEN" , 0 ) == 1 ) {
				m_FacebookButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( false );			
			}
			m_FacebookButton.gameObject.SetActive ( true );
		}
		else {
			m_FacebookButton.Show ( false );
			m_FacebookButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( false );
			StartCoroutine ( GetCurrentFBUserIdProfilePicture () );
		}
        SyncConnectionStatusOnFacebookIcon();
    }
	
    private string CreateUserName()
    {
        return System.Guid.NewGuid().ToString();
    }
			
	void OnBirdcageUserCreatedDelegate ( bool succeed ) {
	    Debug.Log( "OnBirdcageUserCreatedDelegate succeed = " + succeed );
		BirdcageLogin();
    }

    void BirdcageLogin () {
        string username;
        string userid = FB.UserId;

        // A new GUID is generated on every call but only used when no name is stored yet; writing
        // it back makes later logins reuse the same name.
        username = PlayerPrefs.GetString( ggPlayerPrefs.USERNAME, CreateUserName() );
        PlayerPrefs.SetString( ggPlayerPrefs.USERNAME, username );
        
        Debug.Log( "FB.IsInitialized = " + FB.IsInitialized );
        Debug.Log( "FB.UserId = " + FB.UserId );
        BirdcageManager.Login( username, userid, FB.UserId, SystemInfo.deviceUniqueIdentifier, OnBirdcageLoginDelegate );
    }

    /// <summary>
    /// A failed login only disables BirdcageManager; the session count, friends request and picture
    /// download still run.
    /// </summary>
    void OnBirdcageLoginDelegate( bool succeed )  {
        Debug.Log( "OnBirdcageLoginDelegate succeed = " + succeed);
        if ( !succeed )
        {
           	BirdcageManager.DisableBirdcage();
        }
        
        GameApplication.AddGlobalGameSession();
        
		BirdcageManager.RetrieveFacebookFriends();
		StartCoroutine ( TestGetScoreFromBC () );
        
		StartCoroutine ( GetCurrentFBUserIdProfilePicture () );
	}

	IEnumerator GetCurrentFBUserIdProfilePicture () {
		// Requests the large Graph API profile picture for the current FB.UserId.
		WWW www = new WWW( "https://graph.facebook.com/" + FB.UserId.ToString() + "/picture?type=large" );
		// The 128x128 DXT1 texture is only the initial target; LoadImageIntoTexture loads the
		// downloaded image into it after the request completes.
		Texture2D profilePic = new Texture2D ( 128 , 128 , TextureFormat.DXT1 , false );
		yield return www;
		www.LoadImageIntoTexture( profilePic );
		
		m_FacebookProfilePicTexture.enabled = true;
		m_FacebookProfilePicTexture.texture = profilePic;
		
		// Stored so Start can show it on later visits without downloading.
		GameApplication.SetPlayerFBProfilePic ( profilePic );
		
		// Stops the indicator LoginCallback starts.
		Handheld.StopActivityIndicator();
	}

	IEnumerator TestGetScoreFromBC () {
		yield return new WaitForSeconds ( 0.5f );
	}

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }
	
	
	void SyncConnectionStatusOnFacebookIcon () {
		// Full texture when logged in, greyed out otherwise.
		m_FacebookButton.guiTexture.texture = FB.IsLoggedIn ? m_DefaultFacebookButtonTexture : m_FacebookButtonTextureGreyedOut;
			
		// Use BirdCage global leaderboard directly from HomeScreen
		if ( FB.IsLoggedIn && !BirdcageManager.UseBirdcage() )
		{
		    BirdcageManager.Init( m_BirdCageURL, m_BirdcageGameID );
    		BirdcageLogin();
		}
			
		if ( !FB.IsLoggedIn && BirdcageManager.UseBirdcage() )
		{
		    BirdcageManager.DisableBirdcage();
		}
    }

	void InitIap () {
		const string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
		
		Prime31.IAP.init( publicKey );
		
		// Product data is requested one frame later by the coroutine.
		StartCoroutine ( InitIapProductData () ); 
	}
	
	IEnumerator InitIapProductData () {
		yield return new WaitForEndOfFrame ();
		
		string[] productsIds = {
			"unlock_game_section_2",
			"unlock_game_section_3",
			"unlock_game_section_4",
			"unlock_game_section_5",
			"unlock_game_section_6",

			"coin_pack_1",
			"coin_pack_2",
			"coin_pack_3",
			"coin_pack_4",
			"coin_pack_5",
			"coin_pack_6",
			       
			"rewind_pack_1",
			"rewind_pack_2",
			"rewind_pack_3",
			"rewind_pack_4",
		};
		
		m_DebugIAP.text = "Initing Iap ProductData..";
		// Every returned product is logged and registered with GameApplication.
		Prime31.IAP.requestProductData( productsIds , productsIds , ( List<Prime31.IAPProduct> productList ) => {
			Debug.Log ( "Product list received" );
			foreach ( var product in productList ) {
				Debug.Log ( product.currencyCode + " " + product.description + " " + product.price + " " + product.productId + " " + product.title ) ;	
				Debug.Log ( product.ToString () );	
				GameApplication.AddIapProduct( product );
			}		
		});
    }

	int SpawnLoadingPopup () {
		// Returns the loading tip length, which LoadLevelCo turns into a wait.
		return GameUI.SpawnLoadingPopup ( m_LoadingPopupPrefab , m_GameLogicGlobalSettings );
	}

    void StartGame( int idx, GameObject go ) {
		// Stops the start button from reacting again while the level loads.
		m_StartGameButton.SetCanUpdate( false );
		m_CameraDemo.Stop();
		
		m_StartGameButton.Show( false );
		m_SettingsButton.Show( false );
		m_ShowSpecialPassngersButton.Show( false );
		m_FacebookButton.Show ( false );
		m_FacebookButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( false );		
		m_FacebookLikeButton.Show ( false );
		m_FacebookLikeButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( false );
		m_GooglePlayConnectButton.Show ( false );
		
		int loadingTipLength = SpawnLoadingPopup ();

		StartCoroutine ( LoadLevelCo ( loadingTipLength ) );
    }
	
	IEnumerator LoadLevelCo ( int loadingTipLength ) {
	    // The loading screen stays for a time GameApplication derives from the tip length before
	    // the map scene loads.
	    yield return new WaitForSeconds ( GameApplication.GetTimeWasterOnLoadingScreen ( loadingTipLength ) );
		GameApplication.LoadAndAssignCurrentWorldMap( m_MapScreenSceneName );
    }

	/// <summary>
	/// Covers only four buttons; callers toggle the like and Google Play buttons themselves.
	/// </summary>
	void EnableButtons ( bool b ) {
		m_StartGameButton.SetCanUpdate( b );
		m_SettingsButton.SetCanUpdate( b );
		m_FacebookButton.SetCanUpdate ( b );
		m_ShowSpecialPassngersButton.SetCanUpdate ( b );		
	}

    /// <summary>
    /// The Facebook button shows only when b is true and the user is logged out; its first child
    /// also needs the connect bonus unpaid. Example: b true, logged out, flag 1 shows the button
    /// without that child.
    /// </summary>
    void ShowButtons( bool b ) {
		m_StartGameButton.Show( b );
        m_SettingsButton.Show( b );
		m_ShowSpecialPassngersButton.Show( b );		

		m_FacebookProfilePicTexture.enabled = b && FB.IsLoggedIn;
		m_GooglePlayConnectButton.Show ( b );
        ShowFacebookLikeButtonAndCoinBonus ( b );			
			
		if ( FB.IsLoggedIn ) {
			b = false;
		}
		m_FacebookButton.Show ( b );
		
		if ( PlayerPrefs.GetInt ( "CONNECTED_TO_FB_COIN_BONUS_GIVEN" , 0 ) != 0 ) {
			b = false;
		}
		m_FacebookButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( b );

    }
	
	void ShowSettings ( int idx , GameObject go ) {
	    m_PopupSettingsInstance = ( PopupSettings ) PopupSettings.Instantiate ( m_PopupSettingsNoRestorePurchase );
		m_PopupSettingsInstance.SetHomeScreen ( this );
		
		m_AllowBackButton = false;
		EnableButtons ( false );
		
		m_GooglePlayConnectButton.Show ( false );
		m_GooglePlayConnectButton.m_CanUpdate = false;
		m_SettingsButton.Show ( false );
		m_StartGameButton.Show ( false );
		m_ShowSpecialPassngersButton.Show ( false );
	}
	
	/// <summary>
	/// PlayCredits passes false so the back button stays disabled during the credits.
	/// </summary>
	public void HideSettings ( bool callReallowBackButton ) {
		if ( m_PopupSettingsInstance != null ) {
			Destroy ( m_PopupSettingsInstance.gameObject );
		}
		m_PopupSettingsInstance = null;
		EnableButtons ( true );
		
		m_GooglePlayConnectButton.Show ( true );
		m_GooglePlayConnectButton.m_CanUpdate = true;
		m_SettingsButton.Show ( true );
		m_StartGameButton.Show ( true );
		m_ShowSpecialPassngersButton.Show ( true );
		
		if ( callReallowBackButton ) {
			StartCoroutine ( ReallowBackButton () );
		}
	}
	
	
	/// <summary>
	/// ShowAll hides the title and counters too; the screen's own back button is routed to
	/// HideShowSpecialPassngersScreen.
	/// </summary>
	void ShowSpecialPassengers ( int idx , GameObject go ) {	
		ShowAll ( false );
		m_SpecialPassengersScreenInstance = ( SpecialPassengersScreen ) SpecialPassengersScreen.Instantiate ( m_SpecialPassengersScreen );
		m_SpecialPassengersScreenInstance.m_BackButton.m_OnTouchedGUIDelegate = new GUIDelegate.OnTouchedGUIDelegate ( HideShowSpecialPassngersScreen );
		m_AllowBackButton = false;
	}

    void HideShowSpecialPassngersScreen ( int idx , GameObject go ) {
        Destroy ( m_SpecialPassengersScreenInstance.gameObject );
        m_SpecialPassengersScreenInstance = null;
        ShowAll ( true );
		
		StartCoroutine ( ReallowBackButton () );
    }
	
	public void ShowCredits () {
		StartCoroutine ( PlayCredits () );
	}

    void ShowAll ( bool b ) {
        ShowButtons ( b );
		m_GameTitle.enabled = b;
		m_CoinCountUI.Show ( b );
		m_StarCountUI.Show ( b );
    }
	
	IEnumerator PlayCredits () {
		// Closes the settings popup that ShowCredits is presumably called from, without
		// re-enabling the back button.
		HideSettings ( false );
		EnableButtons ( false );
		ShowAll ( false );//credits cover the whole screen anyway
		m_AllowBackButton = false;
		
		m_ReloadHomeScreenOnBackButton = true;
		
		// Each line is played, held for m_WaitDurationBetweenEachCreditLine, then played again.
		// Example: 4 lines at 3.5 s take about 14 s before the home screen reloads.
		foreach ( TweenLocalTransform TLT in m_CreditsLine ) {
			TLT.Play ();
			yield return new WaitForSeconds ( m_WaitDurationBetweenEachCreditLine );
			TLT.Play ();			
		}
		
		GameApplication.LoadHomeScreen ();
	}


    public void ToggleSoundFX() {
		SetSoundFXEnabled ( !m_SoundFXEnabled );
    }
	
	public bool GetSoundFXEnabled () {
		return m_SoundFXEnabled;
	}
	
	/// <summary>
	/// The voice channel follows the sound effects setting.
	/// </summary>
	void SetSoundFXEnabled ( bool b ) {
		m_SoundFXEnabled = b;
		GameApplication.SetSFXEnabled ( m_SoundFXEnabled );
		ggAudioManager.Instance.SetSoundFXEnabled( m_SoundFXEnabled );
		ggAudioManager.Instance.SetVoiceEnabled( m_SoundFXEnabled );
	}
	
    /// <summary>
    /// Flips the saved music flag, starts or stops the music through GameLogic and returns the new
    /// state.
    /// </summary>
    public bool ToggleMusic() {
        SetMusicEnabled( !m_MusicEnabled );
        if ( m_MusicEnabled )
            m_GameLogic.StartMusic();
        else
             m_GameLogic.StopMusic();

		return m_MusicEnabled;
    }
	
	public bool GetMusicEnabled () {
		return m_MusicEnabled;
	}
	
	void SetMusicEnabled ( bool b ) {
		m_MusicEnabled = b;
		GameApplication.SetMusicEnabled ( m_MusicEnabled );
		ggAudioManager.Instance.SetMusicEnabled( m_MusicEnabled );
	}
	
	void ToggleDisplayDebugMenu() {
		m_DisplayDebugMenu = !m_DisplayDebugMenu;
	}
	
	public void ToggleFacebookConnectionState() {
		// Offline, nothing happens.
		if ( Application.internetReachability == NetworkReachability.NotReachable ) {
			return;
		}

        if (!FB.IsLoggedIn) {
			// Login is asynchronous; LoginCallback handles the result.
			FB.Login( GameApplication.GetFacebookLoginScope(), LoginCallback );
        } 
		else {
			// Logging out updates the stored state, icon, settings popup and button at once; the
			// button's first child stays hidden if the bonus was paid.
			FB.Logout ();
			GameApplication.SetConnectedToFacebook ( false );
			SyncConnectionStatusOnFacebookIcon ();
			if ( m_PopupSettingsInstance != null ) {
				m_PopupSettingsInstance.SyncFacebookButton ();
			}
			m_FacebookButton.Show ( true );
			m_FacebookButton.gameObject.SetActiveRecursivelyOK ( true );
			if ( PlayerPrefs.GetInt ( "CONNECTED_TO_FB_COIN_BONUS_GIVEN" , 0 ) != 0 ) {
				m_FacebookButton.transform.GetChild(0).gameObject.SetActiveRecursivelyOK ( false );
			}
        }
		
		// Reflects the login state at this moment.
		m_FacebookProfilePicTexture.enabled = FB.IsLoggedIn;
	}
	
	void LoginCallback(FBResult result) {
	    bool loggedIn = false;
	     
        // Three outcomes: an error, a cancel with no login, or success; only success sets
        // loggedIn.
        if (result.Error != null) {
            Debug.Log("Error Response:\n" + result.Error);
		}
        else if (!FB.IsLoggedIn) {
            Debug.Log("Login cancelled by Player");
        }
		else {
            Debug.Log("Login was successful!");
			loggedIn = true;
		}
		
		GameApplication.SetConnectedToFacebook ( loggedIn );
		
		m_FacebookButton.Show ( !loggedIn );
		m_FacebookButton.gameObject.SetActiveRecursivelyOK ( !loggedIn );

		// Success hides the Facebook button, since the profile picture takes its place.
		if ( !loggedIn ) {
			return;
		}

		// The connect bonus is paid only on the first successful login and the flag is set before
		// the animation.
		if ( PlayerPrefs.GetInt ( "CONNECTED_TO_FB_COIN_BONUS_GIVEN" , 0 ) == 0 ) {
			PlayerPrefs.SetInt ( "CONNECTED_TO_FB_COIN_BONUS_GIVEN" , 1 );	
			float speed = 0.5f;
			
		    StartCoroutine ( AnimCoinCountGuiText ( speed , m_GameLogicGlobalSettings.m_CoinBonusWhenConnectedToFacebook ) );
		}

		// Stopped at the end of GetCurrentFBUserIdProfilePicture.
		Handheld.StartActivityIndicator ();
		SyncConnectionStatusOnFacebookIcon ();
		if ( m_PopupSettingsInstance != null ) {
			m_PopupSettingsInstance.SyncFacebookButton ();
		}	    

    }

	void OpenGGFacebookPage () {
		Application.OpenURL("https://www.facebook.com/yourgamestudiopage");		
	}
	
	void DoSomethingWickedWithFacebook( int idx , GameObject go ) {
		ToggleFacebookConnectionState ();
	}
	
	/// <summary>
	/// Reverses every step of TouchGooglePlayConnectButton and re-enables the back button after the
	/// delay.
	/// </summary>
	void HidePopupPGSMenuInstance ( int idx, GameObject go ) {
		Destroy ( m_PopupPGSMenuInstance.gameObject );
		m_PopupPGSMenuInstance = null;
		
		m_StartGameButton.m_CanUpdate = true;
		m_SettingsButton.m_CanUpdate = true;
		m_ShowSpecialPassngersButton.m_CanUpdate = true;
		m_FacebookButton.m_CanUpdate = true;
		m_FacebookLikeButton.m_CanUpdate = true;
		m_GooglePlayConnectButton.m_CanUpdate = true;
		
		m_StartGameButton.Show( true );
		m_SettingsButton.Show( true );
		m_ShowSpecialPassngersButton.Show( true );
		m_GooglePlayConnectButton.Show ( true );

		StartCoroutine ( ReallowBackButton () );
	}

	public void HidePGSMenu () {
	    // Lets the popup close itself through the same path as its back button; the arguments are
	    // not used.
	    HidePopupPGSMenuInstance ( 0 , null );
	}

	void TouchGooglePlayConnectButton ( int idx , GameObject go ) {
		Debug.Log ( "InTouchGooglePlayConnectButton" );
		// A second tap while the menu is open does nothing, so only one instance exists.
		if ( m_PopupPGSMenuInstance == null ) {
	        m_PopupPGSMenuInstance = ( PopupPGSMenu ) PopupPGSMenu.Instantiate ( m_PopupPGSMenu );
			m_PopupPGSMenuInstance.m_BackButtonDelegate.m_OnTouchedGUIDelegate = new GUIDelegate.OnTouchedGUIDelegate ( HidePopupPGSMenuInstance );
            m_PopupPGSMenuInstance.SetHomeScreen( this );
			m_AllowBackButton = false;
			
			m_StartGameButton.m_CanUpdate = false;
			m_SettingsButton.m_CanUpdate = false;
			m_ShowSpecialPassngersButton.m_CanUpdate = false;
			m_FacebookButton.m_CanUpdate = false;
			m_FacebookLikeButton.m_CanUpdate = false;
			m_GooglePlayConnectButton.m_CanUpdate = false;
			
			m_StartGameButton.Show( false );
			m_SettingsButton.Show( false );
			m_ShowSpecialPassngersButton.Show( false );
			m_GooglePlayConnectButton.Show ( false );
		}
	}
	
	IEnumerator ReallowBackButton () {
		yield return new WaitForSeconds ( 0.25f );
		m_AllowBackButton = true;
	}
	

    void Update()
    {
		// During the credits Escape only reloads the home screen and no other check runs.
		if ( m_ReloadHomeScreenOnBackButton ) {
			if ( Input.GetKeyDown ( KeyCode.Escape ) ) {
			    GameApplication.LoadHomeScreen ();
			}
			return;
		}
		
		// Any open overlay, or a back button still waiting on ReallowBackButton, blocks the quit
		// popup.
		if ( m_PopupSettingsInstance != null ) {
			return;
		}
		if ( m_SpecialPassengersScreenInstance != null ) {
			return;
		}
		if ( m_PopupPGSMenuInstance != null ) {
			return;
		}
		if ( !m_AllowBackButton ) {
			return;
		}
		
		// Escape toggles the quit popup: the first press opens it and disables the menu buttons,
		// the next press closes it as if No was tapped.
		if ( Input.GetKeyDown( KeyCode.Escape ) ) {
			if ( m_QuitGamePopupInstance == null ) {
				m_QuitGamePopupInstance = ( PopupYesOrNo ) PopupYesOrNo.Instantiate ( m_QuitGamePopupPrefab );
				m_QuitGamePopupInstance.m_YesDelegate.m_OnTouchedGUIDelegate = new GUIDelegate.OnTouchedGUIDelegate ( OnQuitGameYesDelegate );
				m_QuitGamePopupInstance.m_NoDelegate.m_OnTouchedGUIDelegate = new GUIDelegate.OnTouchedGUIDelegate ( OnQuitGameNoDelegate );
				
				m_QuitGamePopupInstance.m_YesDelegate.m_CanUpdate = true;
				m_QuitGamePopupInstance.m_NoDelegate.m_CanUpdate = true;
				
				m_StartGameButton.m_CanUpdate = false;
				m_SettingsButton.m_CanUpdate = false;
				m_ShowSpecialPassngersButton.m_CanUpdate = false;
				m_FacebookButton.m_CanUpdate = false;
				m_FacebookLikeButton.m_CanUpdate = false;
				m_GooglePlayConnectButton.m_CanUpdate = false;
				
				m_StartGameButton.Show( false );
				m_SettingsButton.Show( false );
				m_ShowSpecialPassngersButton.Show( false );
				m_GooglePlayConnectButton.Show ( false );
			}
			else {
				OnQuitGameNoDelegate ( 0 , null );
			}
		}
    }
	
	/// <summary>
	/// Tears down the popup and restores the buttons before asking the application to quit.
	/// </summary>
	void OnQuitGameYesDelegate ( int idx , GameObject go) {
		OnQuitGameNoDelegate ( idx , go );
		Application.Quit();
	}
	
	void OnQuitGameNoDelegate ( int idx , GameObject go ) {
		Destroy ( m_QuitGamePopupInstance.gameObject );
		m_QuitGamePopupInstance = null;
		m_StartGameButton.m_CanUpdate = true;
		m_SettingsButton.m_CanUpdate = true;
		m_ShowSpecialPassngersButton.m_CanUpdate = true;
		m_FacebookButton.m_CanUpdate = true;
		m_FacebookLikeButton.m_CanUpdate = true;
		m_GooglePlayConnectButton.m_CanUpdate = true;
		
		m_StartGameButton.Show( true );
		m_SettingsButton.Show( true );
		m_ShowSpecialPassngersButton.Show( true );
		m_GooglePlayConnectButton.Show ( true );
	}

}
