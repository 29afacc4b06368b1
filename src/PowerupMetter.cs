using UnityEngine;

/// <summary>
/// The fever bar: matched pieces fill it, and a full bar starts fever and empties.
/// </summary>
public class PowerupMetter : MonoBehaviour {

	private static PowerupMetter _instance = null;

	public static PowerupMetter instance{
		get{
			MJSingletonManager.FindSceneSingleton(ref _instance);
			return _instance;
		}
	}

	void OnApplicationQuit(){
		_instance = null;
	}

	/// <summary>
	/// The bar's fill; its width goes from 0 (empty) to fFullWidth (full).
	/// </summary>
	public exSprite sprBar;
	public float fFullWidth = 300f;

	/// <summary>
	/// Matched pieces that fill the bar: five matches of three.
	/// </summary>
	public int iPiecesToFever = 15;
	public int iPieces = 0;

	void Awake(){
		if(!MJSingletonManager.OnAwakeValidate(this, ref _instance, false))
			return;

		_instance = this;

		sprBar.width = 0;
	}

	public void AddMatch(int pCount){
		iPieces += pCount;

		if(iPieces >= iPiecesToFever){
			iPieces = 0;
			GameController.instance.UsePowerup();
		}

		sprBar.width = fFullWidth * iPieces / iPiecesToFever;
	}
}
