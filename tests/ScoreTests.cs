using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BravaRel.Utils;
using Xunit;
using static HostRun;

/// <summary>
/// The score screen runs from the host as a user plays it: missions tracked and committed, rewards, the score
/// screen, saves and the online score. Mission progress comes from save files
/// written as test data; "seed 1" fixes the first cube, on which the taps below are known moves.
/// </summary>
public class ScoreTests
{
	const string Play = "seed 1\nwait 0.5\ntap btnPlayOffline\nwait 3\n";
	// two moves without a match (hold a piece, put it back elsewhere)
	const string TwoMoves = "tap 86 352\nwait 1\ntap 200 330\nwait 1\n";
	// four moves making one match of three: 300 points
	const string Match = "tap 46 232\nwait 1\ntap 260 247\nwait 1.5\ntap 113 382\nwait 1\ntap 273 247\nwait 2\n";
	static readonly int[] Tier1 = { 1, 5000, 15, 1, 6, 1, 200, 3, 50, 5, 30, 6, 70, 5, 50000, 55, 30, 50 };

	/// <summary>A save folder whose GameData (tutorial seen; monster types fixed, so no goal naming a type is
	/// met by chance) has the first `done` tier 1 goals completed, then the given (index, count) pairs.</summary>
	static string SaveDir(int done, params int[] pairs)
	{
		int[] counts = new int[Missions.TOTAL_OBJECTIVES];
		Array.Copy(Tier1, counts, done);
		for (int i = 0; i < pairs.Length; i += 2) counts[pairs[i]] = pairs[i + 1];
		string dir = HostRun.NewSaveDir();
		File.WriteAllText(Path.Combine(dir, "gamedata.xml"), "<GameData><fVersion>1</fVersion><bShowTutorial>false</bShowTutorial>" +
			"<arrLevel1CubeTypes>" + Ints(new[] { 1, 2, 1, 4, 6, 7, 3, 1, 2 }) + "</arrLevel1CubeTypes><arrMissions>" + Ints(counts) + "</arrMissions></GameData>");
		return dir;
	}

	static string Ints(int[] values)
	{
		return string.Concat(values.Select(v => "<int>" + v + "</int>"));
	}

	static string Saved(string dir, string file, string field)
	{
		return Regex.Match(File.ReadAllText(Path.Combine(dir, file)), "<" + field + ">([^<]*)</").Groups[1].Value;
	}

