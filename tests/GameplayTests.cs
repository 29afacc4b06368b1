using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static HostRun;

/// <summary>
/// SceneGameplay runs from the host as a user plays it: play offline, the cube, hold and drop, matches and
/// the end of a cube, rotating, combo and fever, the timer and game over, the pause menu, the tutorial and the
/// audio manager. The cube of `seed 4` (seeded once the scene is built) is played with the taps below.
/// </summary>
public class GameplayTests
{
	const string Start = "scene SceneGameplay\nwait 0.1\nseed 4\nwait 4\n";

	// seed 4's moves (hold tap, drop tap), found from `look`: move 0 drops without a match (3_3_0 beside
	// 2_3_0); moves 1 to 18 each match and clear the cube (fever from move 5, colour 1 dies in move 13)
	static readonly string[] Moves = {
		"58 348,60 304", "66 216,68 348", "40 304,88 350", "64 260,106 350", "74 260,90 306", "112 262,148 310",
		"90 304,198 314", "144 224,216 314", "76 216,208 314", "106 220,148 310", "96 216,148 310", "124 220,146 352",
		"108 348,154 224", "164 224,110 304", "120 306,174 224", "136 352,174 224", "114 260,210 268", "126 218,172 266",
		"242 226,186 354" };

	static string Play(int from, int to, string afterEach = "")
	{
		StringBuilder sb = new StringBuilder();
		for (int i = from; i <= to; i++)
		{
			string[] taps = Moves[i].Split(',');
			sb.Append("tap " + taps[0] + "\nwait 0.5\ntap " + taps[1] + "\nwait 1.5\n" + afterEach);
		}
		return sb.ToString();
	}

	/// <summary>A save with the tutorial done and fixed mission monster types, so missions (and the rewards
	/// they give during play) are the same every run.</summary>
	static string Save()
	{
		string dir = HostRun.NewSaveDir();
		StringBuilder types = new StringBuilder();
		for (int level = 1; level <= 6; level++)
			types.Append("<arrLevel" + level + "CubeTypes>" + string.Concat(Enumerable.Range(0, Missions.MISSIONS_TYPE_SIZE).Select(i => "<int>" + (i % 7 + 1) + "</int>")) + "</arrLevel" + level + "CubeTypes>");
		File.WriteAllText(Path.Combine(dir, "gamedata.xml"), "<GameData><fVersion>1</fVersion><bShowTutorial>false</bShowTutorial>" + types + "</GameData>");
		return dir;
	}

	static string Run(string commands, string dir = null)
	{
		string output = HostRun.Run(commands, dir ?? Save());
		Assert.DoesNotContain("WARNING", output);
		return output;
	}

	/// <summary>What move i's drop brought about: the output of the wait after it.</summary>
	static string Move(string output, int i)
	{
		return After(output, "wait 1.5", i);
	}

	static string Text(string show, string name)
	{
		return Assert.Single(Texts(show, name));
	}

	/// <summary>The pieces `show Cubes Holder` lists: name, position in the holder, type.</summary>
	static List<(string name, Vector3 pos, int type)> Pieces(string show)
	{
		return Regex.Matches(show, @"(\d_\d_\d) active=True pos=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\) cube=(\d)").Select(m => (m.Groups[1].Value,
			new Vector3(ParseFloat(m.Groups[2].Value), ParseFloat(m.Groups[3].Value), ParseFloat(m.Groups[4].Value)), int.Parse(m.Groups[5].Value))).ToList();
	}

