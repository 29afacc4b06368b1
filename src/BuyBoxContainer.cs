using UnityEngine;

/// <summary>
/// The box that sells the full game: buy asks the billing plug-in for "fullgame", restore asks it for the
/// earlier purchases, close hides the box. InAppController passes the plug-in's answers here.
/// </summary>
public class BuyBoxContainer : MonoBehaviour {
	
	public MJUIButton btnBuy;
	public MJUIButton btnRestore;
	public MJUIButton btnClose;
	
	void Awake() {
		btnBuy.OnRelease += HandleBtnBuyOnRelease;
		btnRestore.OnRelease += HandleBtnRestoreOnRelease;
		btnClose.OnRelease += HandleBtnCloseOnRelease;
	}
	
	void OnDestroy() {
		btnBuy.OnRelease -= HandleBtnBuyOnRelease;
		btnRestore.OnRelease -= HandleBtnRestoreOnRelease;
		btnClose.OnRelease -= HandleBtnCloseOnRelease;
	}
	
	public void Open() {
		Debug.Log("BuyBoxContainer Open");
		gameObject.SetActiveRecursively(true);
	}
	
	public void Close() {
		Debug.Log("BuyBoxContainer Close");
		gameObject.SetActiveRecursively(false);
	}
	
	void HandleBtnBuyOnRelease(GameObject target) {
		// Waiting shows first: the plug-in may answer before purchaseProduct returns.
		PurchasingDisplay.instance.ShowWaiting();
		IABAndroid.purchaseProduct("fullgame");
	}
	
	void HandleBtnRestoreOnRelease(GameObject target) {
		PurchasingDisplay.instance.ShowWaiting();
		InAppController.RestorePurchases();
	}
	
	void HandleBtnCloseOnRelease(GameObject target) {
		Close();
	}
	
	public void InAppPurchased() {
		PurchasingDisplay.instance.ShowPurchaseSuccess();
		Close();
	}
	
	/// <summary>
	/// The box stays open after an error or a cancel, so the player can try again or close it.
	/// </summary>
	public void InAppError() {
		PurchasingDisplay.instance.ShowError();
	}
	
	public void InAppCanceled() {
		PurchasingDisplay.instance.Close();
	}
}