	static int[] SavedMissions(string dir)
	{
		string xml = File.ReadAllText(Path.Combine(dir, "gamedata.xml"));
		string list = Regex.Match(xml, "<arrMissions>(.*?)</arrMissions>", RegexOptions.Singleline).Groups[1].Value;
		return Regex.Matches(list, "<int>(-?\\d+)</int>").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	[Fact]
	public void MissionsBufferedInPlayCommitOnTheScoreScreenAndTierOneStops()
	{
		// the three current missions: 198 of 200 moves, 2 of 3 loads, 50 monsters in one game
		string dir = SaveDir(6, 6, 198, 7, 2);
		string output = Run(Play + "show fntObjectiveComplete\ntap btnPause\nwait 1\nshow missionsContainer\ntap btnPause\nwait 1\n" +
			TwoMoves + "show fntObjectiveComplete\nwait 72\nshow MissionContainer", dir);
		Assert.Contains("text=\"Load the Monsters 3 times\\n\"", After(output, "show fntObjectiveComplete"));
		Assert.Equal(new[] { "Make 200 Moves", "Load the Monsters 3 times", "Destroy 50 Monsters in one game" },
			Texts(After(output, "show missionsContainer"), "txtBullet\\d"));
		Assert.Contains("text=\"Make 200 Moves\\n\"", After(output, "show fntObjectiveComplete", 1));

		// buffered in play; the score screen ends the buffer and the rows make way for the next missions
		string score = output.Substring(output.IndexOf("LoadTargetScene: 2"));
		Assert.DoesNotContain(" - Completed", output.Substring(0, output.Length - score.Length));
		Assert.Contains("Missions - 1 - #6 - Make 200 Moves - Completed", score);
		Assert.Contains("Missions - 1 - #7 - Load the Monsters 3 times - Completed", score);
		string panel = After(output, "show MissionContainer");
		Assert.Equal(new[] { "Enter Fever Mode 5 times", "Make 30 matches with 5+ Monsters", "Destroy 50 Monsters in one game" }, Texts(panel, "txtBullet\\d"));
		Assert.Contains("goNew1 active=True", panel);
		Assert.Contains("goNew2 active=True", panel);
		Assert.DoesNotContain("AUDIO reward_display", score);
		Assert.Equal(new[] { 200, 3 }, SavedMissions(dir).Skip(6).Take(2));

		// the last goal of tier 1 without a purchase: the free-version alert after the reward
		dir = SaveDir(Missions.MISSIONS_PER_LEVEL, 7, 2);
		output = Run(Play + TwoMoves + "wait 82\nshow BulletsContainer", dir);
		score = output.Substring(output.IndexOf("Missions - 1 - #7 - Load the Monsters 3 times - Completed"));
		Assert.Contains("ShowFreeVersionAlert", score);
		Assert.Contains("FreeVersionAlert active=True pos=(0, 0, 0)", After(output, "show BulletsContainer"));
	}

	[Fact]
	public void EveryThirdMissionGivesARewardShownAndKept()
	{
		string dir = SaveDir(9, 7, 2);
		string output = Run(Play + TwoMoves + "wait 71\nshow MissionContainer\nwait 7\nshow BulletsContainer", dir);
		string reward = After(output, "show MissionContainer");
		Assert.Contains("AUDIO reward_display", output);
		Assert.Contains("fntRewardDescription active=True pos=(200, -20, 0) text=\"Fever time: 9 seconds\"", reward);
		Assert.Contains("fntMissionComplete active=True pos=(55, 40, 0)", reward);
		Assert.Equal("9", Saved(dir, "gamedata.xml", "iFeverTime"));
		// the reward leaves and the missions come back with the next one
		Assert.Equal(new[] { "Enter Fever Mode 5 times", "Make 30 matches with 5+ Monsters", "Make a single match with 6+ Monsters" },
			Texts(After(output, "show BulletsContainer"), "txtBullet\\d"));
	}

	[Fact]
	public void ScoreScreenCountsStatsAndScoreOpensMissionsAndLeaves()
	{
		string dir = SaveDir(0);
		string output = Run(Play + Match + "wait 55\nshow txtFinalScore\nshow dispMoves\nwait 5\nshow StatsContainer\nshow txtFinalScore\nshow MissionContainer\n" +
			"tap btnPlayAgain\nwait 3\n" + TwoMoves + "wait 63\nshow StatsContainer\ntap btnMainMenu\nwait 1", dir);
		Assert.Contains("Score =300, Total Moves=4", output);
		int counting = int.Parse(Texts(After(output, "show txtFinalScore"), "txtFinalScore")[0]);
		Assert.InRange(counting, 1, 299);
		Assert.Contains("goBest active=False", After(output, "show dispMoves"));

		string stats = After(output, "show StatsContainer");
		Assert.Equal(new[] { "1", "3", "0", "0", "0.0", "4", "3", "0", "0.0", "4.1" }, Texts(stats, "fntValue"));
		Assert.Equal(new[] { "True", "True", "False", "False", "False", "True", "True", "False", "False", "True" },
			Regex.Matches(stats, "goBest active=(\\w+)").Select(m => m.Groups[1].Value));
		Assert.Contains("sprBestDisplay active=True", stats);
		Assert.Contains("text=\"300\"", After(output, "show txtFinalScore", 1));
		Assert.Contains("MissionContainer active=True pos=(0, 134, -1)", After(output, "show MissionContainer"));
		Assert.Contains("LoadTargetScene: 1, ScenesController (ScenesController), SceneGameplay", output.Substring(output.IndexOf("> tap btnPlayAgain")));

		// a second, smaller game: no record, no marker
		stats = After(output, "show StatsContainer", 1);
		Assert.Equal("2", Texts(stats, "fntValue")[5]);
		Assert.DoesNotContain("goBest active=True", stats);
		Assert.Contains("LoadTargetScene: 0, ScenesController (ScenesController), SceneMenu", output.Substring(output.IndexOf("> tap btnMainMenu")));
	}

	[Fact]
	public void SavesComeBackOnTheNextStartAndOldVersionsReset()
	{
		string dir = SaveDir(6, 6, 198, 7, 2);
		// the last play yesterday (days since 1 January of year 1), and monsters destroyed by type so far
		int today = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerDay);
		File.WriteAllText(Path.Combine(dir, "gamestats.xml"), "<GameStats><iDaysInARow_LT>2</iDaysInARow_LT><iLastDayPlayed_LT>" + (today - 1) +
			"</iLastDayPlayed_LT><arrMonstersDestroyedByType>" + string.Concat(Enumerable.Range(1, 8).Select(n => "<Monsters>" + n + "</Monsters>")) + "</arrMonstersDestroyedByType></GameStats>");
		Run(Play + "tap btnPause\nwait 1\ntap btnSound\ntap btnPause\nwait 1\n" + Match + "wait 66", dir);
		Assert.Equal("3", Saved(dir, "gamestats.xml", "iDaysInARow_LT"));
		// the eight saved counts, the match's three added to its type's
		int[] byType = Regex.Matches(File.ReadAllText(Path.Combine(dir, "gamestats.xml")), "<Monsters>(\\d+)</Monsters>").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		Assert.Equal(8, byType.Length);
		Assert.Equal(36 + 3, byType.Sum());

		string output = Run("seed 1\nwait 0.5\nshow txtHighscore\ntap btnPlayOffline\nwait 3\ntap btnPause\nwait 1\nshow missionsContainer\ntap btnPause\nwait 1\n" +
			TwoMoves + "wait 68\nshow StatsContainer", dir);
		Assert.Contains("text=\"300\"", After(output, "show txtHighscore"));
		Assert.Contains("AUDIO tap volume=0 pitch=1", After(output, "tap btnPlayOffline"));
		Assert.Equal(new[] { "Destroy 50 Monsters in one game", "Enter Fever Mode 5 times", "Make 30 matches with 5+ Monsters" },
			Texts(After(output, "show missionsContainer"), "txtBullet\\d"));
		// the lifetime records came back: a smaller game sets none; a second start the same day keeps the streak
		Assert.DoesNotContain("goBest active=True", After(output, "show StatsContainer"));
		Assert.Equal("3", Saved(dir, "gamestats.xml", "iDaysInARow_LT"));

		// a save older than the last compatible version: fresh stats, and the next save carries the version
		dir = HostRun.NewSaveDir();
		File.WriteAllText(Path.Combine(dir, "gamedata.xml"), "<GameData><fVersion>0.9</fVersion><fMusicVolume>0.2</fMusicVolume></GameData>");
		File.WriteAllText(Path.Combine(dir, "gamestats.xml"), "<GameStats><iHighestScoreOffline_LT>5000</iHighestScoreOffline_LT></GameStats>");
		output = Run("wait 0.5\nshow txtHighscore", dir);
		Assert.Contains("GameStats: versao antiga removida: -1", output);
		Assert.Contains("text=\"Highscore\"", After(output, "show txtHighscore"));
		Assert.Contains("AUDIO amb volume=0.5", output);
		Assert.Equal("1", Saved(dir, "gamedata.xml", "fVersion"));
		Assert.Equal("0", Saved(dir, "gamestats.xml", "iHighestScoreOffline_LT"));
	}

