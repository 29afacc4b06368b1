namespace BravaRel.FlowAPI
{
	using UnityEngine;
	using BravaRel.Factory;
	
	/// <summary>
	/// A handler to control scene transitions.
	/// </summary>
	public abstract class MJSceneController : MJDisplayStateContainer
	{		
		/// <summary>
		/// Abstract: every scene controller is a subclass that supplies its own transitions.
		/// </summary>
		protected MJSceneController() : base ()
		{
		}
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static MJSceneController instance
		{
			// False means no instance is created; a scene without a controller gives whatever
			// lookup of an existing one returns.
			get { return MJSingleton.GetSingleton<MJSceneController>(false); }
		}
		
		/// <summary>
		/// Inits this script.
		/// </summary>
		protected override void OnAwake ()
		{
			base.OnAwake();
		}
	}
}
