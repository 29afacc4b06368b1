/*
 * Tests the menu scene as a player uses it. Most tests feed a separate host run a script of waits,
 * taps and shows, with an optional save folder and environment values, and then check the text the
 * run prints after a given script step. Runs that share a save folder see what earlier runs saved.
 * The purchase test instead starts the scene in this process, steps frames itself and puts the
 * saved purchase flag back when it ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static HostRun;

/// <summary>
/// SceneMenu runs from the host as a user plays it: start and main menu, options hatch, online play, buying
/// the full game and the LEDs.
/// </summary>
public class MenuTests
{
	[Fact]
	public void StartShowsHighscoreMusicAndRatingPromptEveryTenthStart()
	{
		// One save folder serves all three runs, so each start reads the stats and data the
		// previous run saved.
		string dir = HostRun.NewSaveDir();
		string first = HostRun.Run("wait 0.5\nshow txtHighscore", dir);
		Assert.Contains("AUDIO amb volume=0.5 pitch=1", first);
		Assert.Contains("txtHighscore active=True pos=(0, 220, 0) text=\"Highscore\"", first);
		Assert.DoesNotContain("RateThisGamePanel Show", first);

		// the ninth counted start and a best offline score, as a finished game saves them
		string stats = Path.Combine(dir, "gamestats.xml");
		// The edit only takes if the first run saved exactly these default values; otherwise the
		// file is left as it was and the tenth-start checks fail.
		File.WriteAllText(stats, File.ReadAllText(stats)
			.Replace("<iHighestScoreOffline_LT>0<", "<iHighestScoreOffline_LT>1234567<")
			.Replace("<iGamePlayCountRating_LT>1<", "<iGamePlayCountRating_LT>9<"));
		// With the saved count set to 9, this start counts as the tenth and shows the rating
		// panel. Tapping btnNever hides the panel and saves bNeverCallRateAgain.
		string tenth = HostRun.Run("wait 0.5\nshow MainMenu\ntap btnNever\nwait 0.2\nshow goRatePainel", dir);
		Assert.Contains("RateThisGamePanel Show", tenth);
		string menu = After(tenth, "show MainMenu");
		// The saved best of 1234567 is shown with dots as thousand separators.
		Assert.Contains("text=\"1.234.567\"", menu);
		Assert.Contains("goRatePainel active=True", menu);
		Assert.Contains("txtRate active=True pos=(0, 120, 0) text=\"DO YOU LIKE THIS\\nGAME? PLEASE RATE\\nIT\"", menu);
		Assert.Contains("FLURRY LogEvent Home - Rate Never Click", tenth);
		Assert.Contains("goRatePainel active=False", After(tenth, "show goRatePainel"));
		Assert.Contains("<bNeverCallRateAgain>true</bNeverCallRateAgain>", File.ReadAllText(Path.Combine(dir, "gamedata.xml")));

		// the count is ten again (this start was not saved), but "never" holds
		string next = HostRun.Run("wait 0.5", dir);
		// The third run starts from the same folder and shows no prompt even though the count is
		// ten again.
		Assert.DoesNotContain("RateThisGamePanel Show", next);
	}

	[Fact]
	public void ConfigToggleOpensAndClosesTheHatch()
	{
		// btnConfig is tapped twice with a one-second wait after each tap. Index 1 in After
		// selects the second show of each object, taken after the hatch has closed.
		string output = HostRun.Run("wait 0.5\ntap btnConfig\nwait 1\nshow goHatch\nshow goOptions\ntap btnConfig\nwait 1\nshow goHatch\nshow goOptions");
		Assert.Contains("goHatch active=True pos=(0, 396, -100)", After(output, "show goHatch"));
		Assert.Contains("goOptions active=True", After(output, "show goOptions"));
		Assert.Contains("goHatch active=True pos=(0, 2.2, -100)", After(output, "show goHatch", 1));
		Assert.Contains("goOptions active=False", After(output, "show goOptions", 1));
	}

	/// <summary>
	/// Writes the sign-in file only when signIn is true; otherwise the environment still names a
	/// path that was never written. The first profile is the player and the other four are friends.
	/// The returned pairs become the run's environment.
	/// </summary>
	static Dictionary<string, string> Online(string dir, string url, bool signIn = true)
	{
		string profiles = Path.Combine(dir, "profiles.txt");
		if (signIn)
			File.WriteAllText(profiles, "p1,Player One\nf1,Ana\nf2,Bruno\nf3,Carla\nf4,Davi\n");
		return new Dictionary<string, string> { { "FACEBOOK_PROFILES", profiles }, { "SCORE_SERVER_URL", url } };
	}

	[Fact]
	public void PlayOnlineRanksFriendsLogsOutAndPlays()
	{
		// The server is disposed at the end of the block. Only f2 and f4 have scores before the
		// run starts.
		using (HostRun.ScoreServer server = new HostRun.ScoreServer())
		{
			server.Post("f2", 5000);
			server.Post("f4", 12000);
			string dir = HostRun.NewSaveDir();
			string output = HostRun.Run(
				"wait 0.5\ntap btnPlayOnline\nshow Glass\nwait 2\nshow MainMenu\n" +
				// back to the menu and in again without a logout: the same list, the menu not left locked
				"tap btnBack\nwait 1\ntap btnPlayOnline\nwait 2\nshow goItemsContainer\n" +
				"tap btnLogout\nwait 1.5\nshow MainMenu\nshow Glass\n" +
				"tap btnPlayOnline\nwait 2\nshow goItemsContainer\ntap btnPlay\nwait 0.5", dir, Online(dir, server.Url));
			Assert.Contains("transConnecting active=True", After(output, "show Glass"));

			string menu = After(output, "show MainMenu");
			Assert.Contains("MainMenu active=True pos=(0, -685, 0)", menu);
			// Scored friends come first, highest score first, and are ranked 1 and 2. The player
			// and the unscored friends follow in file order with empty score and rank.
			Assert.Equal(new[] { "Davi", "Bruno", "Player One", "Ana", "Carla" }, Texts(menu, "fntName"));
			Assert.Equal(new[] { "12000", "5000", "", "", "" }, Texts(menu, "fntScore"));
			Assert.Equal(new[] { "1", "2", "", "", "" }, Texts(menu, "fntRank"));
			Assert.Equal(3, Regex.Matches(menu, "goInvite active=True").Count);
			// A second entry without a logout must show the same names in the same order.
			Assert.Equal(Texts(menu, "fntName"), Texts(After(output, "show goItemsContainer"), "fntName"));

			string loggedOut = After(output, "show MainMenu", 1);
			Assert.Contains("MainMenu active=True pos=(0, 0, 0)", loggedOut);
			Assert.DoesNotContain("FriendRow", loggedOut);
			Assert.Contains("transLogo active=True pos=(0, 0, 0)", After(output, "show Glass", 1));
			// After the logout and a new sign-in the list is filled again with all five profiles.
			Assert.Equal(5, Texts(After(output, "show goItemsContainer", 1), "fntName").Length);

			// shown three times, the panel's play button loads the game once
			Assert.Single(Regex.Matches(output, "Home - Play Online - Play Click"));
			Assert.Contains("FLURRY LogEvent Gameplay True", After(output, "wait 0.5", 1));
		}
	}

	[Fact]
	public void PlayOnlineWithoutServerOrSignIn()
	{
		// server stopped: the request fails as a timeout does, no list, the menu unlocked
		string dir = HostRun.NewSaveDir();
		// Nothing listens on port 9 at this address, so the score request fails.
		string output = HostRun.Run("wait 0.5\ntap btnPlayOnline\nwait 2\nshow goItemsContainer\nshow Glass\nshow goLock", dir, Online(dir, "http://127.0.0.1:9/"));
		Assert.DoesNotContain("FriendRow", After(output, "show goItemsContainer"));
		Assert.Contains("transConnectFailed active=True pos=(0, 0, 0)", After(output, "show Glass"));
		Assert.Contains("goLock active=False", After(output, "show goLock"));

		// no sign-in file: connection failed, the menu unlocked
		dir = HostRun.NewSaveDir();
		// signIn is false, so no profiles file exists and the Facebook login fails before any
		// score request is made.
		output = HostRun.Run("wait 0.5\ntap btnPlayOnline\nwait 1.5\nshow Glass\nshow goLock\ntap btnPlayOffline\nwait 0.5", dir, Online(dir, "http://127.0.0.1:9/", false));
		Assert.Contains("Facebook login failed", output);
		Assert.Contains("transConnectFailed active=True pos=(0, 0, 0)", After(output, "show Glass"));
		Assert.Contains("goLock active=False", After(output, "show goLock"));
		Assert.Contains("FLURRY LogEvent Home - Play Offline Click", output);
	}

	[Fact]
	public void BuyIsUnpaidAndRestoreFails()
	{
		string dir = HostRun.NewSaveDir();
		string output = HostRun.Run("wait 0.5\ntap btnUnlockFullGame\nshow BuyBoxContainer\ntap btnBuy\nshow PurchasingDisplay\nwait 3.5\ntap btnRestore\nshow PurchasingDisplay", dir);
		Assert.Contains("BuyBoxContainer active=True", After(output, "show BuyBoxContainer"));
		string buy = After(output, "tap btnBuy");
		// The panel has to show its waiting state before the failed purchase is reported.
		Assert.True(buy.IndexOf("PurchasingDisplay Waiting") < buy.IndexOf("Purchase Android Failed: fullgame"), buy);
		Assert.Contains("goError active=True", After(output, "show PurchasingDisplay"));
		Assert.Contains("Restored failed", After(output, "tap btnRestore"));
		Assert.Contains("goError active=True", After(output, "show PurchasingDisplay", 1));
		Assert.Contains("<bGamePurchased>false</bGamePurchased>", File.ReadAllText(Path.Combine(dir, "gamedata.xml")));

		// A restart from the same folder still offers the unlock button and starts the ads.
		string restart = HostRun.Run("wait 0.5\nshow btnUnlockFullGame", dir);
		Assert.Contains("btnUnlockFullGame active=True", restart);
		Assert.Contains("MOBCLIX Init", restart);
	}

	[Fact]
	public void LedsBlinkInSequence()
	{
		// seed 1 fixes the random sequence, so the LED order and the five led_on sounds within two
		// seconds repeat from run to run.
		string output = HostRun.Run("seed 1\nwait 2\nshow Leds");
		// ticks every 0.3 s: the four LEDs go off one by one, a tick resets, the first comes on again
		Assert.Equal(5, Regex.Matches(After(output, "wait 2"), "AUDIO led_on ").Count);
		string leds = After(output, "show Leds");
		Assert.Contains("led1 active=True", leds);
		Assert.Contains("led2 active=False", leds);
		Assert.Contains("led4 active=False", leds);
	}
}

/// <summary>The paid purchase: only a test's own call of the billing manager makes it succeed.</summary>
[Collection("InProcess")]
public class MenuPurchaseTests
{
	/// <summary>
	/// Presses at the target's screen point through the menu camera for one frame, then releases
	/// for one frame, so the scene sees a press followed by a release.
	/// </summary>
	static void Tap(GameObject target)
	{
		Vector3 p = MainMenuController.instance.mainCamera.WorldToScreenPoint(target.transform.position);
		Input.SetMouse(p.x, p.y, true);
		Frames.Step();
		Input.SetMouse(p.x, p.y, false);
		Frames.Step();
	}

	[Fact]
	public void PaidCallUnlocksSavesAndNextStartHasNoUnlockButtonNorAds()
	{
		// Runs in this process. The InProcess collection keeps this test from running alongside
		// others that share the same static singletons.
		Frames.Start("SceneMenu");
		Frames.Run(0.2f);
		try
		{
			// Clears any purchase left by earlier in-process work so the unlock button is offered.
			GameData.instance.bGamePurchased = false;
			Tap(MainMenuController.instance.btnUnlockFullGame.gameObject);
			BuyBoxContainer buyBox = MainMenuController.instance.buyBoxContainer;
			Assert.True(buyBox.gameObject.active);

			// A success for any other product id must leave the game unpurchased.
			IABAndroidManager.purchaseSucceeded("some.other.product");
			Assert.False(GameData.instance.bGamePurchased);

			IABAndroidManager.purchaseSucceeded("fullgame");
			Assert.True(GameData.instance.bGamePurchased);
			Assert.True(PurchasingDisplay.instance.goSuccess.active);
			Assert.False(buyBox.gameObject.active);
			// The save is written to the real persistent data path, which is why the finally block
			// resets the flag and saves again.
			string data = Path.Combine(Application.persistentDataPath, "gamedata.xml");
			Assert.Contains("<bGamePurchased>true</bGamePurchased>", File.ReadAllText(data));

			// the next start, from that save
			string dir = HostRun.NewSaveDir();
			// Both save files are copied so the host run starts from this purchase save with
			// matching stats.
			File.Copy(data, Path.Combine(dir, "gamedata.xml"));
			File.Copy(Path.Combine(Application.persistentDataPath, "gamestats.xml"), Path.Combine(dir, "gamestats.xml"));
			string output = HostRun.Run("wait 0.5\nshow btnUnlockFullGame", dir);
			Assert.Contains("btnUnlockFullGame active=False", output);
			Assert.DoesNotContain("MOBCLIX", output);
		}
		finally
		{
			GameData.instance.bGamePurchased = false;
			GameData.instance.Save();
		}
	}
}
