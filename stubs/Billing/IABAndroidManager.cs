// Stands in for the Prime31 Android billing plug-in's event manager (IABAndroidManager, the object that
// receives Google Play billing answers). Static events; the billing stand-in raises them through the
// methods below, and a purchase succeeds only by a test calling purchaseSucceeded. Nothing raises
// purchaseCancelledEvent or transactionsRestoredEvent.
using System;
using UnityEngine;

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	public static void billingSupported(bool pSupported)
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent(pSupported);
	}

	public static void purchaseSucceeded(string pProductId)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(pProductId);
	}

	public static void purchaseFailed(string pError)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(pError);
	}

	public static void transactionRestoreFailed(string pError)
	{
		if (transactionRestoreFailedEvent != null)
			transactionRestoreFailedEvent(pError);
	}
}
