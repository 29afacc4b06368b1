/*
 * Holds the online panel's buttons and Facebook label. MainMenuController calls OnBecomeVisible
 * and OnBecomeInvisible as it slides to and from this panel, so the play and back handlers only
 * run while the panel is shown.
 */
using UnityEngine;
using BravaRel.Utils;
using BravaRel.Factory;

public class PlayOnlineView : MonoBehaviour {
	
	
	public MJUIButton btnPlay;
	public MJUIButton btnUnlock;
	
	public exSpriteFont txtFacebookLabel;
	
	public FriendContainer friendContainer;
	public exSprite sprWifi;
	public GameObject	goConnectMetter;

	/// <summary>
	/// Handlers are added each time the panel is shown and removed when it is hidden.
	/// </summary>
	public void OnBecomeVisible() {
		btnPlay.OnRelease += HandleBtnPlayOnRelease;
		btnUnlock.OnRelease += HandleBtnUnlockOnRelease;
	}
	
	/// <summary>
	/// Sends the menu back from the online panel to MAINMENU, which also unsubscribes these
	/// handlers.
	/// </summary>
	void HandleBtnUnlockOnRelease (GameObject target)
	{
		MainMenuController.instance.ChangeTo(MainMenuController.STATE.MAINMENU);
	}
	
	void HandleBtnPlayOnRelease (GameObject target)
	{
		ScenesController.instance.LoadScene("SceneGameplay");
		MJFlurry.LogEvent("Home - Play Online - Play Click");
	}
	
	void OnDestroy() {
		btnPlay.OnRelease -= HandleBtnPlayOnRelease;
		btnUnlock.OnRelease -= HandleBtnUnlockOnRelease;
		
		OnBecomeInvisible();
	}
	
	public void OnBecomeInvisible() {
		btnPlay.OnRelease -= HandleBtnPlayOnRelease;
		btnUnlock.OnRelease -= HandleBtnUnlockOnRelease;
	}
}
