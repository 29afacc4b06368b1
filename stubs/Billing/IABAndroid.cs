// Stands in for the Prime31 Android in-app billing plug-in (IABAndroid calls into Google Play billing).
// It says billing is supported, answers every purchase as unpaid (purchaseFailedEvent) and every restore as
// failed (transactionRestoreFailedEvent). It checks and makes no licence key. Answers come at once, through
// IABAndroidManager's events. Prints one line per call.
using UnityEngine;

public static class IABAndroid
{
	public static void init(string pPublicKey)
	{
		Debug.Log("IAB init");
	}

	public static void startCheckBillingAvailableRequest()
	{
		Debug.Log("IAB startCheckBillingAvailableRequest");
		IABAndroidManager.billingSupported(true);
	}

	public static void purchaseProduct(string pProductId)
	{
		Debug.Log("IAB purchaseProduct " + pProductId);
		IABAndroidManager.purchaseFailed(pProductId + ": not paid");
	}

	public static void restoreTransactions()
	{
		Debug.Log("IAB restoreTransactions");
		IABAndroidManager.transactionRestoreFailed("no purchase to restore");
	}
}
