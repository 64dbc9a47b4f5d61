/*
 * Init must run first: it sets the service URL and game ID and turns the use flag on, and
 * DisableBirdcage turns off both flags. Login sends a login, and on any result other than success
 * it sends a sign-up followed by a second login that depends on it. In both cases LoggedIn records
 * whether the user is in and stores the session credentials. RetrieveFacebookFriends refills the
 * shared friend ID list from the friends query.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using BirdCage;

/// <summary>
/// The game's use of the backend: a login for the Facebook user (signing the user up first when
/// the backend does not know it yet) and the user's Facebook friends.
/// </summary>
public static class BirdcageManager
{
	public delegate void OnLoginDelegate(bool succeed);

	static bool s_UseBirdcage;
	static bool s_LoggedIn;
	static List<string> s_FacebookFriendIDs = new List<string>();

	public static void Init(string url, string gameId)
	{
		BirdCageService.BirdCageURL = url;
		BirdCageService.GameID = gameId;
		s_UseBirdcage = true;
	}

	public static bool UseBirdcage()
	{
		return s_UseBirdcage;
	}

	public static bool IsUserLoggedIn()
	{
		return s_LoggedIn;
	}

	public static void DisableBirdcage()
	{
		s_UseBirdcage = false;
		s_LoggedIn = false;
	}

	public static void Login(string userName, string userId, string facebookUserId, string deviceId, OnLoginDelegate callback)
	{
		BirdCageMessage<LoginRequest, LoginRequestResponse> login = BirdCageService.User.Login(userName, userId, facebookUserId, deviceId);
		login.OnResponseRecieved += (IWebMessage msg, string error) =>
		{
			if (login.Result == WebResult.SUCCESS)
			{
				LoggedIn(login, callback);
				return;
			}
			// The sign-up builds its e-mail address from the user name, so users with the same
			// name share one address.
			BirdCageMessage<SignUpRequest, BirdCageWebResponse> signUp = BirdCageService.User.SignUp(userName, userName + "@players.invalid", userId, 0);
			BirdCageMessage<LoginRequest, LoginRequestResponse> retry = BirdCageService.User.Login(userName, userId, facebookUserId, deviceId);
			retry.AddDependency(signUp);
			// The second login's result goes straight to LoggedIn, success or not, and no further
			// attempt is made.
			retry.OnResponseRecieved += (IWebMessage retryMsg, string retryError) => LoggedIn(retry, callback);
			retry.Execute();
		};
		login.Execute();
	}

	static void LoggedIn(BirdCageMessage<LoginRequest, LoginRequestResponse> login, OnLoginDelegate callback)
	{
		// On failure the stored credentials stay as they were; only the flag drops to false.
		s_LoggedIn = login.Result == WebResult.SUCCESS;
		if (s_LoggedIn)
		{
			BirdCageCredentials.UserID = login.Response.User.UserID;
			BirdCageCredentials.Token = login.Response.User.UserGameSessionToken;
		}
		callback(s_LoggedIn);
	}

	public static void RetrieveFacebookFriends()
	{
		FB.API("/me/friends", (FBResult result) =>
		{
			// The list is cleared before the result is checked, so an error reply leaves it empty
			// rather than holding the previous friends.
			s_FacebookFriendIDs.Clear();
			if (result.Error == null)
			{
				// Each element of the reply's "data" array gives one ID through its "id" field.
				foreach (JsonNode friend in JsonNode.Parse(result.Text)["data"].AsArray())
				{
					s_FacebookFriendIDs.Add((string)friend["id"]);
				}
			}
			Debug.Log("Facebook friends: " + s_FacebookFriendIDs.Count);
		});
	}
}
