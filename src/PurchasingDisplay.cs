using UnityEngine;
using BravaRel.Factory;

/// <summary>
/// The message shown while a purchase is asked for and with its answer: one panel each for waiting,
/// success and error. The answers close by themselves after a few seconds.
/// </summary>
public class PurchasingDisplay : MonoBehaviour {
	
	public GameObject goWaiting;
	public GameObject goSuccess;
	public GameObject goError;
	
	public float fAnswerTime = 3;
	
	public static PurchasingDisplay instance {
		get { return MJSingleton.GetSingleton<PurchasingDisplay> (false); }	
	}
	
	void Awake() {
		Close();
	}
	
	public void ShowWaiting() {
		Debug.Log("PurchasingDisplay Waiting");
		Show(goWaiting);
	}
	
	public void ShowPurchaseSuccess() {
		Debug.Log("PurchasingDisplay Purchase Success");
		Show(goSuccess);
		Invoke("Close", fAnswerTime);
	}
	
	public void ShowError() {
		Debug.Log("PurchasingDisplay Error");
		Show(goError);
		Invoke("Close", fAnswerTime);
	}
	
	public void Close() {
		Show(null);
	}
	
	/// <summary>
	/// Shows one panel and hides the others; a pending close of an earlier answer is dropped.
	/// </summary>
	void Show(GameObject pPanel) {
		CancelInvoke("Close");
		
		goWaiting.SetActiveRecursively(goWaiting == pPanel);
		goSuccess.SetActiveRecursively(goSuccess == pPanel);
		goError.SetActiveRecursively(goError == pPanel);
	}
}
