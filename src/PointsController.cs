using UnityEngine;
using BravaRel.Factory;

/// <summary>
/// The gameplay score and combo labels; each scored match also floats a PointsDisplay over the
/// piece last dropped.
/// </summary>
public class PointsController : MonoBehaviour {

	private static PointsController _instance = null;

	public static PointsController instance{
		get{
			MJSingletonManager.FindSceneSingleton(ref _instance);
			return _instance;
		}
	}

	void OnApplicationQuit(){
		_instance = null;
	}

	public exSpriteFont fntScore;
	public exSpriteFont fntCombo;

	void Awake(){
		if(!MJSingletonManager.OnAwakeValidate(this, ref _instance, false))
			return;

		_instance = this;
	}

	void Start(){
		fntScore.text = "0";
		fntCombo.text = "0";
	}

	/// <summary>
	/// Scores a match. Rule: the group's points times (1 + GameController.iChainCount), doubled
	/// during fever. iChainCount is the combo on screen when the match is made (GameController
	/// counts this match into it right after), e.g. 300 points in a combo of 2 during fever give
	/// 300 * 3 * 2 = 1800.
	/// </summary>
	public void AddPontuation(int pPoints){
		int iPoints = pPoints * (1 + GameController.instance.iChainCount);
		if(GameController.instance.bMultiplyPowerup)
			iPoints *= 2;

		GameStats.instance.AddScore(iPoints);
		fntScore.text = GameStats.instance.iScore_AG.ToString();

		PointsDisplay display = MJFactory.Get("PointsDisplay").GetComponent<PointsDisplay>();
		display.Show(iPoints, GameController.instance.transLastDropedCube.position);
	}

	public void UpdateCombo(){
		fntCombo.text = GameController.instance.iChainCount.ToString();
	}
}
