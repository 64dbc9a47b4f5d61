/*
 * Builds unsent backend messages. Each call packs its arguments into a fresh request of its own
 * type as alternating key/value pairs. It pairs that request with an empty response and targets
 * BirdCageURL plus a fixed path. The game id and session are added only when the request's
 * parameters are generated. Both login calls record how to repeat themselves in
 * BirdCageCredentials.LastLogin, which ReAuthorise replays once the session expires. BirdCageURL
 * is read when a message is constructed, so it must be set before any call here.
 */
using System.Collections.Generic;

namespace BirdCage
{
	/// <summary>
	/// The game backend's calls, by group; each returns an unsent message for the caller to execute.
	/// </summary>
	public static class BirdCageService
	{
		public static string BirdCageURL { get; set; }

		/// <summary>
		/// Read when parameters are generated rather than when a message is built, so changing it
		/// affects messages not yet sent.
		/// </summary>
		public static string GameID { get; set; }

		/// <summary>
		/// The users that a score request asks about, by backend user id, Facebook id or device id.
		/// </summary>
		public static List<UserInfo> CompileUserList(List<string> userIDs, List<string> facebookIDs, List<string> deviceIDs)
		{
			// Lists users in the order backend ids, Facebook ids, device ids. A null list adds
			// nothing, so (["a"], null, ["d"]) gives user a, then device d.
			List<UserInfo> users = new List<UserInfo>();
			AddUsers(users, "user", userIDs);
			AddUsers(users, "facebook", facebookIDs);
			AddUsers(users, "device", deviceIDs);
			return users;
		}

		static void AddUsers(List<UserInfo> users, string type, List<string> ids)
		{
			if (ids != null)
			{
				foreach (string id in ids)
				{
					users.Add(new UserInfo { type = type, id = id });
				}
			}
		}

		/// <summary>
		/// The arguments alternate key, value. Each key must be a string or the cast throws, and a
		/// later duplicate key overwrites the earlier value through Set.
		/// </summary>
		static BirdCageMessage<RequestType, ResponseType> Message<RequestType, ResponseType>(string path, WebMethod method, params object[] keysAndValues)
			where RequestType : BirdCageRequest, new()
			where ResponseType : IWebResponse, new()
		{
			RequestType request = new RequestType();
			for (int i = 0; i < keysAndValues.Length; i += 2)
			{
				request.Set((string)keysAndValues[i], keysAndValues[i + 1]);
			}
			return new BirdCageMessage<RequestType, ResponseType>(request, new ResponseType(), path, method);
		}

		public static class User
		{
			public static BirdCageMessage<SignUpRequest, BirdCageWebResponse> SignUp(string userName, string email, string password, int emailOptIn)
			{
				return Message<SignUpRequest, BirdCageWebResponse>("user/signup", WebMethod.POST, "userName", userName, "email", email, "password", password, "emailOptIn", emailOptIn);
			}

			public static BirdCageMessage<LoginRequest, LoginRequestResponse> Login(string userName, string password, string facebookID, string deviceID)
			{
				// Stores a closure over these arguments so ReAuthorise can rebuild the same login.
				// Running that closure calls Login again, which stores an equivalent closure.
				BirdCageCredentials.LastLogin = () => Login(userName, password, facebookID, deviceID);
				return Message<LoginRequest, LoginRequestResponse>("user/login", WebMethod.POST, "userName", userName, "password", password, "facebookID", facebookID, "deviceID", deviceID);
			}

			public static BirdCageMessage<LoginRequest, LoginRequestResponse> RapidLogin(string rapidID, string rapidKey)
			{
				// Replaces any password or Facebook login as the one that ReAuthorise repeats.
				BirdCageCredentials.LastLogin = () => RapidLogin(rapidID, rapidKey);
				return Message<LoginRequest, LoginRequestResponse>("user/rapidlogin", WebMethod.POST, "rapidID", rapidID, "rapidKey", rapidKey);
			}

			public static BirdCageMessage<LogoutRequest, LogoutRequestResponse> Logout()
			{
				// Sends no values of its own, only the game id and session that every request
				// adds.
				return Message<LogoutRequest, LogoutRequestResponse>("user/logout", WebMethod.POST);
			}

			public static BirdCageMessage<PasswordResetRequest, PasswordResetRequestResponse> PasswordReset(string email)
			{
				return Message<PasswordResetRequest, PasswordResetRequestResponse>("user/passwordreset", WebMethod.POST, "email", email);
			}

