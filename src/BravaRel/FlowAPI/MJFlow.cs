namespace BravaRel.FlowAPI 
{
	using BravaRel.Factory;
	
	using UnityEngine;
	
	/// <summary>
	/// Simple class to ease scene flow transitions.
	/// Manges Pre-Loading scene and loading target scene, also exposing events to support animated transitions.
	/// 
	/// The properties required are to have a scene which will be called pre-loaded which can run some animation and has the script MJSceneController attatched.
	/// The second scene is the target scene, which is loaded into should use MJSceneController to trigger transitions when the scene has been loaded.
	/// 
	/// </summary>
	public class MJFlow : MonoBehaviour 
	{	
#region Events
		/// <summary>
		/// Called when the scene has strart loading a specific scene.
		/// </summary>
		public event SceneLoaderHandler OnPreLoadStart;
		/// <summary>
		/// Called when the scene has strart loading a specific scene.
		/// </summary>
		public event SceneLoaderHandler OnSceneLoadStart;
		/// <summary>
		/// Called when the scene has newly loaded a specific scene.
		/// </summary>
		public event SceneLoaderHandler OnSceneLoadComplete;
		/// <summary>
		/// Called when the scene has just transitioned out of the scene when leaving.
		/// </summary>
		public event TransitionHandler OnTransitionOut;
		/// <summary>
		/// Called when the scene has just transitioned out of the scene when leaving.
		/// </summary>
		public event TransitionHandler OnTransitionOutComplete;
		/// <summary>
		/// Called when the scene has started transitioning into the target scene when entering.
		/// </summary>
		public event TransitionHandler OnTransitionIn;
		/// <summary>
		/// Called when the scene has just transitioned into the target scene when entering.
		/// </summary>
		public event TransitionHandler OnTransitionInComplete;
		
#endregion
		
#region Delegates
		/// <summary>
		/// A delegate to trigger scene load events.
		/// </summary>
		public delegate void SceneLoaderHandler ( string pScene );
		/// <summary>
		/// A delegate to be used in the event system regarding transitions in and out.
		/// </summary>
		public delegate void TransitionHandler ( MJDisplayState pTarget );
#endregion
		
#region Private attributes
		// This scene will be called to playback transition animations. 
		// It will also manage the loading of the next scene and tigger events to playback additional transitions
		public string preLoadingSceneName;
		
		/// <summary>
		/// Exactly one of the two loading flags is set while an async load runs; CheckLoading uses
		/// them to pick the next step.
		/// </summary>
		protected bool _bLoadingPreLoadScene = false;
		protected bool _bLoadingTargetScene = false;
		protected AsyncOperation _asyncLoader;
				
		protected string _targetScene;		
		protected string _prevScene;
#endregion
		
#region Public methods

		/// <summary>
		/// Gets the instance MJFlow with auto instantiatian.
		/// If an instance does not exist, it is created.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static MJFlow instance
		{
			// Passing true lets the singleton be created when none exists, so GoToScene works from
			// any scene.
			get
			{
				// Invokes only this helper passing MJFlow as a generic value.
				return MJSingleton.GetSingleton<MJFlow>(true);
			}
		}
			
		/// <summary>
		/// Gets the target scene.
		/// </summary>
		/// <value>
		/// The target scene.
		/// </value>
		public string targetScene
		{
			get{	return _targetScene;	}
		}
		
		/// <summary>
		/// Gets the prev scene.
		/// </summary>
		/// <value>
		/// The prev scene.
		/// </value>
		public string prevScene
		{
			get{	return _prevScene;	}
		}
		
		/// <summary>
		/// Goes to scene.
		/// </summary>
		/// <param name='pScene'>
		/// P scene.
		/// </param>
		public static void GoToScene(string pScene)
		{
			// Set scene names
			instance._prevScene = instance._targetScene;
			// The old target becomes the previous scene, so the warning about a missing controller
			// names the scene being left.
			instance._targetScene = pScene;
			
			// The current scene transitions out first; loading only starts once that transition
			// reports completion.
			instance.LoadPreLoadScene();
		}
		
#endregion
		
#region Private methods
		/// <summary>
		/// Loads the pre load scene first.
		/// </summary>
		protected void LoadPreLoadScene()
		{					
			if( OnPreLoadStart != null )    OnPreLoadStart( _targetScene );
			
			MJSceneController sceneController = (MJSceneController)FindObjectOfType(typeof(MJSceneController));
			
			if( sceneController != null )
			{
				if( OnTransitionOut != null )   OnTransitionOut(sceneController);
				
				// The handler removes itself on completion, so a controller reused across loads
				// does not pile up subscriptions.
				sceneController.OnTransitionOutComplete += HandleCurrentSceneTransitionOutComplete;
				
				sceneController.TransitionOut();
			}
			else
			{
				// No Scene Controller found.
				HandleCurrentSceneTransitionOutComplete();
				
				// The fallback runs synchronously before this warning, so loading has already
				// begun when it is logged.
				Debug.LogWarning( "MJFLow: No Scene Controller Class was not found for the scene \"" + _prevScene + "\"" );
			}
		}
		
		/// <summary>
		/// Handles the current scene transition out.
		/// Loads next level when complete.
		/// </summary>
		protected void HandleCurrentSceneTransitionOutComplete( MJDisplayState pTarget = null)
		{
			// Runs before any load starts, while the old scene still exists.
			MJSingleton.instance.BeforeLoadLevelCheck();

			Debug.Log("MJFlow::HandleCurrentSceneTransitionOutComplete");

			// Sets back the delegate
			if( pTarget != null )
			{
				pTarget.OnTransitionOutComplete -= HandleCurrentSceneTransitionOutComplete;
			}
            
            if( OnTransitionOutComplete != null )    OnTransitionOutComplete(pTarget);

			// Marks the pre-load phase, so the next finished async operation leads on to
			// LoadTargetScene.
			_bLoadingPreLoadScene = true;
			_bLoadingTargetScene = false;
			
			// Without a pre-loading scene (null, or left blank in the inspector) the target scene is
			// loaded directly
			if(string.IsNullOrEmpty(preLoadingSceneName))
			{
				LoadTargetScene();
			} 
			else
			{
				// CheckLoading polls this operation every LateUpdate and moves on once isDone is
				// set.
				_asyncLoader = Application.LoadLevelAsync(preLoadingSceneName);
			}
		}
		
		/// <summary>
		/// Loads the target scene.
		/// </summary>
		protected void LoadTargetScene()
		{
			Debug.Log("MJFlow::LoadTargetScene");
			
			if( OnSceneLoadStart != null )	OnSceneLoadStart( _targetScene );
			
			_bLoadingPreLoadScene = false;
			// Switching the flags here sends the next finished load to TargetSceneLoaded, not back
			// to LoadTargetScene.
			_bLoadingTargetScene = true;
			
			// Load Next Scene
			_asyncLoader = Application.LoadLevelAsync(_targetScene);
		}
		
		/// <summary>
		/// Targets the scene loaded.
		/// </summary>
		protected void TargetSceneLoaded()
		{
			Debug.Log("MJFlow::TargetSceneLoaded: " + Application.loadedLevel.ToString());
			
			// Reset flags
			_asyncLoader = null;
			// Both flags are cleared, so CheckLoading does nothing until the next GoToScene.
			_bLoadingTargetScene = false;
			_bLoadingPreLoadScene = false;
			
			// Trigger event
			if( OnSceneLoadComplete != null )	OnSceneLoadComplete( _targetScene );
				
			// transition in
			MJSceneController sceneController = (MJSceneController)FindObjectOfType(typeof(MJSceneController));
			
            // Raised even when no controller is found, so listeners may receive null.
            if( OnTransitionIn != null )    OnTransitionIn(sceneController);
			
			if( sceneController != null )
			{
				Debug.Log("LoadTargetScene: " + Application.loadedLevel.ToString() + ", " + sceneController.ToString() + ", " + targetScene);

				// Subscribed before TransitionIn, because the base TransitionIn finishes
				// synchronously and would raise the event at once.
				sceneController.OnTransitionInComplete += HandleNextSceneTransitionInComplete;
				
				sceneController.TransitionIn();
			}
			else
			{
				// No Scene Controller found.
				
				HandleNextSceneTransitionInComplete();
				
				Debug.LogWarning( "MJFLow: No Scene Controller Class was not found for the scene \"" + targetScene + "\"" );
			}
		}
		
		/// <summary>
		/// Handles the next scene transition in complete.
		/// </summary>
		protected void HandleNextSceneTransitionInComplete( MJDisplayState pTarget = null )
		{
			Debug.Log("MJFlow::HandleNextSceneTransitionInComplete");

			// Sets back the delegate
			if( pTarget != null )
			{
				pTarget.OnTransitionInComplete -= HandleNextSceneTransitionInComplete;
			}
			
			if( OnTransitionInComplete != null )    OnTransitionInComplete( pTarget );
		}
		
		void LateUpdate()
		{
			CheckLoading();
		}
		
		/// <summary>
		/// Checks the async loader and moves on when the current load is done.
		/// </summary>
		protected virtual void CheckLoading()
		{
			// The second loading flag check keeps the two branches apart, so only one step runs
			// per frame.
			if( _bLoadingPreLoadScene && _asyncLoader != null && _asyncLoader.isDone && !_bLoadingTargetScene )
			{
				LoadTargetScene();
			}
			else if( _bLoadingTargetScene && _asyncLoader != null && _asyncLoader.isDone && !_bLoadingPreLoadScene )
			{
				TargetSceneLoaded();
			}
		}
#endregion
	}

}
