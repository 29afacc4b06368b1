namespace BravaRel.Factory
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Singleton access on top of MJSingletonManager, with a cache per type.
	/// A cached object that was destroyed compares == null and is looked up again.
	/// </summary>
	public class MJSingleton
	{
		private static MJSingleton _instance;
		private static Dictionary<Type, Component> _singletons = new Dictionary<Type, Component>();

		public static MJSingleton instance
		{
			get
			{
				if( _instance == null )		_instance = new MJSingleton();
				return _instance;
			}
		}

		/// <summary>
		/// pCreate true: an existing live T, or a new one on a kept object (MJSingletonManager).
		/// pCreate false: an existing live T only, else null.
		/// </summary>
		public static T GetSingleton<T>( bool pCreate ) where T : Component
		{
			Component lCached;
			T lSingleton = null;
			if( _singletons.TryGetValue( typeof(T), out lCached ) && lCached != null )
				lSingleton = (T)lCached;

			if( lSingleton == null )
			{
				if( pCreate )
					MJSingletonManager.FindOrCreateSingletonFor( ref lSingleton, true );
				else
					lSingleton = (T)UnityEngine.Object.FindObjectOfType( typeof(T) );

				_singletons[typeof(T)] = lSingleton;
			}
			return lSingleton;
		}

		/// <summary>
		/// Called before a scene load: drops from MJSingletonManager's map every singleton object the
		/// load destroys, so it is found or made afresh in the next scene. Only objects under
		/// MJSingletonManager.runtimePool are known to be kept; any other is dropped too, and if it
		/// was kept it is simply found again.
		/// </summary>
		public void BeforeLoadLevelCheck()
		{
			MJSingletonManager lManager = MJSingletonManager.instance;
			Transform lPool = MJSingletonManager.runtimePool.transform;

			foreach( Type lType in new List<Type>( lManager.singletonsMap.Keys ) )
			{
				GameObject lObject = lManager.singletonsMap[lType];
				if( lObject == null || lObject.transform.root != lPool )
				{
					lManager.singletonsMap.Remove( lType );
					lManager.singletonGameObjects.Remove( lObject );
				}
			}
		}
	}
}