	[Fact]
	public void OnlineScoreIsPostedAndThePlayerMovesUpPastBeatenFriends()
	{
		using (HostRun.ScoreServer server = new HostRun.ScoreServer())
		{
			server.Post("f2", 100);
			server.Post("f4", 12000);
			string dir = SaveDir(0);
			string profiles = Path.Combine(dir, "profiles.txt");
			File.WriteAllText(profiles, "p1,Player One\nf1,Ana\nf2,Bruno\nf3,Carla\nf4,Davi\n");
			string output = Run("wait 0.5\ntap btnPlayOnline\nwait 2\nseed 1\nwait 0.5\ntap btnPlay\nwait 3\n" + Match + "wait 57\nshow FriendContainer", dir,
				new Dictionary<string, string> { { "FACEBOOK_PROFILES", profiles }, { "SCORE_SERVER_URL", server.Url } });

			string game = output.Substring(0, output.IndexOf("LoadTargetScene: 2"));
			Assert.Contains("ReloadScores: f4:12000,f2:100", game);
			Assert.Contains("FriendsContainer::Open", output);
			Assert.Contains("PostScore: OK", output);
			Assert.Equal("p1:300", server.Request("p1"));

			// scrolled to the player's row (second), which moved up past Bruno, who gets a brag
			string list = After(output, "show FriendContainer");
			Assert.Contains("goItemsContainer active=True pos=(0, 111, 0)", list);
			var rows = Regex.Matches(list, "FriendRow\\(Clone\\) active=True pos=\\(0, (-?\\d+), 0\\)\\n.*text=\"(\\w*)\"\\n.*text=\"([\\w ]+)\"\\n.*text=\"(\\w*)\"\\n.*\\n.*\\n\\s*goBrag active=(\\w+)")
				.Select(m => new { y = int.Parse(m.Groups[1].Value), text = m.Groups[2].Value + " " + m.Groups[3].Value + " " + m.Groups[4].Value + " " + m.Groups[5].Value })
				.OrderByDescending(r => r.y).Select(r => r.text);
			Assert.Equal(new[] { "1 Davi 12000 False", "2 Player One 300 False", "2 Bruno 100 True", " Ana  False", " Carla  False" }, rows);

			// the online best is kept: the next start shows it
			Assert.Contains("text=\"300\"", After(Run("wait 0.5\nshow txtHighscore", dir), "show txtHighscore"));
		}
	}
}

