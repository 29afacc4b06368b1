//  MJSingletonManager
//
//		Helper class to assist with Singletons that cut accross scene loads,
//		also removing the requirerment of the manual intance of singleton within the ApplicationSingleton.
//
using System;
using System.Collections.Generic;

using UnityEngine;

public class MJSingletonManager : MonoBehaviour
{
	public static MJSingletonManager	_instance;
    private static GameObject			_runtimePool;
		
	// GHash created on demand based on the ClassName	
	public Dictionary<Type, GameObject> singletonsMap = new Dictionary<Type, GameObject>();
	// GList created on demand based on the ClassName	
	public List<GameObject> singletonGameObjects = new List<GameObject>();
	
		
    public static MJSingletonManager instance
    {
        get
        {
            if( _instance == null )
            {
                // The manager lives on the persistent pool object and is created on first use.
                _instance = runtimePool.AddComponent<MJSingletonManager>();
                DontDestroyOnLoad( _instance );
            }
            return _instance;
        }
    }


	/// <summary>
	/// Get a reference to the GameObject RuntimePool
	/// with DontDestroyOnLoad assigned, so the runtimePool will not destroyed on scene load.
	/// Use this GameObject when load runtime resources.
	/// </summary>
    public static GameObject runtimePool
    {
        get
        {
            if( _runtimePool == null )
            {
                _runtimePool = new GameObject( "RuntimePool" );
                // The pool survives scene loads, so every singleton parented under it persists
                // with it.
                DontDestroyOnLoad( _runtimePool );
            }
            return _runtimePool;
        }
    }

	void OnLevelWasLoaded( int level ) 
	{
	}
	
	#region Helper methods
	
	/// <summary>
	/// Finds the script singleton.
	/// Creates an empty instance for the script singleton.
	/// </summary>
	/// <param name='classInstance'></param>
	public static void FindScriptSingleton<T>( ref T classInstance ) where T : new()
	{
		// Only for plain classes: it creates a new instance with new T(), with no GameObject.
		if( classInstance == null )		classInstance = new T();
	}
	
	/// <summary>
	/// Finds the scene singleton.
	/// Logs error if reference instance is not found.
	/// </summary>
	/// <param name='classInstance'></param>
	public static void FindSceneSingleton<T>( ref T classInstance )
	{
		string className = typeof( T ).FullName;
		
		// Only logs an error; the reference is left null for the caller to handle.
		if( classInstance == null )
           	Debug.LogError( "<MJError>:  The script \"" + className + "\" was not found in any GameObject in current scene. Try another Singleton Type or add it to a GameObject in scene.");
	}
	
	
	/// <summary>
	/// Finds the or create singleton for.
	/// </summary>
	/// <param name='scriptInstance'></param>
	public static void FindOrCreateSingletonFor<T>(ref T scriptInstance) where T : Component
	{
		FindOrCreateSingletonFor(ref scriptInstance, true);
	}
	
	/// <summary>
	/// Finds the or create singleton for.
	/// </summary>
	/// <param name='scriptInstance'></param>
	public static void FindOrCreateSingletonFor<T>(ref T scriptInstance, bool persist) where T : Component
	{
		// find singleton
        instance.FindGameObjectInstance<T>( persist );
        // The GameObject is registered first, so FindScriptInstance always has a host to add the
        // component to.
        instance.FindScriptInstance( ref scriptInstance, persist );
	}
	
    /// <summary>
    /// Called on all Awake() events so that we can make sure no duplicate instances are kept.
    /// </summary>
    /// <param name="thisInstance">This instance.</param>
    /// <param name="classInstance">Class instance.</param>
    public static bool OnAwakeValidate<T>( T thisInstance, ref T classInstance ) where T : Component
    {
		return OnAwakeValidate( thisInstance, ref classInstance, true );
	}
	
	   /// <summary>
    /// Called on all Awake() events so that we can make sure no duplicate instances are kept.
    /// </summary>
    /// <param name="thisInstance">This instance.</param>
    /// <param name="classInstance">Class instance.</param>
    public static bool OnAwakeValidate<T>( T thisInstance, ref T classInstance, bool persist ) where T : Component
    {
        // A different instance already registered wins: every other object of this type is
        // destroyed and the caller must stop.
        if( classInstance != null && classInstance != thisInstance )
        {
			// Destroy these instances
            T[] arrLoadedInstances = (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
            // DestroyImmediate removes the whole GameObject, including any other components on it.
            foreach( T loadedInstance in arrLoadedInstances )
            {
                // Compares with the registered instance, so thisInstance is destroyed along with
                // the other duplicates.
                if( loadedInstance != classInstance )
                    DestroyImmediate( loadedInstance.gameObject );
            }
			
			return false;
        }
        
        if( classInstance == null )
        {
            classInstance = thisInstance;
			
		  	// Only the first instance to register is made persistent.
		  	if(persist)		DontDestroyOnLoad( classInstance );
        }
		
		return true;
	}
	
	/// <summary>
	/// Gets the GameObject containing for given class.
	/// - GameObjects assigned as singletons.
	/// </summary>
	/// <returns>
	/// The game object for class.
	/// </returns>
	public static GameObject GetGameObjectByType<T>( )
    {
		GameObject singletonObject = null;

        // Returns null for a type never registered through FindGameObjectInstance.
        if( instance.singletonsMap.ContainsKey(typeof(T)) )
        {
			singletonObject = instance.singletonsMap[typeof(T)];
        }
		
		return singletonObject;
    }
    #endregion
	
	#region Instantiating Singleton Methods
	
	/// <summary>
	/// Finds or creates the GameObject singleton that 
	/// holds the specified script class and registers it in the singletons map.
	/// </summary>
	/// <param name="persist">Whether the GameObject survives scene loads.</param>
	private void FindGameObjectInstance<T>( bool persist )
		{
			// if we haven't found this singleton
			GameObject singletonObject = GetGameObjectByType<T>();
			if( singletonObject == null )
			{
				// set our name via ClassName
				string className = typeof( T ).FullName;
				// A scene object named after the type's full name is taken over before a new one
				// is created.
				singletonObject = GameObject.Find( className );

				if( singletonObject == null ) // create object
				{
					singletonObject = new GameObject( className );
					// A new host goes under the pool, so it also survives scene loads through the
					// pool's persistence.
					singletonObject.transform.parent = runtimePool.transform;
				}
				
				if(persist)		DontDestroyOnLoad( singletonObject );
			}
			 
			// Registered once per type, and again when the stored object has since been destroyed.
			if( !instance.singletonsMap.ContainsKey(typeof(T)) || instance.singletonsMap[typeof(T)] == null )
			{
				singletonGameObjects.Add( singletonObject );				
				instance.singletonsMap[typeof(T)] = singletonObject;
			}		
		}

	
	// Finds an object of class type T or adds one to the singleton GameObject and assigns it to [scriptClass]
	private void FindScriptInstance<T>( ref T scriptClass, bool persist ) where T : Component
	{
		// find singleton
		GameObject singletonObject = GetGameObjectByType<T>();
         
        // if scriptClass is null, Add a Component on the 
        // singleton GameObject. 
        if( scriptClass == null )
            // Script Not Found? Attemp to find it via Unity
            scriptClass = (T) UnityEngine.Object.FindObjectOfType(typeof(T));
		
        // An existing component anywhere in the scene is preferred; one is added to the host only
        // when none exists.
        if( scriptClass == null )
        {
			// not found in unity project create a new one
            scriptClass = singletonObject.AddComponent( typeof( T ) ) as T;
			if(persist)		DontDestroyOnLoad( scriptClass );
		}
	}
	
	#endregion
}
