using UnityEngine;
using BravaRel.FlowAPI;

/// <summary>
/// The game's scene controller, kept across loads: MJFlow finds it in every scene and runs its
/// transitions out and in through it (the base transitions complete at once). Every scene load of
/// the game goes through LoadScene.
/// </summary>
public class ScenesController : MJSceneController {

	private static ScenesController _instance = null;

	public static new ScenesController instance
	{
		get
		{
			MJSingletonManager.FindOrCreateSingletonFor(ref _instance, true);
			return _instance;
		}
	}

	/// <summary>
	/// Raised with the scene's name when MJFlow's transition into it completes, which is after the
	/// new scene's Start calls.
	/// </summary>
	public event MJFlow.SceneLoaderHandler OnSceneLoadedTransitionComplete;

	protected override void OnAwake()
	{
		base.OnAwake();
		MJFlow.instance.OnTransitionInComplete += HandleFlowTransitionInComplete;
	}

	public void LoadScene(string pScene)
	{
		MJFlow.GoToScene(pScene);
	}

	void HandleFlowTransitionInComplete(MJDisplayState pTarget)
	{
		if (OnSceneLoadedTransitionComplete != null)
			OnSceneLoadedTransitionComplete(MJFlow.instance.targetScene);
	}
}
