using UnityEngine;

/// <summary>
/// The first game's guided steps: one panel per step (0 to 5) and, inside step 5, two combo
/// panels. GameController moves the steps on; past step 5 the tutorial is over for good and the
/// game goes on as a normal one.
/// </summary>
public class TutorialController : MonoBehaviour {

	private static TutorialController _instance = null;

	public static TutorialController instance{
		get{
			MJSingletonManager.FindSceneSingleton(ref _instance);
			return _instance;
		}
	}

	void OnApplicationQuit(){
		_instance = null;
	}

	/// <summary>
	/// Step panels, index = step: 0 see the pieces, 1 hold, 2 drop, 3 match, 4 rotate, 5 combo.
	/// </summary>
	public GameObject[] arrStepPanels;
	/// <summary>
	/// Step 5's panels: 0 asks for matches in a row, 1 for one more after the first combo.
	/// </summary>
	public GameObject[] arrComboPanels;

	public int iActualStep = 0;
	public int iComboStep = 0;

	private const int LAST_STEP = 5;

	void Awake(){
		if(!MJSingletonManager.OnAwakeValidate(this, ref _instance, false))
			return;

		_instance = this;

		foreach(GameObject goPanel in arrStepPanels)
			goPanel.SetActiveRecursively(false);
		foreach(GameObject goPanel in arrComboPanels)
			goPanel.SetActiveRecursively(false);
	}

	public void ShowActualStep(){
		arrStepPanels[iActualStep].SetActiveRecursively(true);
	}

	public void HideActualStep(){
		arrStepPanels[iActualStep].SetActiveRecursively(false);
	}

	/// <summary>
	/// Past the last step the panels are hidden and the tutorial is switched off and saved.
	/// </summary>
	public void NextStep(){
		HideActualStep();
		iActualStep++;

		if(iActualStep > LAST_STEP){
			HideComboStep();
			GameData.instance.bShowTutorial = false;
			GameData.instance.Save();
			return;
		}

		ShowActualStep();
	}

	public void CallNextStepAfter(float pSeconds){
		Invoke("NextStep", pSeconds);
	}

	public void HideComboStep(){
		arrComboPanels[iComboStep].SetActiveRecursively(false);
	}

	/// <summary>
	/// The combo step changes at once; its panel shows after pSeconds.
	/// </summary>
	public void ShowComboStepAfterSeconds(int pStep, float pSeconds){
		iComboStep = pStep;
		Invoke("ShowComboStep", pSeconds);
	}

	private void ShowComboStep(){
		arrComboPanels[iComboStep].SetActiveRecursively(true);
	}
}