/// <summary>
/// The rules the score screen rests on, in-process: one-game goals flushed at a game's start, description
/// text, tier order and rewards applied again.
/// </summary>
[Collection("InProcess")]
public class ScoreRuleTests
{
	/// <summary>New tiers bound to the given counts, as a run's first GameData load does.</summary>
	static void Fresh(int[] counts, bool purchased = false)
	{
		GameData.instance.bGamePurchased = purchased;
		Missions.arrGoalsLevels = new Missions[] { new Missions(), new Level2Goals(), new Level3Goals(), new Level4Goals(), new Level5Goals(), new Level6Goals() };
		Missions.RefreshCurrentLevel();
		Missions.BindMissions(counts);
		Missions.RefreshCompletedMissions();
	}

	/// <summary>Counts that complete the first n goals of tier 1.</summary>
	static int[] Tier1Done(int n)
	{
		int[] counts = new int[Missions.TOTAL_OBJECTIVES];
		Missions tier = new Missions();
		for (int g = 0; g < n; g++) counts[g] = tier.arrAllGoals[g].iGoalAmount;
		return counts;
	}

	[Fact]
	public void EachGameFlushesOneGameGoalsButKeepsTotalsAndReachedGoals()
	{
		Fresh(Tier1Done(6));
		Missions tier = Missions.currentLevel;
		Assert.Equal(new[] { tier.totalMoves, tier.doorsOpened, tier.oneGameMonstersDestroyed }, Missions.currentAvailableGoals);
		// a game left unfinished (restart, menu): its buffer never ends; the next game's start (GameStats.NewGame)
		// sets one-game goals back to zero
		Missions.StartBufferAllCurrentMissions();
		tier.totalMoves.iCurrentAmount = 50;
		tier.doorsOpened.iCurrentAmount = 3;
		tier.doorsOpened.iCurrentAmount = 0;	// a reached goal stands still
		tier.oneGameMonstersDestroyed.iCurrentAmount = 20;
		Missions.AutoFlushCurrentMissions();
		Missions.StartBufferAllCurrentMissions();
		Assert.Equal(50, tier.totalMoves.iCurrentAmount);
		Assert.Equal(3, tier.doorsOpened.iCurrentAmount);
		Assert.Equal(0, tier.oneGameMonstersDestroyed.iCurrentAmount);

		// a one-game goal reached in the game is kept for the score screen, which ends the buffer
		tier.oneGameMonstersDestroyed.iCurrentAmount = 50;
		Missions.AutoFlushCurrentMissions();
		Assert.Equal(50, tier.oneGameMonstersDestroyed.iCurrentAmount);
		Missions.EndBufferAllCurrentMissions();
		Assert.True(tier.doorsOpened.bIsCompleted);
		Assert.True(tier.oneGameMonstersDestroyed.bIsCompleted);
		Assert.False(tier.totalMoves.bIsCompleted);
		Assert.Equal(8, Missions.iCompletedMissions);
	}