	static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The largest group of touching pieces of one type.</summary>
	static int LargestGroup(List<(string name, Vector3 pos, int type)> pieces)
	{
		int largest = 0;
		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < pieces.Count; i++)
		{
			if (!seen.Add(i)) continue;
			int size = 0;
			Stack<int> open = new Stack<int>(new[] { i });
			while (open.Count > 0)
			{
				int p = open.Pop();
				size++;
				for (int q = 0; q < pieces.Count; q++)
					if (pieces[q].type == pieces[p].type && Math.Abs(Vector3.Distance(pieces[q].pos, pieces[p].pos) - 1) < 0.1f && seen.Add(q)) open.Push(q);
			}
			largest = Math.Max(largest, size);
		}
		return largest;
	}

	/// <summary>The type numbers in a `look` grid, cell by cell.</summary>
	static List<int> Cells(string look)
	{
		return look.Split('\n').Skip(2).Where(l => Regex.IsMatch(l, @"^\s*\d+\s")).SelectMany(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1))
			.Where(c => c != ".").Select(int.Parse).ToList();
	}

	[Fact]
	public void PlayOfflineFromTheMenuLoadsGameplayAndBuildsTheCube()
	{
		string output = Run("wait 1\ntap btnPlayOffline\nwait 4\nlook");
		Assert.Contains("LoadTargetScene: 1, ScenesController (ScenesController), SceneGameplay", output);
		Assert.Contains("AUDIO MonsterCube_Disc2_SideA volume=0.5 pitch=1", output);
		Assert.Contains("AUDIO mount_f volume=1 pitch=1", output);
		Assert.True(Cells(After(output, "look")).Count > 100);
	}

	[Fact]
	public void CubeIsBuiltWithoutAReadyMatch()
	{
		var pieces = Pieces(After(Run(Start + "show Cubes Holder"), "show Cubes Holder"));
		Assert.Equal(64, pieces.Count);
		Assert.InRange(pieces.Select(p => p.type).Distinct().Count(), 2, 5);
		Assert.InRange(LargestGroup(pieces), 1, 2);
	}

	[Fact]
	public void HeldPieceGoesToTheTableStartsTheTimerAndSlidesInWhereDropped()
	{
		string output = Run(Start + "wait 2\nshow fntDisplay\ntap 58 348\nwait 0.5\nshow 3_3_0\nwait 1\nshow fntDisplay\ntap 60 304\nwait 1.5\nshow Cubes Holder");
		Assert.Equal("01:00", Text(After(output, "show fntDisplay"), "fntDisplay"));
		Assert.Contains("AUDIO moves_1", After(output, "tap 58 348"));
		Assert.Contains("3_3_0 active=True pos=(0, -5, 0)", After(output, "show 3_3_0"));
		Assert.Equal("00:58", Text(After(output, "show fntDisplay", 1), "fntDisplay"));
		Assert.Contains("AUDIO moves_2", After(output, "tap 60 304"));
		// back in the cube, on the face of 2_3_0 that was tapped
		var pieces = Pieces(After(output, "show Cubes Holder"));
		Assert.Equal(64, pieces.Count);
		Assert.Equal(1, Vector3.Distance(pieces.Single(p => p.name == "3_3_0").pos, pieces.Single(p => p.name == "2_3_0").pos), 1);
	}

	[Fact]
	public void MatchesScoreDeadColoursGoAndAClearedCubeGivesTimePhraseAndANewCube()
	{
		string output = Run(Start + Play(0, 1) + "show fntScore\n" + Play(2, 12) + "look\n" + Play(13, 13) + "look\n"
			+ Play(14, 17) + "show fntDisplay\n" + Play(18, 18) + "show fntDisplay\nshow fntPlusTime\nshow labelDisplay\nwait 4\nshow Cubes Holder");
		// three pieces: GetPointsByQuantity(3) = 300, no combo yet
		Assert.Equal("300", Text(After(output, "show fntScore"), "fntScore"));
		// move 13 leaves one piece of type 1, which is removed with the match
		Assert.Contains(1, Cells(After(output, "look")));
		Assert.DoesNotContain(1, Cells(After(output, "look", 1)));
		// the last match clears the cube: time bonus (at least GameData's 5 s), a phrase, a new cube
		string end = Move(output, 18);
		Assert.Contains("AUDIO plus_time_bonus", end);
		Assert.Matches("AUDIO EndCube-(Good|Medium|Bad)", end);
		int bonus = int.Parse(Regex.Match(Text(After(output, "show fntPlusTime"), "fntPlusTime"), @"^\+(\d+) sec$").Groups[1].Value);
		Assert.True(bonus >= 5);
		Func<int, int> seconds = nth => { string[] t = Text(After(output, "show fntDisplay", nth), "fntDisplay").Split(':'); return int.Parse(t[0]) * 60 + int.Parse(t[1]); };
		Assert.InRange(seconds(1) - seconds(0), bonus - 3, bonus);
		Assert.Matches("^[A-Z]", Text(After(output, "show labelDisplay"), "labelDisplay"));
		Assert.Contains("AUDIO mount_f", After(output, "wait 4", 1));
		Assert.Equal(64, Pieces(After(output, "show Cubes Holder")).Count);
	}

	[Fact]
	public void DraggingTurnsTheCubeWithoutTakingAPiece()
	{
		string output = Run(Start + "show Cubes Holder\nlook\ndrag 160 300 260 300\nwait 0.5\nshow Cubes Holder\nlook");
		Assert.DoesNotContain("AUDIO moves_1", After(output, "drag 160 300 260 300"));
		var before = Pieces(After(output, "show Cubes Holder"));
		var after = Pieces(After(output, "show Cubes Holder", 1));
		Assert.Equal(64, after.Count);
		Assert.True(Vector3.Distance(before.Single(p => p.name == "0_0_0").pos, after.Single(p => p.name == "0_0_0").pos) > 0.5f);
		Assert.NotEqual(After(output, "look"), After(output, "look", 1));
	}

	[Fact]
	public void MatchesInARowRaiseTheComboFifteenPiecesStartFeverAndAMissionShowsItsBanner()
	{
		string output = Run(Start + Play(0, 5, "show PointsController\n") + "show ObjectiveCompleteDisplay\n" + Play(6, 9, "show PointsController\n"));
		string[] scores = { "0", "300", "600", "1200", "2700", "5100", "10100", "16100", "20300", "22700" };
		for (int i = 0; i <= 9; i++)
		{
			string shown = After(output, "show PointsController", i);
			Assert.Equal(scores[i], Text(shown, "fntScore"));
			Assert.Equal(Math.Max(0, i - 1).ToString(), Text(shown, "fntCombo"));
		}
		// moves 1 to 5 match 3+3+3+4+3 pieces: fever from the fifth, its match scoring 300 x (1 + 3) x 2
		for (int i = 0; i <= 9; i++)
		{
			Assert.Equal(i == 5, Move(output, i).Contains("AUDIO PowerupActivated"));
			Assert.Equal(i >= 5 && i <= 8, Move(output, i).Contains("AUDIO MatchOnPowerup"));
		}
		// 5000 points make the current mission "Score 5000 Points in one game": its banner slides in
		string banner = After(output, "show ObjectiveCompleteDisplay");
		Assert.Contains("ObjectiveCompleteDisplay active=True pos=(0, 0, 0)", banner);
		Assert.StartsWith("Score 5000 Points in one", Text(banner, "fntObjectiveComplete"));
		// iFeverTime (8 s) of play later it ends
		Assert.Contains("AUDIO PowerupOver", output.Substring(output.IndexOf("> tap " + Moves[9].Split(',')[0])));
	}

	[Fact]
	public void WhenTimeRunsOutPiecesFallAndTheScoreSceneLoads()
	{
		string output = Run(Start + "tap 58 348\nwait 58.5\nshow fntDisplay\nshow Cubes Holder\nwait 1\nshow Cubes Holder\nwait 1.5");
		Assert.Equal("00:01", Text(After(output, "show fntDisplay"), "fntDisplay"));
		Assert.Contains("AUDIO gameover", After(output, "wait 1"));
		var before = Pieces(After(output, "show Cubes Holder"));
		var fallen = Pieces(After(output, "show Cubes Holder", 1));
		Assert.Equal(63, fallen.Count);
		Assert.All(fallen, p => Assert.True(p.pos.y < before.Single(b => b.name == p.name).pos.y - 0.5f));
		Assert.Contains("LoadTargetScene: 2, ScenesController (ScenesController), SceneScore", After(output, "wait 1.5"));
	}

	[Fact]
	public void PauseMenuStopsTheTimerResumesAndSetsSoundMusicRestartAndMenu()
	{
		string output = Run(Start + "tap 58 348\nwait 1\ntap btnPause\nshow fntDisplay\nwait 2\nshow fntDisplay\nshow InGameMenuPanel\nshow btnOverlay\n"
			+ "tap 20 240\nwait 1\nshow fntDisplay\nshow btnOverlay\nkey Escape\nshow fntDisplay\nwait 2\nshow fntDisplay\nkey Escape\nwait 1\nshow fntDisplay\n"
			+ "tap btnPause\nwait 1\ntap btnSound\ntap btnMusic\ntap btnPause\nwait 0.5\ntap 60 304\nwait 1\n"
			+ "key Escape\nwait 1\ntap btnRestart\nwait 4\nkey Escape\nwait 1\ntap btnMenu\nwait 1.2");
		// the timer stands still while paused by the toggle and by the back key, and runs again after the
		// overlay and the back key resume
		Func<int, string> timer = nth => Text(After(output, "show fntDisplay", nth), "fntDisplay");
		Assert.Equal(timer(0), timer(1));
		Assert.NotEqual(timer(1), timer(2));
		Assert.Equal(timer(3), timer(4));
		Assert.NotEqual(timer(4), timer(5));
		Assert.Contains("btnOverlay active=True", After(output, "show btnOverlay"));
		Assert.Contains("btnOverlay active=False", After(output, "show btnOverlay", 1));
		Assert.Contains("FLURRY LogEvent Gameplay - Unpause Click", After(output, "tap 20 240"));
		// the panel is up with the three current missions
		string panel = After(output, "show InGameMenuPanel");
		Assert.Contains("InGameMenuPanel active=True pos=(0, 0, -80)", panel);
		foreach (string bullet in new[] { "txtBullet1", "txtBullet2", "txtBullet3" })
			Assert.NotEqual("", Text(panel, bullet));
		// sound off: the next plays are silent; music off: the restarted game's music is silent
		Assert.Contains("AUDIO moves_2 volume=0", After(output, "tap 60 304"));
		string restart = After(output, "wait 4", 1);
		Assert.Contains("LoadTargetScene: 1, ScenesController (ScenesController), SceneGameplay", restart);
		Assert.Contains("AUDIO MonsterCube_Disc2_SideA volume=0 pitch=1", restart);
		Assert.Contains("AUDIO mount_f volume=0", restart);
		Assert.Contains("LoadTargetScene: 0, ScenesController (ScenesController), SceneMenu", After(output, "wait 1.2"));
	}

	[Fact]
	public void FirstGameRunsTheTutorialToTheEndAndTheNextGameHasNone()
	{
		string dir = HostRun.NewSaveDir();
		string output = Run("scene SceneGameplay\nwait 0.1\nseed 7\nwait 4\nshow TutorialController\n"
			+ "tap 160 60\nwait 1\nshow TutorialController\ntap 160 60\nwait 1\n"
			+ "tap 94 220\nwait 0.7\nshow TutorialController\ntap 94 220\nwait 1.5\nshow TutorialController\n"
			+ "tap 94 220\nwait 0.7\ntap 94 264\nwait 1.5\ntap 182 308\nwait 0.7\ntap 94 220\nwait 1.5\nshow TutorialController\n"
			+ "drag 160 300 260 300\nwait 2.5\nshow TutorialController\ntap 50 264\nwait 0.7\ntap 234 308\nwait 1.5\nshow TutorialController\n"
			+ "tap 78 308\nwait 0.7\ntap 206 308\nwait 1.5\nshow TutorialController\nscene SceneGameplay\nwait 4.1\nshow TutorialController", dir);
		string[] shown = { "tutorialStep0", "tutorialStep1", "tutorialStep2", "tutorialStep3", "tutorialStep4", "tutorialStep5", "tutorialCombo1", null, null };
		for (int i = 0; i < shown.Length; i++)
		{
			string panels = After(output, "show TutorialController", i);
			Assert.Equal(shown[i] == null ? 0 : 1, Regex.Matches(panels, "active=True pos=\\(0, -?\\d+, 0\\)").Count);
			if (shown[i] != null) Assert.Contains(shown[i] + " active=True", panels);
		}
		// a tap on nothing while a piece is asked for, and a drop that matches nothing in step 3
		Assert.Contains("AUDIO Wrong-Move-Tutorial", After(output, "tap 160 60", 1));
		Assert.Contains("AUDIO Wrong-Move-Tutorial", After(output, "wait 1.5", 1));
		Assert.Contains("<bShowTutorial>false</bShowTutorial>", File.ReadAllText(Path.Combine(dir, "gamedata.xml")));
	}

	[Fact]
	public void EverySoundOfMenuGameplayAndScoreResolves()
	{
		string output = Run("wait 1\ntap btnPlayOffline\nseed 4\nwait 4\n" + Play(0, 18) + "wait 4\ntap 160 300\ntap btnPause\nwait 0.5\ntap btnPause\nwait 70\nwait 3");
		foreach (string sound in new[] { "amb", "tap", "toggle", "MonsterCube_Disc2_SideA", "MonsterCube_Disc2_SideA_COMBO", "mount_f",
			"moves_1", "moves_2", "PowerupActivated", "MatchOnPowerup", "PowerupOver", "ObjectiveComplete", "plus_time_bonus",
			"tictac", "gameover", "score_count_loop", "game_end" })
			Assert.Contains("AUDIO " + sound + " volume=", output);
		Assert.Matches("AUDIO EndCube-(Good|Medium|Bad) ", output);
	}
}

