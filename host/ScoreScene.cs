using UnityEngine;
using BravaRel.UI;

// Builds SceneScore in code: the stats (ten counters and the best marker), the final score, the missions
// panel with its list and reward medal, the friends list for online play, the two buttons, the purchase
// messages and the interface camera. The world is 640x960 units on the 320x480 screen (the layout the
// containers' heights are written for), 1 unit a pixel on the 480x800/480x854 ones. The panels slide up
// from where they are placed: the missions panel from the screen's bottom edge, pushing the stats panel
// (its bottom link) up once it rises past its visible height, and covering the friends list (its top link).
public static class ScoreScene
{
	static readonly string[] StatNames = {
		"dispMatches", "dispBiggestMatches", "dispBiggestCombo", "dispFeverActivated", "dispAverageTime",
		"dispMoves", "dispPiecesDestroyed", "dispCubesDestroyed", "dispTopSpeed", "dispAPM"
	};

	public static void Create()
	{
		Build.Audio();

		Camera cam = Build.Camera("camInterface", 0, 0, -100, Screen.height == 480 ? 480 : Screen.height / 2f);
		cam.cullingMask = 1 << Build.Interface;

		// the friends list before ScoreController: its Start sets the row height the rows are built with
		FriendContainer friends = Build.Friends(null, 0, 380, 280);
		StatsContainer stats = Build.Add<StatsContainer>("StatsContainer", null, 0, 60);
		stats.btnTitlebar = Build.Button<MJUIButton>("btnStatsTitlebar", stats.transform, 0, -20, 640, 40);
		SingleStatsDisplay[] displays = new SingleStatsDisplay[StatNames.Length];
		for (int i = 0; i < displays.Length; i++)
		{
			displays[i] = Build.Add<SingleStatsDisplay>(StatNames[i], stats.transform, 0, -60 - 36 * i);
			displays[i].fntValue = Build.Font("fntValue", displays[i].transform, 200, 0, "0");
			displays[i].goBest = Build.Sprite("goBest", displays[i].transform, 280, 0, 40, 30).gameObject;
		}
		ScoreController score = Build.Add<ScoreController>("ScoreController");
		score.camInterfaceCamera = cam;
		score.dispMatches = displays[0];
		score.dispBiggestMatches = displays[1];
		score.dispBiggestCombo = displays[2];
		score.dispFeverActivated = displays[3];
		score.dispAverageTime = displays[4];
		score.dispMoves = displays[5];
		score.dispPiecesDestroyed = displays[6];
		score.dispCubesDestroyed = displays[7];
		score.dispTopSpeed = displays[8];
		score.dispAPM = displays[9];
		score.sprBestDisplay = Build.Sprite("sprBestDisplay", stats.transform, 240, -60 - 36 * 9, 60, 30);

		MissionContainer missions = Build.Add<MissionContainer>("MissionContainer", null, 0, -480, -1);
		missions.btnTitlebar = Build.Button<MJUIButton>("btnMissionsTitlebar", missions.transform, 0, -30, 640, 60);
		missions.bulletsContainer = Build.Bullets(missions.transform, 0, -240);
		missions.rewardContainer = Build.Reward(missions.transform, 0, -240);
		missions.fVisibleHeight = 200;	// open online (557) or offline (614), it pushes the stats panel open (> 320)

		friends.goLinkedContainerBottom = stats;
		missions.goLinkedContainerTop = friends;
		missions.goLinkedContainerBottom = stats;
		stats.goLinkedContainerTop = missions;
		score.friendContainer = friends;
		score.statsContainer = stats;
		score.missionsContainer = missions;

		score.fntHighScore = Build.Font("txtFinalScore", null, 0, 440, "0");
		// the buttons in front of the panels
		score.btnPlayAgain = Build.Button<MJUIButton>("btnPlayAgain", null, -150, -420, 240, 80, -10);
		score.btnMainMenu = Build.Button<MJUIButton>("btnMainMenu", null, 150, -420, 240, 80, -10);

		InAppController inApp = Build.Add<InAppController>("InAppController");
		inApp.freeVersionAlert = missions.bulletsContainer;

		Build.Purchasing(null, -20);
	}
}
