using UnityEngine;
using BravaRel.Utils;

/// <summary>
/// Asks the player to rate the game: rate opens the store page, never stops the question for good;
/// either closes the panel.
/// </summary>
public class RateThisGamePanel : MonoBehaviour {
	
	public const string STORE_URL = "http://play.google.com/store/apps/details?id=br.com.bravarel.monstercubefull";
	
	public MJUIButton btnRate;
	public MJUIButton btnNever;
	
	void Awake() {
		btnRate.OnRelease += HandleBtnRateOnRelease;
		btnNever.OnRelease += HandleBtnNeverOnRelease;
	}
	
	void OnDestroy() {
		btnRate.OnRelease -= HandleBtnRateOnRelease;
		btnNever.OnRelease -= HandleBtnNeverOnRelease;
	}
	
	public void Show() {
		Debug.Log("RateThisGamePanel Show");
		gameObject.SetActiveRecursively(true);
	}
	
	public void Close() {
		gameObject.SetActiveRecursively(false);
	}
	
	void HandleBtnRateOnRelease(GameObject target) {
		MJFlurry.LogEvent("Home - Rate Click");
		Application.OpenURL(STORE_URL);
		Close();
	}
	
	void HandleBtnNeverOnRelease(GameObject target) {
		MJFlurry.LogEvent("Home - Rate Never Click");
		GameData.instance.bNeverCallRateAgain = true;
		GameData.instance.Save();
		Close();
	}
}
