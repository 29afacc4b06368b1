/*
 * Drives the main menu scene: a hatch that slides open for options and a whole-menu slide to the
 * online panel, chosen by a small state machine in ChangeTo. Awake runs once-per-run setup of
 * analytics, managers, Facebook and ads, then per-load layout and button wiring. Playing online
 * locks the screen, logs into Facebook and shows the connecting panel. FacebookLoggedIn then polls
 * until the player is known, RetrieveScores posts the IDs and fills friend scores while TimeOut
 * races it, and LoadPhotosDelay waits for photos before sliding to the online view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using BravaRel.Utils;
using BravaRel.Factory;

public class MainMenuController : MonoBehaviour {
	public enum STATE {
		MAINMENU,
		OPTIONS,
		PLAY_ONLINE,
	}

	public STATE stateActual;
	
	public GameObject 	goHatch;
	public ConfigView	goConfig;
	public PlayOnlineView goOnline;

	public Camera mainCamera;	
	
	public MJUIButton 	btnPlayOnline;
	public MJUIButton 	btnPlayOffline;
	public MJUIToggleButton 	btnConfig;
	public MJUIButton 	btnUnlockFullGame;
	public exSpriteFont		txtHighscore;
	public RateThisGamePanel goRatePainel;
	
	// Aqui vao vir os Speciais managers
	public GameObject goStoreKitManager;
	public GameObject goFacebookManager;
	public GameObject goMobclixManager;
	public GameObject goMobclixAndroidManager;
	public GameObject goIABManager;	
		
	public static MainMenuController instance {
		get { return MJSingleton.GetSingleton<MainMenuController> (false); }	
	}
	
	public GameObject goLock;
	public MJUIButton btnLogout;
	public BuyBoxContainer buyBoxContainer;
	
	float fClosePosition = 0;
	
	float fOpenPosition = 218;
	
	float fOnlinePosition = -617;
	
	bool bTimedOut = false;
	
	public int iPhotoCount = 0;
	
	/// <summary>
	/// Global.bFirstLoad gates the block below so it runs once per application run, not on every
	/// return to this scene.
	/// </summary>
	void Awake () {
		if (Global.instance.bFirstLoad) {
			Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
			MJFlurry.LogEvent("Monster Cube", true);
			Application.targetFrameRate = 30;
			// The counter grows on each first load; on the tenth, unless the player opted out, the
			// rate panel opens and the count restarts at 0.
			GameStats.instance.iGamePlayCountRating_LT++;
			if (GameStats.instance.iGamePlayCountRating_LT >= 10 && !GameData.instance.bNeverCallRateAgain)
			{
				goRatePainel.Show();
				GameStats.instance.iGamePlayCountRating_LT = 0;
			}
		
			GameObject _goFacebookManager = (GameObject)Instantiate( goFacebookManager );
			_goFacebookManager.transform.name = "FacebookManager";
			GameObject _goIABManager = (GameObject)Instantiate( goIABManager );
			_goIABManager.transform.name = "IABAndroidManager";
			
			goStoreKitManager = null;
			goOnline = transform.FindChild("goOnline").GetComponent<PlayOnlineView>();
						
			HOTween.Init(true);
			
			MJFlurry.StartSession("YOUR_FLURRY_KEY_A", "YOUR_FLURRY_KEY_B");
			MJFlurry.SetSessionReportsOnCloseEnabled(true);
			
			FacebookHandler.instance.Init();
			
			// Ad setup only runs for players who have not bought the full game.
			if (!GameData.instance.bGamePurchased)
			{
				// Mobclix
				MJMobclix.instance.Init("YOUR_MOBCLIX_APP_ID");
				GameObject mobclixAndroidManager = (GameObject)Instantiate( goMobclixAndroidManager );
				mobclixAndroidManager.transform.name = "MobclixAndroidManager";
				goMobclixManager = null;
			}
			Global.instance.bFirstLoad = false;
		}
		
		
		if (GameData.instance.bNewInstall) {	
			GameData.instance.bNewInstall = false;
			GameData.instance.Save();
		}

		// Hatch and offset values depend on screen size; e.g. 480x854 opens the hatch to y 310 and
		// slides the menu to y -586. Any resolution not listed keeps the field defaults 0, 218 and
		// -617.
		if (Global.currentRes == Global.Resolutions._480x800) {
			fClosePosition = 0;
			fOpenPosition = 300;
			fOnlinePosition = -617;
		}
		else
		if (Global.currentRes == Global.Resolutions._480x854) {
			fClosePosition = 0;
			fOpenPosition = 310;
			fOnlinePosition = -586;
		} else
		if (Global.currentRes == Global.Resolutions._640x960 || Global.currentRes == Global.Resolutions._320x480 || Global.currentRes == Global.Resolutions._inexistent) {
			fClosePosition = 2.2f;
			fOpenPosition = 396;
			fOnlinePosition = -685;
		}

		iPhotoCount = 0;
		
		Global.DestroyFriends();	
		
		Global.bIsPlayingOnline = false;
		
		// Adding Buttons
		btnLogout.OnRelease +=  HandleBtnLogoutOnRelease;
		btnConfig.OnRelease +=  HandleBtnConfigOnRelease;
        btnPlayOnline.OnRelease +=  HandleBtnPlayOnlineOnRelease;
        btnPlayOffline.OnRelease +=  HandleBtnPlayOfflineOnRelease;
		btnUnlockFullGame.OnRelease +=  HandleBtnUnlockFullGameOnRelease;
		
        // The hatch starts at its closed height and the whole menu at its origin.
        goHatch.transform.localPosition = new Vector3(0, fClosePosition, -100);
        
        transform.localPosition = Vector3.zero;
		
		UnlockScreen();
		
		MJInput.SetActiveCameras(new Camera[] { mainCamera } );
	}
	
	void HandleBtnLogoutOnRelease(GameObject target){
		MJFlurry.LogEvent("Home - Logout Click");
		GlassMenuController.instance.ChangeTo( GlassMenuController.Status.LOGO );
		FacebookHandler.instance.Logout();
		this.ChangeTo(STATE.MAINMENU);
		UnlockScreen();
	}
	
	void HandleBtnUnlockFullGameOnRelease(GameObject target){
		MJFlurry.LogEvent("Home - Buy Full Game Click");
		
		Debug.Log("HandleBtnUnlockFullGameOnRelease");
		buyBoxContainer.gameObject.SetActiveRecursively(true);
		buyBoxContainer.Open();
	}
	
	public void LockScreen(){
		goLock.active = true;
	}
	
	public void UnlockScreen(){
		goLock.active = false;
	}
	
	void HandleBtnPlayOfflineOnRelease(GameObject target){
		Global.bIsPlayingOnline = false;
		
		MJFlurry.LogEvent("Home - Play Offline Click");
		ScenesController.instance.LoadScene("SceneGameplay");
	}
	
	/// <summary>
	/// Starts the online flow; the lock stays until RetrieveScores succeeds or TimeOut fires.
	/// </summary>
	void HandleBtnPlayOnlineOnRelease(GameObject target){
		Global.bIsPlayingOnline = true;
		
		LockScreen();
		
		MJFlurry.LogEvent("Home - Play Online Click");

		FacebookHandler.instance.Login();
		GlassMenuController.instance.ChangeTo( GlassMenuController.Status.CONNECTING );
	}

	/// <summary>
	/// Treats the login as done and slides straight to the online panel with the logo back in the
	/// glass.
	/// </summary>
	void Continue() {
		FacebookLoggedIn();
			
		this.ChangeTo(STATE.PLAY_ONLINE);
		GlassMenuController.instance.ChangeTo( GlassMenuController.Status.LOGO );
	}
	
    void Start() {
		// The label stays as the word Highscore when the chosen score is 0.
		string highscoreString = "Highscore";
		
		if (GameData.instance.bGamePurchased){
			btnUnlockFullGame.gameObject.SetActiveRecursively(false);
		}					
			
		// Shows the larger of the online and offline best, preferring online on a tie.
		if(GameStats.instance.iHighestScoreOnline_LT >= GameStats.instance.iHighestScoreOffline_LT){
			if(GameStats.instance.iHighestScoreOnline_LT != 0){						
				// Invariant culture groups thousands with commas, which then become dots: 1234567
				// gives 1,234,567 and then 1.234.567.
				highscoreString = GameStats.instance.iHighestScoreOnline_LT.ToString("0,0",System.Globalization.CultureInfo.InvariantCulture);
				highscoreString = highscoreString.Replace(",",".");
			}
		}
		else{
			if(GameStats.instance.iHighestScoreOffline_LT != 0){
				highscoreString = GameStats.instance.iHighestScoreOffline_LT.ToString("0,0",System.Globalization.CultureInfo.InvariantCulture);
				highscoreString = highscoreString.Replace(",",".");
     		}
		}
			
		txtHighscore.text = highscoreString;

		MJAudioManager.instance.PlayBackgroundMusic("amb");
		
		MJFlurry.LogEvent("Home");
    }
	
	/// <summary>
	/// Transitions depend on the current state; any pair not handled below, such as PLAY_ONLINE to
	/// OPTIONS, does nothing. stateActual changes as soon as the 0.4 second tween starts.
	/// </summary>
	public void ChangeTo(STATE pTargetState) {
		switch (stateActual) {
			case STATE.MAINMENU:
				if (pTargetState == STATE.OPTIONS) {
					goConfig.OnOpenOptions();
					HOTween.To( 
	                	goHatch.transform, 0.4f,
	                	new TweenParms()
	                    	.Prop( "localPosition", new PlugVector3Y( fOpenPosition ) )
	                    	.Ease( EaseType.EaseOutCubic )
	                    );
					stateActual = STATE.OPTIONS;
				}
				else if (pTargetState == STATE.PLAY_ONLINE) {
					MJFlurry.LogEvent("Home - Play Online");
					
					goOnline.OnBecomeVisible();
					
					HOTween.To( 
	                	this.transform, 0.4f,
	                	new TweenParms()
	                    	.Prop( "localPosition", new PlugVector3Y( fOnlinePosition ) )
	                    	.Ease( EaseType.EaseOutCubic )
	                    );
					stateActual = STATE.PLAY_ONLINE;
				}
				break;
			case STATE.OPTIONS:
				// Asking for OPTIONS while already there closes the hatch, so the config button
				// works as a toggle; OnCloseOptions runs after the hatch has shut.
				if (pTargetState == STATE.OPTIONS) {
					HOTween.To( 
	                	goHatch.transform, 0.4f,
	                	new TweenParms()
	                    	.Prop( "localPosition", new PlugVector3Y( fClosePosition ) )
	                    	.Ease( EaseType.EaseOutCubic )
	                    	.OnComplete(goConfig.OnCloseOptions)
	                    );
					stateActual = STATE.MAINMENU;
				}
				else if (pTargetState == STATE.PLAY_ONLINE) {
					UnlockScreen();
					
					goOnline.OnBecomeVisible();
					
					HOTween.To( 
	                	goHatch.transform, 0.4f,
	                	new TweenParms()
	                    	.Prop( "localPosition", new PlugVector3Y( fClosePosition ) )
	                    	.Ease( EaseType.EaseOutCubic )
	                    	.OnComplete(goConfig.OnCloseOptions)
	                    );
					HOTween.To( 
	                	this.transform, 0.4f,
	                	new TweenParms()
	                    	.Prop( "localPosition", new PlugVector3Y( fOnlinePosition ) )
	                    	.Ease( EaseType.EaseOutCubic )
	                    );
					stateActual = STATE.PLAY_ONLINE;
				}
				break;
			case STATE.PLAY_ONLINE:
				// The online buttons are unsubscribed before the menu slides back to y 0.
				if (pTargetState == STATE.MAINMENU) {
					goOnline.OnBecomeInvisible();
					
					HOTween.To( 
	                	this.transform, 0.4f,
	                	new TweenParms()
	                    	.Prop( "localPosition", new PlugVector3Y( 0 ) )
	                    	.Ease( EaseType.EaseOutCubic )
	                    );
					stateActual = STATE.MAINMENU;
				}
				break;
		}
	}

    void HandleBtnConfigOnRelease(GameObject target){
		ChangeTo(STATE.OPTIONS);
    }

    void OnDestroy() {
        btnConfig.OnRelease -=  HandleBtnConfigOnRelease;
    }
	
	// Facebook
	
	public void FacebookLoggedIn() {
		// Friends are fetched only when the list is empty; score polling starts either way, every
		// 0.5 seconds.
		goOnline.txtFacebookLabel.text = "Connection successful";
		if (Global.arrFacebookFriends.Count == 0) {
			FacebookHandler.instance.GetFriends();	
		}
		
		InvokeRepeating( "TryToGetScores", 0.5f, 0.5f );
		
		Debug.Log("Logou");
	}
	
	
	public void TryToGetScores() {
		// Until the player's Facebook info arrives, each poll returns here and the repeat keeps
		// running.
		if (Global.currentPlayerFacebookInfos == null) 
			return;
		
		Debug.Log("TryToGetScores");
		
		CancelInvoke("TryToGetScores");
		
		StartCoroutine(RetrieveScores());
		
		// The flag is cleared before the timer is armed; RetrieveScores checks it to drop a
		// response that comes after TimeOut.
		bTimedOut = false;
		Invoke("TimeOut", Global.TIMEOUT);
	}
	
	/// <summary>
	/// Shared failure path for a late or failed score request: unlocks the screen and shows the
	/// failed panel, which returns to the logo after five seconds.
	/// </summary>
	public void TimeOut() {
		Debug.Log("TimedOut");
		bTimedOut = true;
		UnlockScreen();
		GlassMenuController.instance.ChangeTo( GlassMenuController.Status.CONNECTION_FAILED );
	}
	
	public IEnumerator RetrieveScores() {
    	string url = Global.ScoreServerURL + "request_score_weekly.php";
    	WWWForm form = new WWWForm();
		
		// adicionando informacoes de texto
		form.AddField("user_id", Global.currentPlayerFacebookInfos.GetID());
				
		// The ID list starts with the player and appends each friend, e.g. player 1 with friends 2
		// and 3 gives 1,2,3.
		string arrIDs = Global.currentPlayerFacebookInfos.GetID();
		
		foreach(FacebookFriend fbf in Global.arrFacebookFriends){
			arrIDs += "," + fbf.GetID();
		}
		form.AddField("arrIDs", arrIDs);
		
		// POST
		
		WWW www = new WWW(url, form);
		
		// Waits for the POST to finish; TimeOut may fire meanwhile.
		yield return www;
		
		
		Debug.Log("Retrivou");
		// A response after the timeout is dropped, since the failed panel is already showing.
		if (bTimedOut)
			yield break;
		
		// remove the timeout call and look if the results are fine
		CancelInvoke("TimeOut");
		// A failed request shows the connection error, as the timeout does.
		if (www.error != null) {
			TimeOut();
			yield break;
		}
		UnlockScreen();
		
		Debug.Log(www.text);
		
		int iFriendsWithScoreCount = 0;
		
		// The reply is read as id:score pairs separated by commas; each pair is matched against
		// every entry of the friend list.
		string[] arrStrFriends = www.text.Split(',');
		foreach(string s in arrStrFriends){
			string[] strScore = s.Split(':');
			
			foreach(FacebookFriend fbf in Global.arrFacebookFriends){
				if(fbf.GetID() == strScore[0]){
					// Other entries add to the count of scored friends; the player's own entry
					// instead updates the stored online best.
					if(fbf.GetID() != Global.currentPlayerFacebookInfos.GetID()){
						fbf.SetScore(strScore[1]);
						iFriendsWithScoreCount++;
					}
					else{
						fbf.SetScore(strScore[1]);
						GameStats.instance.iHighestScoreOnline_LT = int.Parse(strScore[1]);
					}
				}
			}
		}
		
		Global.arrFacebookFriends.Sort(Global.ScoreComparison);
		
		// Inserting player after the friends with a score if he doesn't have a score
		if(int.Parse(Global.currentPlayerFacebookInfos.GetScore()) < 0){
			// The player's entry moves to the index equal to the number of scored friends, e.g.
			// after three scored friends it lands at index 3.
			Global.arrFacebookFriends.Remove(Global.currentPlayerFacebookInfos);
			Global.arrFacebookFriends.Insert(iFriendsWithScoreCount, Global.currentPlayerFacebookInfos);
		}
		
		goOnline.friendContainer.CreateFriends();
		
		// Load photos
		InvokeRepeating( "LoadPhotosDelay", 0.5f, 0.5f );
	}
	
	// Facebook
	
	public void LoadPhotosDelay() {
		// Polled every 0.5 seconds; stops when iPhotoCount reaches FriendContainer.iTotalToLoad or
		// the friend count, whichever comes first, then shows the online panel and scrolls to the
		// player.
		Debug.Log("Foto Count: " + iPhotoCount);
		if(iPhotoCount >= FriendContainer.iTotalToLoad || iPhotoCount == Global.arrFacebookFriends.Count){
			CancelInvoke("LoadPhotosDelay");
			this.ChangeTo(STATE.PLAY_ONLINE);
			GlassMenuController.instance.ChangeTo( GlassMenuController.Status.LOGO );
			
			goOnline.friendContainer.ScrollToPlayerMenu();
		}
		
	}
}
