using UnityEngine;

// Builds SceneGameplay in code: the audio manager, the cube camera (tagged MainCamera, looking at the cube
// around GameController's v3Compensation and the held piece below it), the game's controllers with their
// prefabs, and the interface under its own camera: timer, score and combo, fever bar, end-of-cube display,
// tutorial panels, mission banner and the pause panel with its missions list. The interface world is 640x960
// units on the 320x480 screen (1 unit a pixel on the 480x800/480x854 ones), as the score scene's; it sits
// at z -500, behind the cube camera (z -20), so the cube camera's rays (GameController casts them with no
// mask) never reach it, and MJInput's rays only hit the Interface layer, never a piece.
public static class GameplayScene
{
	public static void Create()
	{
		Build.Audio();

		Camera cubesCamera = Build.Camera("camCubes", 0, -1, -20, 5.5f, "MainCamera");
		Camera cam = Build.Camera("camInterface", 0, 0, -1000, Screen.height == 480 ? 480 : Screen.height / 2f);
		cam.cullingMask = 1 << Build.Interface;
		Transform ui = Build.Go("Interface", null, 0, 0, -500).transform;

		GameController game = Build.Add<GameController>("GameController");
		game.cubesCamera = cubesCamera;
		game.mainCamera = cam;
		game.lightCubes = Build.Add<Light>("lightCubes", null, 0, 5, -10);
		game.arrColors = new Color[] {
			new Color(0.2f, 0.2f, 0.3f), new Color(0.9f, 0.3f, 0.2f), new Color(0.8f, 0.8f, 0.9f), new Color(0.8f, 0.7f, 0.4f),
			new Color(0.3f, 0.6f, 0.2f), new Color(0.4f, 0.9f, 0.3f), new Color(0.5f, 0.4f, 0.3f), new Color(0.5f, 0.2f, 0.6f)
		};

		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube.name = "Cube";
		game.prefabCube = cube.AddComponent<Cube>();
		Frames.MakePrefab(cube);
		game.prefabSmoke = Build.Add<exSpriteAnimation>("Smoke");
		Frames.MakePrefab(game.prefabSmoke.gameObject);
		game.prefabPointsDisplay = Build.Add<PointsDisplay>("PointsDisplay");
		game.prefabPointsDisplay.fntPoints = Build.Font("fntPoints", game.prefabPointsDisplay.transform, 0, 0);
		Frames.MakePrefab(game.prefabPointsDisplay.gameObject);

		// back to front: background, fever backgrounds, then the interface
		game.sprBackground = Build.Sprite("sprBackground", ui, 0, 0, 640, 960, 400);
		game.goRotateBG = Build.Sprite("goRotateBG", ui, 0, 0, 900, 900).gameObject;
		game.goFeverBG = Build.Go("goFeverBG", ui);
		game.goObjectsToDestroy = Build.Go("goObjectsToDestroy", ui);
		game.goDisplayCubeHolded = Build.Go("goDisplayCubeHolded", ui, 0, -330);

		TimeController time = Build.Add<TimeController>("TimeController", ui, -220, 430);
		time.fntDisplay = Build.Font("fntDisplay", time.transform, 0, 0, "00:00");
		time.fntPlusTime = Build.Font("fntPlusTime", time.transform, 100, 60, "", -27);

		PointsController points = Build.Add<PointsController>("PointsController", ui, 20, 430);
		points.fntScore = Build.Font("fntScore", points.transform, 0, 0, "0");
		points.fntCombo = Build.Font("fntCombo", points.transform, 0, -50, "0");

		PowerupMetter metter = Build.Add<PowerupMetter>("PowerupMetter", ui, -150, 360);
		metter.sprBar = Build.Sprite("sprBar", metter.transform, 0, 0, 0, 20);
		game.goHighlight = Build.Sprite("goHighlight", metter.transform, 150, 0, 310, 30).gameObject;
		game.goHighlight.SetActiveRecursively(false);
		game.sprDisplayFever = Build.Add<exSpriteBorder>("sprDisplayFever", ui, 0, 200);

		EndCubeDisplay end = Build.Add<EndCubeDisplay>("EndCubeDisplay", ui, 0, 100);
		end.sprCubeComplete = Build.Sprite("sprCubeComplete", end.transform, 0, -30, 300, 200);
		end.sprLeftStar = Build.Sprite("sprLeftStar", end.transform, -360, -30, 60, 60);
		end.sprRightStar = Build.Sprite("sprRightStar", end.transform, 360, -30, 60, 60);
		end.labelDisplay = Build.Font("labelDisplay", end.transform, 0, 600);
		game.goEndCubeDisplay = end;

		TutorialController tutorial = Build.Add<TutorialController>("TutorialController", ui, 0, 250, -20);
		string[] steps = { "These are the monsters", "Tap a monster to take it out", "Tap a face to put it back",
			"Join three of a kind", "Drag to turn the cube", "Match again and again for combos" };
		tutorial.arrStepPanels = new GameObject[steps.Length];
		for (int i = 0; i < steps.Length; i++)
			tutorial.arrStepPanels[i] = Build.Font("tutorialStep" + i, tutorial.transform, 0, 0, steps[i]).gameObject;
		tutorial.arrComboPanels = new GameObject[] {
			Build.Font("tutorialCombo0", tutorial.transform, 0, -60, "Make matches in a row").gameObject,
			Build.Font("tutorialCombo1", tutorial.transform, 0, -60, "One more!").gameObject
		};

		// the banner slides between world x 390 (out of view) and the origin
		ObjectiveCompleteDisplay banner = Build.Add<ObjectiveCompleteDisplay>("ObjectiveCompleteDisplay", null, 390, 0);
		banner.fntObjectiveComplete = Build.Font("fntObjectiveComplete", banner.transform, 0, 0);

		// Pause: the toggle stays in the top right corner; the panel rises 84 units from y -84 when paused,
		// bringing its footer buttons (just below the view while playing) into view, and the missions list
		// slides up from below; both are in front of the overlay, which covers the view only while paused.
		game.inGamePanel = Build.Add<InGameMenuPanel>("InGameMenuPanel", ui, 0, -84);
		InGameMenuPanel panel = game.inGamePanel;
		Transform p = panel.transform;
		panel.btnPlay = Build.Button<MJUIToggleButton>("btnPause", ui, 270, 420, 80, 80, -10);
		panel.btnOverlay = Build.Button<MJUIButton>("btnOverlay", ui, 0, 0, 640, 960, 50);
		panel.sprOverlay = Build.Sprite("sprOverlay", panel.btnOverlay.transform, 0, 0, 640, 960);
		panel.btnOverlay.gameObject.SetActiveRecursively(false);
		panel.cubeContainer = Build.Go("cubeContainer", p, 0, 250);
		panel.sprMonsters = Build.Sprite("sprMonsters", p, 0, -299, 400, 200);
		// the list rests at y -240 in its container (where BulletsContainer slides it back after a completion)
		panel.missionsContainer = Build.Go("missionsContainer", Build.Go("missionsHolder", p, 0, 400).transform, 0, -775);
		panel.bulletContainer = Build.Bullets(panel.missionsContainer.transform, 0, -240);
		Build.Purchasing(ui, -20);
		panel.footer = Build.Go("footer", p, 0, -440);
		InGameMenuButtons buttons = panel.footer.AddComponent<InGameMenuButtons>();
		buttons.btnMenu = Build.Button<MJUIButton>("btnMenu", panel.footer.transform, -240, 0, 140, 80);
		buttons.btnRestart = Build.Button<MJUIButton>("btnRestart", panel.footer.transform, -80, 0, 140, 80);
		buttons.btnMusic = Build.Button<MJUIToggleButton>("btnMusic", panel.footer.transform, 80, 0, 140, 80);
		buttons.btnSound = Build.Button<MJUIToggleButton>("btnSound", panel.footer.transform, 240, 0, 140, 80);
	}
}
