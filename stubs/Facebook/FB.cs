// Stand-in for the Facebook SDK (sign-in is a host service, not rebuilt): Init completes at once,
// Login signs in one local user, API answers the friends query with that user's friends (none).
public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isGameShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	const string LocalUserId = "100000000000042";

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get { return IsLoggedIn ? LocalUserId : ""; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		IsInitialized = true;
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		IsLoggedIn = true;
		callback(new FBResult("{\"user_id\":\"" + LocalUserId + "\"}", null));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
	}

	public static void API(string query, FacebookDelegate callback)
	{
		callback(IsLoggedIn ? new FBResult("{\"data\":[]}", null) : new FBResult(null, "not logged in"));
	}
}