/// <summary>The rules the gameplay rests on, in-process.</summary>
[Collection("InProcess")]
public class GameplayRuleTests
{
	static readonly List<Action> build = new List<Action>();

	static GameplayRuleTests()
	{
		Frames.RegisterScene("Gameplay.Pieces", () => build[0]());
	}

	static Cube Piece(Transform parent, float x, float y, float z)
	{
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		return go.AddComponent<Cube>();
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + " but was " + actual);
	}

	[Fact]
	public void ExitSidesFollowThePieceAxesAndFreeSlots()
	{
		Cube centre = null, right = null, up = null;
		Transform holder = null;
		build.Clear();
		build.Add(() =>
		{
			// a holder turned 90 degrees about z, as the cube is after a drag
			holder = Build.Go("holder", null, 10, 0, 0).transform;
			holder.Rotate(new Vector3(0, 0, 90));
			centre = Piece(holder, 0, 0, 0);
			right = Piece(holder, 1, 0, 0);
			up = Piece(holder, 0, 1, 0);
			Piece(holder, -1, 0, 0);
			Piece(holder, 0, -1, 0);
			Piece(holder, 0, 0, 1);
			Piece(holder, 0, 0, -1);
		});
		Frames.Start("Gameplay.Pieces");

		Assert.False(centre.HasExitSide());
		Assert.Equal(Vector3.zero, centre.GetExitSide());
		// a piece taken out (dead) frees its slot at once; the side is the piece's own axis, in world space
		right.RemoveAtSeconds(5);
		Assert.True(right.IsDead());
		Assert.True(centre.HasExitSide());
		Near(centre.transform.right, centre.GetExitSide());
		Near(new Vector3(0, 1, 0), centre.GetExitSide());
		// the side toward another piece is in the holder's space, where DropCube adds it
		Near(new Vector3(0, 1, 0), centre.GetExitSideOf(up.gameObject));
		// back in its pool, a piece is alive, hit again and inactive until handed out
		right.RemoveMe();
		Assert.False(right.IsDead());
		Assert.False(right.gameObject.active);
		Assert.True(right.collider.enabled);
	}

	[Fact]
	public void FeverBarFillsAndFeverSwapsTheMusicTracks()
	{
		GameData data = GameData.instance;
		float fx = data.fFXVolume, music = data.fMusicVolume;
		data.fFXVolume = 1;
		data.fMusicVolume = 0.5f;
		Global.bIsPaused = false;
		try
		{
			Frames.Start("SceneGameplay");
			Frames.Step();
			GameController game = GameController.instance;
			MJAudioManager audio = MJAudioManager.instance;
			AudioSource normal = audio.GetAudioSource("MonsterCube_Disc2_SideA"), combo = audio.GetAudioSource("MonsterCube_Disc2_SideA_COMBO");
			Assert.Equal(0.5f, normal.volume);
			Assert.Equal(0f, combo.volume);

			// the fever bar fills with matched pieces; fifteen start fever and empty it
			PowerupMetter metter = PowerupMetter.instance;
			metter.AddMatch(12);
			Assert.False(game.bMultiplyPowerup);
			Assert.Equal(metter.fFullWidth * 12 / 15, metter.sprBar.width);
			metter.AddMatch(3);
			Assert.True(game.bMultiplyPowerup);
			Assert.Equal(0, metter.sprBar.width);
			Frames.Run(1);
			Assert.Equal(0f, normal.volume);
			Assert.Equal(0.5f, combo.volume);

			// music off and on again during fever keeps only the fever track audible
			InGameMenuButtons buttons = (InGameMenuButtons)UnityEngine.Object.FindObjectOfType(typeof(InGameMenuButtons));
			buttons.btnMusic.DoPress(null);
			buttons.btnMusic.DoRelease(null);
			Assert.Equal(0f, combo.volume);
			buttons.btnMusic.DoPress(null);
			buttons.btnMusic.DoRelease(null);
			Assert.Equal(0f, normal.volume);
			Assert.Equal(0.5f, combo.volume);

			// fever lasts iFeverTime seconds of play, then the tracks swap back
			game.bConstructCubo = false;
			Frames.Run(data.iFeverTime - 0.5f);
			Assert.True(game.bMultiplyPowerup);
			Frames.Run(1.5f);
			Assert.False(game.bMultiplyPowerup);
			Assert.Equal(0.5f, normal.volume);
			Assert.Equal(0f, combo.volume);
		}
		finally
		{
			data.fFXVolume = fx;
			data.fMusicVolume = music;
			Global.bIsPaused = false;
		}
	}

	[Fact]
	public void StatsKeepLifetimeBestsFeverPerGameAndMatchRowsInARow()
	{
		GameData data = GameData.instance;
		bool tutorial = data.bShowTutorial, purchased = data.bGamePurchased;
		data.bShowTutorial = false;
		data.bGamePurchased = false;
		Global.bIsPaused = false;
		try
		{
			Missions.arrGoalsLevels = new Missions[] { new Missions(), new Level2Goals(), new Level3Goals(), new Level4Goals(), new Level5Goals(), new Level6Goals() };
			Missions.RefreshCurrentLevel();
			Missions.BindMissions(new int[Missions.TOTAL_OBJECTIVES]);
			Frames.Start("SceneGameplay");
			Frames.Step();
			GameStats stats = GameStats.instance;
			Missions tier = Missions.currentLevel;
			stats.fFastestCube_LT = stats.fAverageCubeTime_LT = 0;

			// the first finished cube sets the lifetime fastest and average; a game without one keeps them
			stats.NewGame();
			stats.EndCube(12f);
			stats.EndGame();
			Assert.Equal(12f, stats.fFastestCube_LT);
			Assert.Equal(12f, stats.fAverageCubeTime_LT);
			Assert.True(stats.bNewBestfFastestCube_AG && stats.bNewBestfAverageCubeTime_AG);
			stats.NewGame();
			stats.EndGame();
			Assert.Equal(12f, stats.fFastestCube_LT);
			Assert.False(stats.bNewBestfFastestCube_AG);

			// fever used in an earlier game does not count for a later game without it
			stats.UseFever();
			stats.NewGame();
			stats.EndGame();
			Assert.Equal(0, tier.dontMakeAnyMatchesInsideFeverMode.iCurrentAmount);

			// three matches of 4+ in a row: two, then a smaller one, break the row
			List<Cube> pieces = Enumerable.Range(0, 4).Select(i => GameObject.CreatePrimitive(PrimitiveType.Cube).AddComponent<Cube>()).ToList();
			pieces.ForEach(p => p.SetType(Cube.Type.GHOST));
			stats.iSameMatchCount = 0;
			stats.NewGame();
			foreach (int size in new[] { 4, 4, 3 })
				stats.AddMatch(pieces.Take(size).ToList());
			Assert.Equal(0, tier.make3MatchesOfNMonsters.iCurrentAmount);
			foreach (int size in new[] { 4, 4, 4 })
				stats.AddMatch(pieces.Take(size).ToList());
			Assert.Equal(tier.make3MatchesOfNMonsters.iGoalAmount, tier.make3MatchesOfNMonsters.iCurrentAmount);
		}
		finally
		{
			data.bShowTutorial = tutorial;
			data.bGamePurchased = purchased;
		}
	}
}
