/*
 * Exercises the BirdCage backend end to end. Most tests load the bcuitest scene, press its GUI
 * buttons by label through TestHost.Click and check the console text that call returns. Others
 * build BirdCageService messages directly, call Execute, then Host.Settle(5), and only then read
 * Result or the handler's error. Some tests change shared statics (Scenes.Backend.TokenLifetime,
 * BirdCageService.BirdCageURL) before acting. Requests go through the WWW stub, so a failed
 * connection reaches a message as the exception text in error, with no "STATUS" entry in the
 * headers.
 */
using System.Text.RegularExpressions;
using BirdCage;
using UnityEngine;
using Xunit;

public class BackendTests
{
	/// <summary>
	/// xUnit builds a new instance for every fact, so the scene is loaded again before each test.
	/// </summary>
	public BackendTests()
	{
		TestHost.Load("bcuitest");
	}

	[Fact]
	public void UserButtonsWorkAndASecondSignUpIsRefused()
	{
		// The second "Sign Up" sends the same user name again, and the test expects the refusal
		// with code 101 for tester123.
		string output = TestHost.Click("Sign Up", "Login", "Sign Up", "Rapid Login", "Password Reset", "Resend Email", "Logout");
		Assert.Contains("Successfully Signed up0", output);
		Assert.Contains("Successfully Logged in: SUCCESS", output);
		Assert.Contains("Failed to Sign up101 - the user name tester123 is already taken", output);
		Assert.Contains("Rapid Logged in: SUCCESS", output);
		Assert.Contains("Successfully Reset Password: SUCCESS", output);
		Assert.Contains("Successfully Sent Verification Email: SUCCESS", output);
		Assert.Contains("Successfully Logged out: SUCCESS", output);
		// After Logout the stored token is expected to be the empty string, not null.
		Assert.Equal("", BirdCageCredentials.Token);
	}

	[Fact]
	public void ContentIsPushedListedAndDeletedById()
	{
		string output = TestHost.Click("Sign Up", "Login", "Push Content", "Push Content", "Get Content", "Delete Content");
		// Two pushes give two logged content items. The button's delete fails with code 106, while
		// a delete by an explicit id later succeeds.
		Assert.Equal(2, Regex.Matches(output, "This is Added Content").Count);
		Assert.Contains("Failed to Delete Content: FAILED - 106", output);

		// Regex.Match takes the first "content stored as" line, so the id is that of the first
		// pushed item. Deleting it leaves one of the two items.
		string id = Regex.Match(output, "content stored as (\\S+)").Groups[1].Value;
		BirdCageMessage<DeleteContentRequest, BirdCageWebResponse> delete = BirdCageService.Content.DeleteContent(id);
		delete.Execute();
		Host.Settle(5);
		Assert.Equal(WebResult.SUCCESS, delete.Result);
		Assert.Contains("1 content items", TestHost.Click("Get Content"));
	}

	[Fact]
	public void CurrencyAndScoresAreStoredAndRead()
	{
		string output = TestHost.Click("Sign Up", "Login", "push currency", "get currency", "push Score", "get Score");
		// The value 20003 read back through "get currency" must also appear as its own log line.
		Assert.Contains("Successfully Got Currency: SUCCESS - 0 - currency: 20003", output);
		Assert.Contains("[Log] 20003", output);
		Assert.Contains("Successfully Got Score: SUCCESS - 0 - 1 scores; tester123 6", output);
	}

	[Fact]
	public void TheScoreOfAListedFacebookUserIsReturned()
	{
		// The messages run one at a time, each settled before the next, so the sign-up has
		// finished before the login and the login before the score push. The second user ends with
		// score 9.
		foreach (IWebMessage message in new IWebMessage[] { BirdCageService.User.SignUp("friend", "friend@mail.example", "pw", 0),
			BirdCageService.User.Login("friend", "pw", "100000000000001", null), BirdCageService.Score.PushScore(9, null, null) })
		{
			message.Execute();
			Host.Settle(5);
		}
		// Both users' scores are expected in one listing, friend 9 before tester123 6.
		Assert.Contains("2 scores; friend 9; tester123 6", TestHost.Click("Sign Up", "Login", "push Score", "get Score"));
	}

	[Fact]
	public void ProgressLogsNewsAndGameStatsAreStoredAndRead()
	{
		string output = TestHost.Click("Sign Up", "Login", "Push Progress", "Get Progress", "Push Logs", "Push Logs", "Get Logs",
			"Request News", "Push Game Stats", "Push Game Stats", "Get Game Stats");
		Assert.Contains("[Log] You have reached Level 999", output);
		Assert.Matches("\\[Log\\] \\d{4}-\\d\\d-\\d\\dT", output);
		Assert.Contains("Successfully Got Logs: 2 Logs", output);
		Assert.Contains("Successfully Got News: SUCCESS - 0 - 2 news items", output);
		Assert.Contains("[Log] Bridges open", output);
		Assert.Contains("[Log] Rats\n[Log] 6", output.Replace("\r", ""));
	}

	[Fact]
	public void AnExpiredTokenRenewsOnceAndTheRequestIsSentAgain()
	{
		// A zero lifetime makes the token issued at login expire at once. The lifetime is set back
		// to one hour before the push, so the renewed token stays valid for the resent request.
		Scenes.Backend.TokenLifetime = System.TimeSpan.Zero;
		TestHost.Click("Sign Up", "Login");
		string oldToken = BirdCageCredentials.Token;
		BirdCageMessage<SetUserCurrencyRequest, GetUserCurrencyResponse> push = BirdCageService.Currency.PushCurrency(42);
		int notified = 0;
		push.OnResponseRecieved += (msg, error) => notified++;
		Scenes.Backend.TokenLifetime = System.TimeSpan.FromHours(1);
		push.Execute();
		// The first settle is for the renewal and the second for the request sent again. The
		// handler must still fire only once, for the final reply.
		Host.Settle(5);
		Host.Settle(5);
		Assert.Equal(1, notified);
		Assert.Equal(WebResult.SUCCESS, push.Result);
		Assert.NotEqual(oldToken, BirdCageCredentials.Token);
		Assert.Contains("currency: 42", TestHost.Click("get currency"));
	}

	[Fact]
	public void AReplyWithoutAStatusLineFailsWithTheDispatchError()
	{
		// The URL points at a port from BirdCageServer.FreePort(), and the test expects the
		// connection to be refused. No status line is ever read, so the failure text comes from
		// the exception.
		BirdCageService.BirdCageURL = "http://127.0.0.1:" + BirdCageServer.FreePort() + "/api/v3/";
		BirdCageMessage<GetContentRequest, GetContentResponse> get = BirdCageService.Content.GetContent();
		string received = null;
		get.OnResponseRecieved += (msg, error) => received = error;
		get.Execute();
		Host.Settle(5);
		Assert.Equal(WebResult.FAILED, get.Result);
		Assert.Contains("refused", received);
	}
}
