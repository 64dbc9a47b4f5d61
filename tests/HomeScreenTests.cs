/*
 * Drives the home scene through TestHost and checks both the text dump from Host.Show and static
 * game state such as GameApplication, FB and BirdcageManager. The constructor loads the scene for
 * each test, and TestHost.Load first resets the host, logs Facebook out, disables Birdcage and
 * starts a new backend. Tests then touch named textures, press keys and advance time with
 * Host.Run, asserting on what each step printed.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HomeScreenTests
{
	/// <summary>
	/// Holds the console output captured while the scene loaded and ran its first 0.1 s; startup
	/// logs can only be checked here, because later captures see only their own steps.
	/// </summary>
	readonly string m_StartOutput;

	public HomeScreenTests()
	{
		// xUnit builds a new instance for every test, so every test starts from this fresh load.
		m_StartOutput = TestHost.Load("home");
	}

	[Fact]
	public void AtStartTheButtonsAndBonusesShowTheStoreListsItsProductsAndFacebookIsInitialised()
	{
		string screen = Host.Show();
		Assert.Contains("[texture] StartGame", screen);
		Assert.Contains("[text] FacebookBonus: +100 coins for connecting", screen);
		Assert.Contains("[text] LikeBonus: +50 coins for a like", screen);
		Assert.Equal(15, Regex.Matches(m_StartOutput, "Store product recorded").Count);
		Assert.Contains("OnInitComplete.. IsInitialized=True IsLoggedIn=False", m_StartOutput);
	}

	[Fact]
	public void StartGameShowsATipThenLoadsTheMapAfterAWaitFromItsLength()
	{
		TestHost.Touch("StartGame");
		string screen = Host.Show();
		Assert.DoesNotContain("[texture] StartGame", screen);
		string tip = Regex.Match(screen, "\\[text\\] LoadingPopup\\(Clone\\): (.+)").Groups[1].Value.TrimEnd();
		Assert.NotEqual("", tip);
		// Runs to 0.15 s before the wait derived from the tip length, so the home scene must still
		// be loaded; another 0.2 s passes the wait by 0.05 s. With a 3.0 s wait, for example, the
		// checks fall at 2.85 s and 3.05 s.
		Host.Run(GameApplication.GetTimeWasterOnLoadingScreen(tip.Length) - 0.15f);
		Assert.Equal("home", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("level", Application.loadedLevelName);
	}

	[Fact]
	public void SettingsToggleMusicSoundAndFacebookThenBackLetsTheBackKeyWorkAgain()
	{
		TestHost.Touch("Settings");
		Assert.Contains("Music home_music stopped", TestHost.Touch("Music"));
		Assert.False(GameApplication.IsMusicEnabled());
		Assert.Contains("Music home_music playing", TestHost.Touch("Music"));
		// A single Touch call presses both buttons with 0.1 s between them; FacebookToggle logs in
		// because the load started logged out.
		TestHost.Touch("Sound", "FacebookToggle");
		Assert.False(GameApplication.IsSFXEnabled());
		Assert.True(FB.IsLoggedIn);
		string screen = Host.Show();
		Assert.Contains("[text] Sound: Sound off", screen);
		Assert.Contains("[text] FacebookToggle: Disconnect Facebook", screen);

		// Escape while settings are open closes them instead of opening the quit prompt; joining
		// the key's output to the screen dump checks both in one assertion.
		Assert.DoesNotContain("QuitPrompt", TestHost.Key(KeyCode.Escape) + Host.Show());
		Assert.DoesNotContain("SettingsPopup", Host.Show());
		Host.Run(0.3f);
		TestHost.Key(KeyCode.Escape);
		Assert.Contains("QuitPrompt", Host.Show());
	}

	[Fact]
	public void CreditsPlayLineByLineThenReloadTheHomeScreenAndEscapeReloadsAtOnce()
	{
		TestHost.Touch("Settings", "Credits");
		// At 0.5 s only the first line is up, by 2.5 s the second appears, and by 6.5 s the
		// credits have ended and the home screen is back.
		Host.Run(0.5f);
		Assert.Contains("CreditLine1", Host.Show());
		Assert.DoesNotContain("CreditLine2", Host.Show());
		Host.Run(2.0f);
		Assert.Contains("CreditLine2", Host.Show());
		Assert.Contains("Music home_music playing", TestHost.Capture(() => Host.Run(4.0f)));
		Assert.Contains("[texture] StartGame", Host.Show());

		TestHost.Touch("Settings", "Credits");
		Assert.Contains("Music home_music playing", TestHost.Key(KeyCode.Escape));
		Assert.DoesNotContain("CreditLine", Host.Show());
	}

	[Fact]
	public void SpecialPassengersAndTheGooglePlayMenuOpenOnceAndCloseWhileEscapeLeavesTheQuitPromptShut()
	{
		TestHost.Touch("SpecialPassengers");
		Assert.Contains("SpecialPassengersScreen(Clone)", Host.Show());
		TestHost.Touch("PassengersBack");
		Assert.DoesNotContain("SpecialPassengersScreen", Host.Show());
		Host.Run(0.3f);
		TestHost.Touch("SpecialPassengers");
		TestHost.Key(KeyCode.Escape);
		Assert.DoesNotContain("SpecialPassengersScreen", Host.Show());
		Assert.DoesNotContain("QuitPrompt", Host.Show());

		Host.Run(0.3f);
		TestHost.Touch("GooglePlay");
		HomeScreen home = (HomeScreen)Object.FindObjectOfType(typeof(HomeScreen));
		// Calls the button's delegate directly with (0, null) instead of touching it, and checks
		// the handler's own output.
		Assert.Contains("InTouchGooglePlayConnectButton", TestHost.Capture(() => home.m_GooglePlayConnectButton.m_OnTouchedGUIDelegate(0, null)));
		Assert.Single(Regex.Matches(Host.Show(), "GooglePlayMenu"));
		TestHost.Touch("GooglePlayBack");
		Assert.DoesNotContain("GooglePlayMenu", Host.Show());
		Host.Run(0.3f);
		TestHost.Touch("GooglePlay");
		TestHost.Key(KeyCode.Escape);
		string screen = Host.Show();
		Assert.DoesNotContain("GooglePlayMenu", screen);
		Assert.DoesNotContain("QuitPrompt", screen);
	}

	[Fact]
	public void FacebookConnectPaysItsBonusOnceAndLogsIntoTheBackendAndDisconnectTurnsItOffAndBringsTheButtonBack()
	{
		Host.SetNet(false);
		TestHost.Touch("Facebook");
		Assert.False(FB.IsLoggedIn);
		Host.SetNet(true);

		TestHost.Touch("Facebook");
		Assert.True(FB.IsLoggedIn);
		// While the bonus is still being counted up, the shown coins sit between 1 and 99 and
		// CoinScore is still 0; after settling and another 0.5 s it reaches 100.
		int shown = int.Parse(Regex.Match(Host.Show(), "\\[text\\] Coins: (\\d+)").Groups[1].Value);
		Assert.InRange(shown, 1, 99);
		Assert.Equal(0, GameApplication.CoinScore);
		Host.Settle(5);
		Host.Run(0.5f);
		Assert.Equal(100, GameApplication.CoinScore);
		Assert.True(BirdcageManager.UseBirdcage());
		Assert.True(BirdcageManager.IsUserLoggedIn());

		// Disconnecting through settings turns Birdcage off; the FacebookBonus label stays hidden,
		// and connecting again leaves the score at 100.
		TestHost.Touch("Settings", "FacebookToggle", "SettingsBack");
		Assert.False(BirdcageManager.UseBirdcage());
		Assert.DoesNotContain("FacebookBonus", Host.Show());
		TestHost.Touch("Facebook");
		Assert.True(FB.IsLoggedIn);
		Host.Settle(5);
		Assert.Equal(100, GameApplication.CoinScore);
	}

	[Fact]
	public void TheLikePagePaysItsBonusOnceThenOpensThePage()
	{
		TestHost.Touch("LikePage");
		Assert.Contains("[OpenURL]", TestHost.Capture(() => Host.Run(1)));
		Assert.Equal(50, GameApplication.CoinScore);
		Assert.DoesNotContain("LikeBonus", Host.Show());
		// A second touch opens no page and pays nothing.
		Assert.DoesNotContain("[OpenURL]", TestHost.Touch("LikePage") + TestHost.Capture(() => Host.Run(1)));
		Assert.Equal(50, GameApplication.CoinScore);
	}

	[Fact]
	public void EscapeOpensTheQuitPromptWhichNoOrEscapeClosesAndYesQuits()
	{
		TestHost.Key(KeyCode.Escape);
		Assert.DoesNotContain("[texture] StartGame", Host.Show());
		TestHost.Touch("No");
		Assert.Contains("[texture] StartGame", Host.Show());
		// The first Escape opens the prompt and the second closes it.
		TestHost.Key(KeyCode.Escape);
		TestHost.Key(KeyCode.Escape);
		Assert.DoesNotContain("QuitPrompt", Host.Show());
		TestHost.Key(KeyCode.Escape);
		Assert.Contains("[Quit]", TestHost.Touch("Yes"));
		Assert.True(Host.QuitRequested);
	}
}
