/*
 * Exercises the BirdCage service calls from a grid of on-screen buttons, one per operation. Each
 * button handler builds a request from BirdCageService with fixed sample arguments, subscribes a
 * callback that logs the result code and message, and then calls Execute. The service URL and game
 * ID are copied from the inspector fields on every OnGUI pass, so they are in place before any
 * button handler runs. Successful login and rapid login write the returned user ID and session
 * token into the static BirdCageCredentials.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using BirdCage;

public class BCUITest : MonoBehaviour
{
	/// <summary>
	/// Copied into the static BirdCageService.BirdCageURL on every OnGUI pass, so an inspector edit
	/// applies from the next GUI event onward.
	/// </summary>
	public string m_BirdCageURL = "http://game-backend.example/api/v3/";
	/// <summary>
	/// Copied into BirdCageService.GameID on each OnGUI pass, the same way as the URL above.
	/// </summary>
	public string m_GameID = "YOUR_GAME_ID";

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// Unity can call OnGUI several times per frame, once per GUI event, and GUI.Button returns
	/// true only in the pass that handles the click, so each click starts exactly one request.
	/// Buttons sit on a grid of 100-pixel columns starting at x = 100 and 40-pixel rows; for
	/// example "get Score" is in the fourth row at y = 120.
	/// </summary>
	void OnGUI()
	{
		// Set before any button is checked, so a request created by a click in this same pass
		// already sees the current values.
		BirdCageService.BirdCageURL = m_BirdCageURL;
		BirdCageService.GameID = m_GameID;
		
		if( GUI.Button( new Rect( 100,0,100,40 ), "Sign Up" ) )
		{
			SignUpButton();
		}
		if( GUI.Button( new Rect( 200,0,100,40 ), "Login" ) )
		{
			LoginButton();
		}

		if( GUI.Button( new Rect( 300,0,100,40 ), "Rapid Login" ) )
		{
			RapidLoginButton();
		}
		if( GUI.Button( new Rect( 400,0,100,40 ), "Logout" ) )
		{
			LogoutButton();
		}

		if( GUI.Button( new Rect( 100,40,100,40 ), "Get Content" ) )
		{
			GetContentButton();
		}
		if( GUI.Button( new Rect( 200,40,100,40 ), "Push Content" ) )
		{
			PushContentButton();
		}
		
		if( GUI.Button( new Rect( 300,40,100,40 ), "Delete Content" ) )
		{
			DeleteContentButton();
		}

		if( GUI.Button( new Rect( 100,80,100,40 ), "get currency" ) )
		{
			GetUserCurrencyButton();
		}

		if( GUI.Button( new Rect( 200,80,100,40 ), "push currency" ) )
		{
			PushUserCurrencyButton();
		}

		if( GUI.Button( new Rect( 100,120,100,40 ), "get Score" ) )
		{
			GetScoreButton();
		}
		
		if( GUI.Button( new Rect( 200,120,100,40 ), "push Score" ) )
		{
			PushScoreButton();
		}

		if( GUI.Button( new Rect( 100,160,100,40 ), "Get Progress" ) )
		{
			GetProgressButton();
		}
		
		if( GUI.Button( new Rect( 200,160,100,40 ), "Push Progress" ) )
		{
			PushProgressButton();
		}

		if( GUI.Button( new Rect( 100,200,100,40 ), "Get Logs" ) )
		{
			GetLogButton();
		}
		
		if( GUI.Button( new Rect( 200,200,100,40 ), "Push Logs" ) )
		{
			PushLogButton();
		}

		if( GUI.Button( new Rect( 100,240,100,40 ), "Request News" ) )
		{
			RequestNewsButton();
		}

		if( GUI.Button( new Rect( 100,280,100,40 ), "Password Reset" ) )
		{
			PasswordResetButton();
		}
		
		if( GUI.Button( new Rect( 200,280,100,40 ), "Resend Email" ) )
		{
			ResendVerificationEmailButton();
		}

		if( GUI.Button( new Rect( 100,320,100,40 ), "Get Game Stats" ) )
		{
			GetGameStatsButton();
		}
		
		if( GUI.Button( new Rect( 200,320,100,40 ), "Push Game Stats" ) )
		{
			PushGameStatsButton();
		}
	}

	private void SignUpButton()
	{
		// Sample sign-up with a fixed user name, email and password; the final numeric argument is
		// passed through as given.
		BirdCageMessage< SignUpRequest, BirdCageWebResponse > req = 
			BirdCageService.User.SignUp( "tester123", "tester123@mail.example", "12345", 1 );
		// The callback is attached before Execute because IWebMessage.Complete raises
		// OnResponseRecieved once and then clears it, so a handler added after a request that
		// completes inside Execute would never run. The lambda reads the captured req rather than
		// the msg parameter to reach the typed Response.
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Signed up" + req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Sign up" + req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
		
	}

	private void LoginButton()
	{
		// The two trailing arguments are left null.
		BirdCageMessage< LoginRequest, LoginRequestResponse > req = 
			BirdCageService.User.Login( "tester123", "12345", null, null );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			Debug.Log( req.Response.m_resultCode + " - " + req.Response.m_message );
			// RawData is logged before the result check, so the raw reply is visible for failures
			// too.
			Debug.Log( req.Response.RawData );
			if( req.Result== WebResult.SUCCESS )
			{
				// On success the returned user ID and session token become the shared
				// BirdCageCredentials; RestMessage calls BirdCageCredentials.ReAuthorise when a
				// reply carries status 419.
				BirdCageCredentials.UserID = req.Response.User.UserID;
				BirdCageCredentials.Token = req.Response.User.UserGameSessionToken;
				Debug.Log("Successfully Logged in: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Log in: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void RapidLoginButton()
	{
		// Rapid login with two fixed sample strings; on success it stores credentials exactly as
		// LoginButton does.
		BirdCageMessage< LoginRequest, LoginRequestResponse > req = 
			BirdCageService.User.RapidLogin( "safsafsafsafsafsafsafsfdsfd", "1231dd3131e1s1" );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			Debug.Log( req.Response.m_resultCode + " - " + req.Response.m_message );
			if( req.Result== WebResult.SUCCESS )
			{
				BirdCageCredentials.UserID = req.Response.User.UserID;
				BirdCageCredentials.Token = req.Response.User.UserGameSessionToken;
				Debug.Log("Rapid Logged in: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Rapid Log in: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void LogoutButton()
	{
		BirdCageMessage< LogoutRequest, LogoutRequestResponse > req = 
			BirdCageService.User.Logout();
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			Debug.Log( req.Response.m_resultCode + " - " + req.Response.m_message);
			Debug.Log( req.Response.RawData );
			if( req.Result== WebResult.SUCCESS )
			{
				// Copies the user fields from the logout response into BirdCageCredentials, the
				// same way as login.
				BirdCageCredentials.UserID = req.Response.User.UserID;
				BirdCageCredentials.Token = req.Response.User.UserGameSessionToken;
				Debug.Log("Successfully Logged out: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Log out: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void PasswordResetButton()
	{
		BirdCageMessage< PasswordResetRequest, PasswordResetRequestResponse > req = 
			BirdCageService.User.PasswordReset( "tester123@mail.example" );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			Debug.Log( req.Response.m_resultCode + " - " + req.Response.m_message );
			Debug.Log( req.Response.RawData );
			if( req.Result== WebResult.SUCCESS )
			{
				// On success the password reset handler also copies the response's user ID and
				// token into BirdCageCredentials.
				BirdCageCredentials.UserID = req.Response.User.UserID;
				BirdCageCredentials.Token = req.Response.User.UserGameSessionToken;
				Debug.Log("Successfully Reset Password: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Reset Password: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void ResendVerificationEmailButton()
	{
		BirdCageMessage< ResendVerificationEmailRequest, ResendVerificationEmailRequestResponse > req = 
			BirdCageService.User.ResendVerificationEmail( "tester123@mail.example" );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			Debug.Log( req.Response.m_resultCode + " - " + req.Response.m_message );
			Debug.Log( req.Response.RawData );
			if( req.Result== WebResult.SUCCESS )
			{
				// Same credential copy as the password reset handler.
				BirdCageCredentials.UserID = req.Response.User.UserID;
				BirdCageCredentials.Token = req.Response.User.UserGameSessionToken;
				Debug.Log("Successfully Sent Verification Email: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Send Verification Email: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void GetContentButton()
	{
		// GetContent takes no arguments.
		BirdCageMessage< GetContentRequest, GetContentResponse > req = 
			BirdCageService.Content.GetContent();
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Got Content: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
				// Each returned Content entry's content field is logged on its own line.
				foreach (Content item in req.Response.Contents) 
				{
					Debug.Log(item.content);
				}
			}
			else
			{
				Debug.Log("Failed to Get Content: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void PushContentButton()
	{
		// Pushes a fixed text with the numeric argument 2, passed as given.
		BirdCageMessage< SetContentRequest, BirdCageWebResponse > req = 
			BirdCageService.Content.PushContent( "This is Added Content", 2 );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Pushed Content: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Push Content: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void DeleteContentButton()
	{
		// Deletes the content whose identifier is this fixed string.
		BirdCageMessage< DeleteContentRequest, BirdCageWebResponse > req = 
			BirdCageService.Content.DeleteContent( "52657aaa-2b3b-11e3-9b90-047d7b872026" );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Deleted Content: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Delete Content: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void GetGameStatsButton()
	{
		BirdCageMessage< GetGameStatRequest, GetGameStatResponse > req = 
			BirdCageService.GameStat.GetGameStats();
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Got Game Stats: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
				// Logs each stat's name and counter as two separate lines.
				foreach (GameStat item in req.Response.GameStats) 
				{
					Debug.Log(item.statName);
					Debug.Log(item.statCounter);
				}
			}
			else
			{
				Debug.Log("Failed to Get Content: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void PushGameStatsButton()
	{
		// Pushes the sample stat named "Rats" with the argument 3.
		BirdCageMessage< SetGameStatRequest, BirdCageWebResponse > req = 
			BirdCageService.GameStat.PushGameStats( "Rats", 3 );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Pushed Game Ststs: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Push Game Stats: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void GetUserCurrencyButton()
	{
		BirdCageMessage< GetUserCurrencyRequest, GetUserCurrencyResponse > req = 
			BirdCageService.Currency.GetCurrency();
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Got Currency: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
				// Each currency entry logs its value, currency ID and game ID on three lines.
				foreach (Currency item in req.Response.Currencies) 
				{
					Debug.Log(item.value);
					Debug.Log(item.currencyID);
					Debug.Log(item.gameID);
				}
			}
			else
			{
				Debug.Log("Failed to request currency: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void PushUserCurrencyButton()
	{
		// Pushes the fixed argument 20003; the reply is typed as GetUserCurrencyResponse, the same
		// type a currency get returns.
		BirdCageMessage< SetUserCurrencyRequest, GetUserCurrencyResponse > req = 
			BirdCageService.Currency.PushCurrency( 20003 );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Pushed Currency: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Push Currency: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void GetScoreButton()
	{
		List<UserInfo> userlist;

		// Two placeholder Facebook IDs form the list passed as the second argument of
		// CompileUserList; the first and third arguments are null.
		var connectedFacebookIDs = new System.Collections.Generic.List<string>();
		connectedFacebookIDs.Add("100000000000001");
		connectedFacebookIDs.Add("100000000000002");

		
		userlist = BirdCageService.CompileUserList(null, connectedFacebookIDs, null);
		
		// GetScores receives the compiled user list, three nulls, two zeros and true; the handler
		// logs only the status, not the scores.
		BirdCageMessage< GetScoresRequest, GetScoresResponse > req = 
			BirdCageService.Score.GetScores( userlist, null, null, null, 0, 0, true );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Got Score: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
			else
			{
				Debug.Log("Failed to Get Score: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void PushScoreButton()
	{
		BirdCageMessage< PushScoreRequest, BirdCageWebResponse > req = 
			BirdCageService.Score.PushScore( 6, null, null );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			// Logs the result code and message without checking Result, so success and failure
			// print the same way.
			Debug.Log( req.Response.m_resultCode + " - " + req.Response.m_message );
		};
		req.Execute();
	}

	private void RequestNewsButton()
	{
		// News is requested with the language code "en"; on success each item's title, body,
		// description, release date and language are logged.
		BirdCageMessage< NewsFeedRequest, NewsFeedResponse > req = 
			BirdCageService.News.GetNews( string.Empty, "en" );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Got News: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
				foreach (var item in req.Response.News) 
				{
					Debug.Log(item.title);
					Debug.Log(item.body);
					Debug.Log(item.description);
					Debug.Log(item.releaseDate);
					Debug.Log(item.language);
				}
			}
			else
			{
				Debug.Log("Failed to request news: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void GetProgressButton()
	{
		BirdCageMessage< GetUserProgressRequest, GetUserProgressResponse > req = 
			BirdCageService.Progress.GetProgress();
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			if( req.Result== WebResult.SUCCESS )
			{
				Debug.Log("Successfully Got Progress: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
				// Progress is nested: Response.Progress holds both the progress text and its
				// timestamp.
				Debug.Log(req.Response.Progress.Progress);
				Debug.Log(req.Response.Progress.Timestamp);
			}
			else
			{
				Debug.Log("Failed to request progress: "+req.Result+" - "+req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}

	private void PushProgressButton()
	{
		BirdCageMessage< PushProgessRequest, BirdCageWebResponse > req = 
			BirdCageService.Progress.PushProgess( "You have reached Level 999" );
		req.OnResponseRecieved += (IWebMessage msg, string error) => 
		{
			Debug.Log( req.Response.m_resultCode + " - " + req.Response.m_message );
		};
		req.Execute();
	}

	private void GetLogButton()
	{
		// Both arguments are left null.
		BirdCageMessage<GetLogRequest, GetLogResponse> req =
			BirdCageService.Log.GetLog(null, null);
		req.OnResponseRecieved += (IWebMessage msg, string error) =>
		{
			if (req.Result == WebResult.SUCCESS)
			{
				// Count() is the LINQ extension from System.Linq, so Logs only needs to be
				// enumerable.
				Debug.Log("Successfully Got Logs: "
					+ req.Response.Logs.Count() + " Logs"
				);
			}
			else
			{
				Debug.Log("Failed to Get Logs: " + req.Result + " - " + req.Response.m_resultCode + " - " + req.Response.m_message);
			}
		};
		req.Execute();
	}
	private void PushLogButton()
	{
		// Pushes a fixed log message together with an author name.
		BirdCageMessage<pushLogRequest, BirdCageWebResponse> req =
			BirdCageService.Log.PushLog(
				"I have pushed a log", 
				"LogAuthor"
			);
		req.OnResponseRecieved += (IWebMessage msg, string error) =>
		{
			// Logs the result without checking Result, like the other push handlers.
			Debug.Log(req.Response.m_resultCode + " - " + req.Response.m_message);
		};
		req.Execute();
	}
}
