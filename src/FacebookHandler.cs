using UnityEngine;
using Prime31;
using BravaRel.Factory;

/// <summary>
/// Signs the player in through the Facebook plug-in and fills Global with the player and the friends.
/// Kept across scene loads.
/// </summary>
public class FacebookHandler : MonoBehaviour {
	
	public static FacebookHandler instance {
		get { return MJSingleton.GetSingleton<FacebookHandler> (true); }	
	}
	
	public void Init() {
		Facebook.init();
	}
	
	/// <summary>
	/// The answer is handled after the caller has shown its connecting state, as the plug-in's answer
	/// comes after the login call returns.
	/// </summary>
	public void Login() {
		Invoke("HandleLogin", 0);
	}
	
	void HandleLogin() {
		if (!Facebook.login()) {
			Debug.Log("Facebook login failed");
			GlassMenuController.instance.ChangeTo( GlassMenuController.Status.CONNECTION_FAILED );
			MainMenuController.instance.UnlockScreen();
			return;
		}
		
		// Signed in again without a logout, the player stays the one the kept friends list holds.
		if (Global.currentPlayerFacebookInfos == null) {
			FacebookProfile me = Facebook.getMe();
			FacebookFriend player = new FacebookFriend();
			player.SetID(me.id);
			player.SetName(me.name);
			Global.currentPlayerFacebookInfos = player;
		}
		
		// Continue is private to the menu; it is reached by message.
		MainMenuController.instance.gameObject.SendMessage("Continue");
	}
	
	/// <summary>
	/// The player and the friends, each with its photo; every photo loaded counts in the menu's
	/// iPhotoCount.
	/// </summary>
	public void GetFriends() {
		MainMenuController.instance.iPhotoCount = 0;
		
		Global.arrFacebookFriends.Add(Global.currentPlayerFacebookInfos);
		foreach (FacebookProfile profile in Facebook.getFriends()) {
			FacebookFriend friend = new FacebookFriend();
			friend.SetID(profile.id);
			friend.SetName(profile.name);
			Global.arrFacebookFriends.Add(friend);
		}
		
		foreach (FacebookFriend friend in Global.arrFacebookFriends) {
			friend.SetTexture(Facebook.getProfilePhoto(friend.GetID()));
			MainMenuController.instance.iPhotoCount++;
		}
	}
	
	public void Logout() {
		Facebook.logout();
		MainMenuController.instance.goOnline.friendContainer.DestroyFriends();
		Global.arrFacebookFriends.Clear();
		Global.currentPlayerFacebookInfos = null;
	}
}
