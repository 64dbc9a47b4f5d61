using System;

/// <summary>
/// The session every backend request sends, and the last login, which ReAuthorise repeats when the
/// session has expired.
/// </summary>
public static class BirdCageCredentials
{
	public static string UserID { get; set; }

	public static string Token { get; set; }

	public static Func<BirdCageMessage<LoginRequest, LoginRequestResponse>> LastLogin { get; set; }

	/// <summary>
	/// Logs in again with the last login's credentials and stores the new session on success.
	/// </summary>
	public static BirdCageMessage<LoginRequest, LoginRequestResponse> ReAuthorise()
	{
		BirdCageMessage<LoginRequest, LoginRequestResponse> req = LastLogin != null ? LastLogin() : BirdCage.BirdCageService.User.Login(null, null, null, null);
		req.OnResponseRecieved += (IWebMessage msg, string error) =>
		{
			if (req.Result == WebResult.SUCCESS)
			{
				UserID = req.Response.User.UserID;
				Token = req.Response.User.UserGameSessionToken;
			}
		};
		req.Execute();
		return req;
	}
}
