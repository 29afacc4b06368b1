using UnityEngine;

/// <summary>
/// One row of the friends list: the friend's name, weekly score and rank, and which of invite, share or
/// brag the row offers.
/// </summary>
public class FacebookFriendMenu : MonoBehaviour {
	
	public exSpriteFont fntName;
	public exSpriteFont fntScore;
	public exSpriteFont fntRank;
	
	public GameObject goInvite;
	public GameObject goShare;
	public GameObject goBrag;
	
	/// <summary>
	/// Shows the name; the score and rank stay empty and no offer shows until set.
	/// </summary>
	public void SetFacebookFriend(FacebookFriend pFriend) {
		fntName.text = pFriend.GetName();
		fntScore.text = "";
		fntRank.text = "";
		
		ShowOffer(null);
	}
	
	public void SetScore(string pScore) {
		fntScore.text = pScore;
	}
	
	public void SetRank(int pRank) {
		fntRank.text = pRank.ToString();
	}
	
	public void SetInvite() {
		ShowOffer(goInvite);
	}
	
	public void SetShare() {
		ShowOffer(goShare);
	}
	
	public void SetBrag() {
		ShowOffer(goBrag);
	}
	
	void ShowOffer(GameObject pOffer) {
		goInvite.SetActiveRecursively(goInvite == pOffer);
		goShare.SetActiveRecursively(goShare == pOffer);
		goBrag.SetActiveRecursively(goBrag == pOffer);
	}
}