			public static BirdCageMessage<ResendVerificationEmailRequest, ResendVerificationEmailRequestResponse> ResendVerificationEmail(string email)
			{
				return Message<ResendVerificationEmailRequest, ResendVerificationEmailRequestResponse>("user/resendverification", WebMethod.POST, "email", email);
			}
		}

		public static class Content
		{
			public static BirdCageMessage<GetContentRequest, GetContentResponse> GetContent()
			{
				return Message<GetContentRequest, GetContentResponse>("content/get", WebMethod.GET);
			}

			public static BirdCageMessage<SetContentRequest, BirdCageWebResponse> PushContent(string content, int contentType)
			{
				return Message<SetContentRequest, BirdCageWebResponse>("content/push", WebMethod.POST, "content", content, "contentType", contentType);
			}

			public static BirdCageMessage<DeleteContentRequest, BirdCageWebResponse> DeleteContent(string contentID)
			{
				return Message<DeleteContentRequest, BirdCageWebResponse>("content/delete", WebMethod.POST, "contentID", contentID);
			}
		}

		public static class GameStat
		{
			public static BirdCageMessage<GetGameStatRequest, GetGameStatResponse> GetGameStats()
			{
				return Message<GetGameStatRequest, GetGameStatResponse>("gamestat/get", WebMethod.GET);
			}

			public static BirdCageMessage<SetGameStatRequest, BirdCageWebResponse> PushGameStats(string statName, int value)
			{
				return Message<SetGameStatRequest, BirdCageWebResponse>("gamestat/push", WebMethod.POST, "statName", statName, "value", value);
			}
		}

		public static class Currency
		{
			public static BirdCageMessage<GetUserCurrencyRequest, GetUserCurrencyResponse> GetCurrency()
			{
				return Message<GetUserCurrencyRequest, GetUserCurrencyResponse>("currency/get", WebMethod.GET);
			}

			public static BirdCageMessage<SetUserCurrencyRequest, GetUserCurrencyResponse> PushCurrency(int value)
			{
				// Answers with the same response type as GetCurrency, so a push returns the
				// updated currency.
				return Message<SetUserCurrencyRequest, GetUserCurrencyResponse>("currency/push", WebMethod.POST, "value", value);
			}
		}

		public static class Score
		{
			public static BirdCageMessage<GetScoresRequest, GetScoresResponse> GetScores(List<UserInfo> users, string leaderboard, string from, string to, int offset, int count, bool includeCurrentUser)
			{
				// The whole user list from CompileUserList is set as a single parameter value. The
				// paging values and date bounds are passed as given.
				return Message<GetScoresRequest, GetScoresResponse>("score/get", WebMethod.POST, "users", users, "leaderboard", leaderboard, "from", from, "to", to, "offset", offset, "count", count, "includeCurrentUser", includeCurrentUser);
			}

			public static BirdCageMessage<PushScoreRequest, BirdCageWebResponse> PushScore(int score, string leaderboard, string metadata)
			{
				return Message<PushScoreRequest, BirdCageWebResponse>("score/push", WebMethod.POST, "score", score, "leaderboard", leaderboard, "metadata", metadata);
			}
		}

		public static class News
		{
			public static BirdCageMessage<NewsFeedRequest, NewsFeedResponse> GetNews(string since, string language)
			{
				return Message<NewsFeedRequest, NewsFeedResponse>("news/get", WebMethod.GET, "since", since, "language", language);
			}
		}

		public static class Progress
		{
			public static BirdCageMessage<GetUserProgressRequest, GetUserProgressResponse> GetProgress()
			{
				return Message<GetUserProgressRequest, GetUserProgressResponse>("progress/get", WebMethod.GET);
			}

			public static BirdCageMessage<PushProgessRequest, BirdCageWebResponse> PushProgess(string progress)
			{
				return Message<PushProgessRequest, BirdCageWebResponse>("progress/push", WebMethod.POST, "progress", progress);
			}
		}

		public static class Log
		{
			public static BirdCageMessage<GetLogRequest, GetLogResponse> GetLog(string author, string since)
			{
				return Message<GetLogRequest, GetLogResponse>("log/get", WebMethod.GET, "author", author, "since", since);
			}

			public static BirdCageMessage<pushLogRequest, BirdCageWebResponse> PushLog(string message, string author)
			{
				return Message<pushLogRequest, BirdCageWebResponse>("log/push", WebMethod.POST, "message", message, "author", author);
			}
		}
	}
}
