using UnityEngine;

// Builds SceneMenu in code: the main menu (highscore, play online/offline, unlock, the options hatch, the
// LEDs), the friends panel above it ("goOnline", shown when the menu slides to its online position), the
// header (logo, connecting, connection failed), the rating panel, the buy box and the purchase messages.
// Units follow MainMenuController's offsets: 960 units high on the 320x480 (and 640x960) layout, one unit a
// pixel on the 480x800 and 480x854 ones.
public static class MenuScene
{
	public static void Create()
	{
		Build.Audio();
		bool wide = Global.currentRes == Global.Resolutions._480x800 || Global.currentRes == Global.Resolutions._480x854;
		float h = wide ? Screen.height : 960, w = h * Screen.width / Screen.height;
		// the menu root's online position per layout (MainMenuController.Awake); goOnline sits that far above it
		float online = Global.currentRes == Global.Resolutions._480x800 ? 617 : Global.currentRes == Global.Resolutions._480x854 ? 586 : 685;

		Camera cam = Build.Camera("InterfaceCamera", 0, 0, -500, h / 2);
		cam.cullingMask = 1 << Build.Interface;

		// the interface root gets its layer after its children are made; MJChildLayerControl hands it down
		GameObject ui = Build.Go("Interface");
		ui.AddComponent<MJChildLayerControl>();

		GameObject root = Build.Go("MainMenu", ui.transform);
		Transform m = root.transform;
		MainMenuController menu = root.AddComponent<MainMenuController>();
		menu.mainCamera = cam;
		menu.txtHighscore = Build.Font("txtHighscore", m, 0, 220, "Highscore");
		menu.btnPlayOnline = Build.Button<MJUIButton>("btnPlayOnline", m, 0, 80, 400, 100);
		menu.btnPlayOffline = Build.Button<MJUIButton>("btnPlayOffline", m, 0, -40, 400, 100);
		menu.btnUnlockFullGame = Build.Button<MJUIButton>("btnUnlockFullGame", m, 0, -160, 400, 100);
		Build.Font("txtPlayOnline", menu.btnPlayOnline.transform, 0, 0, "Play online");
		Build.Font("txtPlayOffline", menu.btnPlayOffline.transform, 0, 0, "Play offline");
		Build.Font("txtUnlock", menu.btnUnlockFullGame.transform, 0, 0, "Unlock full game");

		LedsController leds = Build.Add<LedsController>("Leds", m, 0, -280);
		leds.arrLeds = new GameObject[4];
		for (int i = 0; i < leds.arrLeds.Length; i++)
			leds.arrLeds[i] = Build.Sprite("led" + (i + 1), leds.transform, -120 + 80 * i, 0, 40, 40).gameObject;

		// the options' content lies behind the hatch, which slides up to show it
		menu.goConfig = Build.Add<ConfigView>("goOptions", m, 0, -120, 10);
		Build.Font("txtOptions", menu.goConfig.transform, 0, 80, "Options");
		Build.Font("txtCredits", menu.goConfig.transform, 0, 0, "This game by BravaRel");
		menu.goHatch = Build.Go("goHatch", m, 0, 0, -100);
		Build.Sprite("sprHatch", menu.goHatch.transform, 0, 0, w, h);
		menu.btnConfig = Build.Button<MJUIToggleButton>("btnConfig", menu.goHatch.transform, w / 2 - 80, -h / 2 + 80, 120, 120);

		// covers the main menu up to the friends panel's bottom while signing in, and slides away with it
		menu.goLock = Build.Box("goLock", m, 0, (online - h) / 2, w, online, -150);

		// the friends list's top is where FriendContainer.DestroyFriends puts it back, (0, 469, 42) on 960 units
		PlayOnlineView view = Build.Add<PlayOnlineView>("goOnline", m, 0, online);
		Transform o = view.transform;
		menu.goOnline = view;
		view.txtFacebookLabel = Build.Font("txtFacebookLabel", o, 0, h / 2 - 120, "Connecting to Facebook");
		view.sprWifi = Build.Sprite("sprWifi", o, -w / 2 + 40, h / 2 - 120, 48, 48);
		view.goConnectMetter = Build.Go("goConnectMetter", o, -w / 2 + 90, h / 2 - 120);
		menu.btnLogout = Build.Button<MJUIButton>("btnLogout", o, w / 2 - 80, h / 2 - 120, 140, 60);
		view.friendContainer = Build.Friends(o, 0, h / 2 - 11, h - 300, 42);
		view.btnPlay = Build.Button<MJUIButton>("btnPlay", o, -140, -h / 2 + 80, 240, 100);
		view.btnUnlock = Build.Button<MJUIButton>("btnBack", o, 140, -h / 2 + 80, 240, 100);
		Build.Font("txtPlay", view.btnPlay.transform, 0, 0, "Play");
		Build.Font("txtBack", view.btnUnlock.transform, 0, 0, "Back");

		// the rating panel and the buy box come up over the menu; both are built hidden
		RateThisGamePanel rate = Build.Add<RateThisGamePanel>("goRatePainel", m, 0, 0, -200);
		MJTextObject rateText = Build.Font("txtRate", rate.transform, 0, 120, "Do you like this game? Please rate it").gameObject.AddComponent<MJTextObject>();
		rateText.ForceUpperCase = true;
		rateText.MaxChars = 16;
		rate.btnRate = Build.Button<MJUIButton>("btnRate", rate.transform, 0, -40, 320, 100);
		rate.btnNever = Build.Button<MJUIButton>("btnNever", rate.transform, 0, -160, 320, 100);
		rate.gameObject.SetActiveRecursively(false);
		menu.goRatePainel = rate;

		BuyBoxContainer buyBox = Build.Add<BuyBoxContainer>("BuyBoxContainer", m, 0, 0, -220);
		Build.Font("txtBuy", buyBox.transform, 0, 160, "Unlock all the missions");
		buyBox.btnBuy = Build.Button<MJUIButton>("btnBuy", buyBox.transform, 0, 0, 320, 100);
		buyBox.btnRestore = Build.Button<MJUIButton>("btnRestore", buyBox.transform, 0, -120, 320, 100);
		buyBox.btnClose = Build.Button<MJUIButton>("btnClose", buyBox.transform, w / 2 - 80, 300, 100, 100);
		buyBox.gameObject.SetActiveRecursively(false);
		menu.buyBoxContainer = buyBox;

		// the managers MainMenuController makes once a run
		menu.goFacebookManager = Frames.MakePrefab(Build.Go("FacebookManager"));
		menu.goIABManager = Frames.MakePrefab(Build.Add<IABAndroidManager>("IABAndroidManager").gameObject);
		menu.goMobclixAndroidManager = Frames.MakePrefab(Build.Go("MobclixAndroidManager"));

		GlassMenuController glass = Build.Add<GlassMenuController>("Glass", ui.transform, 0, h / 2 - 50, -50);
		glass.transLogo = Build.Font("transLogo", glass.transform, 0, 0, "The game").transform;
		glass.transConnecting = Build.Font("transConnecting", glass.transform, 500, 0, "Connecting...").transform;
		glass.transConnectFailed = Build.Font("transConnectFailed", glass.transform, 500, 0, "Connection failed").transform;

		Build.Add<InAppController>("InAppController").buyBoxContainer = buyBox;

		Build.Purchasing(ui.transform, -300);

		ui.layer = Build.Interface;
	}
}
