using UnityEngine;

/// <summary>
/// Base of the UI components that must know whether they are shown.
/// </summary>
public class MJBase : MonoBehaviour {

	/// <summary>
	/// True while this object and every parent are active.
	/// </summary>
	public bool isVisible {
		get {
			for(Transform t = transform; t != null; t = t.parent) {
				if(!t.gameObject.active) return false;
			}
			return true;
		}
	}
}