	[Fact]
	public void DescriptionsFillAmountPluralAndTierFields()
	{
		Missions tier = new Missions();
		tier.destroyMonsterTargetType = (int)Cube.Type.GHOST;
		Assert.Equal("Destroy 20 Ghost", tier.destroyMonsterType.sDescription);
		Assert.Equal("Destroy a cube in less than 60s", tier.cubeDestroyedInTime.sDescription);
		Assert.Equal("Enter Fever Mode 1 time in one game", tier.oneGamePowerUp.sDescription);
		Assert.Equal("Enter Fever Mode 5 times", tier.totalPowerUp.sDescription);
	}

	[Fact]
	public void APurchaseOpensTheNextTierOnceTierOneIsDone()
	{
		// without a purchase tier 1 holds (ScoreTests shows the free-version alert); with it the next tier opens
		Fresh(Tier1Done(Missions.MISSIONS_PER_LEVEL));
		Assert.True(Missions.arrGoalsLevels[0].bIsCompleted);
		GameData.instance.bGamePurchased = true;
		Missions.RefreshCurrentLevel();
		Missions tier2 = Missions.arrGoalsLevels[1];
		Assert.Equal(2, Missions.currentLevel.levelID);
		Assert.Equal(new[] { tier2.oneGameScore, tier2.cubeDestroyedInTime, tier2.oneGamePowerUp }, Missions.RefreshCurrentAvailableGoals());

		// every tier done: the last stays current
		int[] all = new int[Missions.TOTAL_OBJECTIVES];
		int i = 0;
		foreach (Missions tier in Missions.arrGoalsLevels)
			foreach (MJGoalItem goal in tier.arrAllGoals) all[i++] = goal.iGoalAmount;
		Fresh(all, true);
		Assert.Equal(6, Missions.RefreshCurrentLevel().levelID);
		Assert.Empty(Missions.currentAvailableGoals);
		GameData.instance.bGamePurchased = false;
	}

	[Fact]
	public void RewardsAppliedAgainOnEveryCountChangeNothing()
	{
		GameData data = GameData.instance;
		data.iGameTime = 60;
		data.iTimeBetweenCubes = 5;
		try
		{
			// six completions: rewards 1 and 2, applied again by every count (each load, each completion)
			Fresh(Tier1Done(6));
			Missions.RefreshCompletedMissions();
			Assert.Equal(65, data.iGameTime);
			Assert.Equal(6, data.iTimeBetweenCubes);
			// a later reward of a kind is not undone by an earlier one applied again
			Rewards.SetReward(4);
			Rewards.SetReward(1);
			Assert.Equal(70, data.iGameTime);
		}
		finally
		{
			data.iGameTime = 60;
			data.iTimeBetweenCubes = 5;
		}
	}
}
