using UnityEngine;

/// <summary>
/// The options' content under the hatch: shown when the hatch opens, hidden once it has closed.
/// </summary>
public class ConfigView : MonoBehaviour {
	
	void Awake() {
		OnCloseOptions();
	}
	
	public void OnOpenOptions() {
		gameObject.SetActiveRecursively(true);
	}
	
	public void OnCloseOptions() {
		gameObject.SetActiveRecursively(false);
	}
}
