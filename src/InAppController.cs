/*
 * Starts Android in-app billing through IABAndroid and turns its events into game state and UI
 * calls. Awake subscribes the handlers and then asks whether billing is available; a positive
 * answer sets the static ready flags. A successful purchase of the full-game product sets and
 * saves the purchased flag in GameData. Success, failure and cancel results are passed to
 * whichever of the two UI containers is assigned, with buyBoxContainer checked first so that at
 * most one is notified.
 */
using UnityEngine;

public class InAppController : MonoBehaviour
{
	public BuyBoxContainer buyBoxContainer;
	public BulletsContainer freeVersionAlert;
		
	/// <summary>
	/// Both flags start false and become true only when the billing check reports support; a false
	/// report leaves them as they were.
	/// </summary>
	public static bool bPurchaseReady = false;
	public static bool bInAppSupported = false;
	
	public static bool bRestoreTransactions = false;
	
	void Awake()
	{
		UnityEngine.Debug.Log("InAppPurchase initializing...");
		bRestoreTransactions = false;
		IABAndroid.init("YOUR_ANDROID_LICENSE_KEY");
		// Handlers are attached before the billing check at the end of Awake, so its result event
		// has a listener when it arrives.
		IABAndroidManager.purchaseCancelledEvent += HandleIABAndroidManagerpurchaseCancelledEvent;
		IABAndroidManager.purchaseFailedEvent += HandleIABAndroidManagerpurchaseFailedEvent;
		IABAndroidManager.purchaseSucceededEvent += HandleIABAndroidManagerpurchaseSucceededEvent;
		IABAndroidManager.billingSupportedEvent += HandleIABAndroidManagerbillingSupportedEvent;
		IABAndroidManager.transactionsRestoredEvent += HandleIABAndroidManagertransactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent += HandleIABAndroidManagertransactionRestoreFailedEvent;
		
		IABAndroid.startCheckBillingAvailableRequest();
	}
	
	void OnDestroy()
	{
		IABAndroidManager.purchaseCancelledEvent -= HandleIABAndroidManagerpurchaseCancelledEvent;
		IABAndroidManager.purchaseFailedEvent -= HandleIABAndroidManagerpurchaseFailedEvent;
		IABAndroidManager.purchaseSucceededEvent -= HandleIABAndroidManagerpurchaseSucceededEvent;
	}
	
	/// <summary>
	/// Static so any code can start a restore; the results come back through the restore events
	/// handled on the live instance.
	/// </summary>
	public static void RestorePurchases(){
		IABAndroid.restoreTransactions();
	}
	
	private void HandleIABAndroidManagerbillingSupportedEvent (bool obj)
	{
		if (obj)
		{
			bInAppSupported = obj;
			bPurchaseReady = obj;
		}
		UnityEngine.Debug.Log("billing suported: " + obj);
	}
	
	private void HandleIABAndroidManagerpurchaseSucceededEvent (string obj)
	{
		UnityEngine.Debug.Log("Purchased: " + obj);
		
		// Only "fullgame" and the "android.test.purchased" product ID unlock the game; any other
		// product ID is logged and ignored.
		if (obj == "fullgame" || obj == "android.test.purchased")
		{
			GameData.instance.bGamePurchased = true;
			// Saved at once so the unlock is kept even if the UI notification below finds no
			// container.
			GameData.instance.Save();
			
			// sends a message if it's on the buy page
			if (buyBoxContainer != null)
			{
				this.buyBoxContainer.InAppPurchased();
			}
			else if (this.freeVersionAlert)
			{
				this.freeVersionAlert.InAppPurchased();
			}
			
			return;
		}
		
	}
	
	private void HandleIABAndroidManagertransactionRestoreFailedEvent (string obj)
	{
		UnityEngine.Debug.Log("Restored failed: " + obj);
		
		if(this.buyBoxContainer)
		{
			this.buyBoxContainer.InAppError();
		}
		else if (this.freeVersionAlert)
		{
			this.freeVersionAlert.InAppError();
		}
	}
	
	
	private void HandleIABAndroidManagertransactionsRestoredEvent ()
	{
	}

	private void HandleIABAndroidManagerpurchaseFailedEvent (string obj)
	{
		UnityEngine.Debug.Log("Purchase Android Failed: " + obj);
		
		if(this.buyBoxContainer)
		{
			this.buyBoxContainer.InAppError();
		}
		else if (this.freeVersionAlert)
		{
			this.freeVersionAlert.InAppError();
		}
	}

	private void HandleIABAndroidManagerpurchaseCancelledEvent (string obj)
	{
		UnityEngine.Debug.Log("Purchase Android Cancelled: " + obj);
		
		if(this.buyBoxContainer)
		{
			this.buyBoxContainer.InAppCanceled();	
		}
		else if (this.freeVersionAlert)
		{
			this.freeVersionAlert.InAppCanceled();
		}
	}
}
