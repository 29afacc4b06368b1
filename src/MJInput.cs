/*
 * Turns left-mouse input into per-object events. Each frame, Update raycasts through the active
 * cameras, filtered by layerMask, to find the object under the pointer and dispatches events to
 * callbacks registered for that object. Registrations live in static dictionaries, one per event
 * type and keyed by GameObject, so every MJInput shares them. A press records the hit object;
 * while it stays set, each frame measures the pointer delta and sends MOVE. On release the pressed
 * object gets RELEASE if the pointer is still over it, otherwise RELEASE_OUT, and then a SWIPE if
 * the last delta is large enough.
 */
using UnityEngine;
using System.Collections.Generic;
using BravaRel.Factory;

public class MJInput : MonoBehaviour
{	
	/// <summary>
	/// Filled once from FindObjectsOfType on the first read of allCameras and reused afterwards, so
	/// cameras added later are not included.
	/// </summary>
	public static Camera[] _allCameras;
	/// <summary>
	/// Screen pixels that the release-frame delta must exceed on x or y, in either direction, for a
	/// SWIPE.
	/// </summary>
	public static float minSwipeOffset = 0.1f;
	
	/// <summary>
	/// Pointer movement since the previous GetPosition call; it is zero right after a press.
	/// </summary>
	public Vector3 deltaPosition =  new Vector3();
	public Vector3 currentPosition =  new Vector3();
	
	/// <summary>
	/// Object under the pointer at the previous FindCurrentSelectedObject call; on release this is
	/// the object that was pressed.
	/// </summary>
	public GameObject prevSelectedObject;
	/// <summary>
	/// Set on press and cleared after release. While it is non-null, Update sends MOVE each frame.
	/// </summary>
	public GameObject	currentSelectedObject;
	
	/// <summary>
	/// DoRaycast can hit only layers in this mask; Start sets it to the "Interface" layer.
	/// </summary>
	public LayerMask layerMask;
	public LayerMask lockedLayers;
	
	private Vector3 _prevInputPosition = Vector3.zero;
	
	public enum EventType
	{
		PRESS, RELEASE, RELEASE_OUT, SWIPE, GESTURE, MOVE
	}
	
	public delegate void ListenerInputHandler(MJInputEvent response);
	
	/// <summary>
	/// Each event type has its own map from object to callbacks, and GetDictByEventType picks the
	/// map. Removal can leave a list empty, but keys are not removed.
	/// </summary>
	private static Dictionary<GameObject, List<ListenerInputHandler>> 	pressListeners =  new Dictionary<GameObject, List<ListenerInputHandler>>();
	private static Dictionary<GameObject, List<ListenerInputHandler>>		releaseListeners =  new Dictionary<GameObject, List<ListenerInputHandler>>();
	private static Dictionary<GameObject, List<ListenerInputHandler>>		releaseOutListeners =  new Dictionary<GameObject, List<ListenerInputHandler>>();
	private static Dictionary<GameObject, List<ListenerInputHandler>>		swipeListeners =  new Dictionary<GameObject, List<ListenerInputHandler>>();
	private static Dictionary<GameObject, List<ListenerInputHandler>>		gestureListeners =  new Dictionary<GameObject, List<ListenerInputHandler>>();
	private static Dictionary<GameObject, List<ListenerInputHandler>>		moveListeners =  new Dictionary<GameObject, List<ListenerInputHandler>>();
	
	[SerializeField]
	private Camera[] _activeCameras;
	
	public static MJInput instance { 
		get { 
			return MJSingleton.GetSingleton<MJInput>(true);
		}
	}	
	
	public static Camera[] allCameras {
		get {
			if (_allCameras == null) {				
				instance.FindAllCameras();				
				
			}
			return _allCameras;	
		}
		
	}
	
	
	/// <summary>
	/// With nothing assigned, this falls back to every camera in the scene.
	/// </summary>
	public Camera[] activesCameras {
		get {
			if (_activeCameras == null) {
				_activeCameras = allCameras;
			}			
			return _activeCameras;
		}
		set {
			_activeCameras = value;
		}
	}
	
	
	/// <summary>
	/// Replaces the layer mask with "Interface" and the active cameras with all cameras, so
	/// SetLayerMask or SetActiveCameras calls made before Start are overwritten.
	/// </summary>
	protected void Start() {
		SetLayerMask("Interface");
		MJInput.SetActiveCameras(allCameras);
	}
	
	
	/*******************************	LISTENERS		******************************/	
	
	public static void AddListener (EventType eventType, GameObject[] targets, ListenerInputHandler callback)  {
		MJInput.AddListener(eventType, targets, callback, false);
	}
	
	
	/// <summary>
	/// The array form applies the same registration to each target in turn.
	/// </summary>
	public static void AddListener (EventType eventType, GameObject[] targets, ListenerInputHandler callback, bool childrenFlow) {
		foreach (GameObject target in targets) {
			MJInput.AddListener(eventType, target, callback, childrenFlow);
		}
	}
	
	
	/// <summary>
	/// With childrenFlow, the callback is registered on target and, recursively, on every
	/// descendant, so a hit on any part of the hierarchy reaches it.
	/// </summary>
	public static void AddListener (EventType eventType, GameObject target, ListenerInputHandler callback, bool childrenFlow) {
		if (childrenFlow) {
			MJInput.AddListener (eventType, target, callback);
			foreach (Transform child in target.transform) {
				MJInput.AddListener (eventType, child.gameObject, callback, true);
			}
		} else {
			MJInput.AddListener (eventType, target, callback);
		}		
	}
	
	/// <summary>
	/// A callback already in the target's list is not added again, so repeated registration still
	/// yields one call per event.
	/// </summary>
	public static void AddListener (EventType eventType, GameObject target, ListenerInputHandler callback) {
		Dictionary<GameObject, List<ListenerInputHandler>> dict = instance.GetDictByEventType(eventType);
		
		if (!dict.ContainsKey(target)) {
			dict[target] = new List<ListenerInputHandler>();
		}
		
		List<ListenerInputHandler> listeners = dict[target];
		
		if (dict[target].Contains(callback)) {
			return;
		}
		
		listeners.Add(callback);
		dict[target] = listeners;
	}
	
	
	
	public static void RemoveListener (EventType eventType, GameObject[] targets, ListenerInputHandler callback)  {
		MJInput.RemoveListener (eventType, targets, callback, false);
	}
	
	
	public static void RemoveListener (EventType eventType, GameObject[] targets, ListenerInputHandler callback, bool childrenFlow) {
		foreach (GameObject target in targets) {
			MJInput.RemoveListener (eventType, target, callback, childrenFlow);
		}
	}
	
	
	/// <summary>
	/// With childrenFlow the callback is unregistered from the target and every descendant, as
	/// AddListener registered it.
	/// </summary>
	public static void RemoveListener (EventType eventType, GameObject target, ListenerInputHandler callback, bool childrenFlow) {
		if (childrenFlow) {
			MJInput.RemoveListener (eventType, target, callback);
			foreach (Transform child in target.transform) {
				MJInput.RemoveListener (eventType, child.gameObject, callback);
				MJInput.RemoveListener (eventType, child.gameObject, callback, true);
			}
		} else {
			MJInput.RemoveListener (eventType, target, callback);
		}		
	}
	
	/// <summary>
	/// Precondition: target must have an entry for this event type, because the dictionary indexer
	/// throws KeyNotFoundException otherwise. Removing a callback that is not in the list does
	/// nothing.
	/// </summary>
	public static void RemoveListener (EventType eventType, GameObject target, ListenerInputHandler callback) {
		Dictionary<GameObject, List<ListenerInputHandler>> dict = instance.GetDictByEventType(eventType);		
		
		List<ListenerInputHandler> listeners = dict[target];
		
		listeners.Remove(callback);
		dict[target] = listeners;
		
	}
	
	
	
	/*******************************	RAYCASTING		******************************/	
	
	public static GameObject DoRaycastThroughActiveCameras () {
		// Cameras are tried in array order, and the first camera whose ray hits something decides
		// the result.
		foreach (Camera cam in instance.activesCameras) {
			GameObject target = MJInput.DoRaycast (cam);
			if (target != null) {
				return target;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Casts an unbounded ray from the camera through the mouse position and returns the object of
	/// the first collider hit on the masked layers. It returns null for a null camera or no hit.
	/// </summary>
	public static GameObject DoRaycast (Camera cam) {

		if (cam == null) {
			return null;
		}
		
		
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
				
		
		
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, instance.layerMask.value)) {
			return hit.transform.gameObject;
		} 
		return null;
		
	}
	
	public static void SetActiveCameras (params Camera[] cameras) {
		instance.activesCameras = cameras;
	}
	
	/// <summary>
	/// Rebuilds the mask from scratch, setting one bit per layer index: layers 5 and 8 give
	/// 1&lt;&lt;5 | 1&lt;&lt;8 = 288.
	/// </summary>
	public static void SetLayerMask (params int[] layers) {
		instance.layerMask = new LayerMask();
		foreach (int layer in layers) {
			instance.layerMask |= 1 << layer;
		}
	}
	
	/// <summary>
	/// Same as the int form, but each layer name is resolved with LayerMask.NameToLayer first.
	/// </summary>
	public static void SetLayerMask (params string[] layers) {
		instance.layerMask = new LayerMask();
		foreach (string layer in layers) {
			instance.layerMask |= 1 << LayerMask.NameToLayer(layer);
		}
	}
	
	
	/// <summary>
	/// Built the same way as the layer mask.
	/// </summary>
	public static void SetLockedLayers (params int[] layers) {
		instance.lockedLayers = new LayerMask();
		foreach (int layer in layers) {
			instance.lockedLayers |= 1 << layer;
		}
	}
	
	public static void SetLockedLayers (params string[] layers) {
		instance.lockedLayers = new LayerMask();
		foreach (string layer in layers) {
			instance.lockedLayers |= 1 << LayerMask.NameToLayer(layer);
		}
	}
	
		
	/*******************************	INPUT		******************************/
		
	protected void FindAllCameras() {
		_allCameras = (Camera[])FindObjectsOfType(typeof(Camera));
	}
	
	
	/// <summary>
	/// Each of the six event types maps to a dictionary; null comes back only for a value outside
	/// the enum.
	/// </summary>
	protected Dictionary<GameObject, List<ListenerInputHandler>> GetDictByEventType(EventType eventType) {
		switch (eventType) {
			case EventType.PRESS:
				return pressListeners;
			
			case EventType.RELEASE:
				return releaseListeners;
			
			case EventType.RELEASE_OUT:
				return releaseOutListeners;
			
			case EventType.SWIPE:
				return swipeListeners;
			
			case EventType.MOVE:
				return moveListeners;
			
			case EventType.GESTURE:
				return gestureListeners;
					
		}		
		
		return null;
	}
	
	/// <summary>
	/// Runs the callbacks registered for response.target, last registered first. Walking backwards
	/// lets a callback remove itself from the list without shifting callbacks that still have to
	/// run. Events with a null target or no registrations are dropped.
	/// </summary>
	protected void NotifyListeners (MJInputEvent response, Dictionary<GameObject, List<ListenerInputHandler>> listenerDict) {
		if (response.target != null && listenerDict.ContainsKey(response.target)) {
			List<ListenerInputHandler>  callbacks = listenerDict[response.target];
			for (int i = callbacks.Count - 1; i >= 0; i--) {
				ListenerInputHandler callback = callbacks[i];
				callback(response);
			}
		}
	}
	
	
	/*******************************	VALIDATION		******************************/	
	protected void GetPosition() {
		GetPosition(false);
	}
	
	/// <summary>
	/// Vector3.zero doubles as "no previous sample", so the first call after startup also yields a
	/// zero delta.
	/// </summary>
	protected void GetPosition (bool reset) {
		
		if (_prevInputPosition != Vector3.zero && !reset) {
			deltaPosition = Input.mousePosition - _prevInputPosition;
		} else {
			deltaPosition = Vector3.zero;	
		}
		
		// The next call measures its delta from this call's position.
		_prevInputPosition = Input.mousePosition;
		currentPosition = Input.mousePosition;	
	}
	
	/// <summary>
	/// Moves the last hit into prevSelectedObject before raycasting again, so on release the pair
	/// holds the press target and the release target.
	/// </summary>
	protected void FindCurrentSelectedObject () {
		prevSelectedObject = currentSelectedObject;
		currentSelectedObject = MJInput.DoRaycastThroughActiveCameras();
	}
	
	/// <summary>
	/// The delta spans only back to the previous GetPosition call. That is the last frame when the
	/// press hit an object, otherwise the press itself. Example: a delta of (0.05, -0.3) fires
	/// because 0.3 &gt; 0.1. The target is the pressed object.
	/// </summary>
	protected void ValidateSwipe () {
		
		if (deltaPosition.x > minSwipeOffset || deltaPosition.x < -minSwipeOffset 
			|| deltaPosition.y > minSwipeOffset || deltaPosition.y < -minSwipeOffset) {
			
			MJInputEvent response = new MJInputEvent();
			response.deltaPosition 	= 	deltaPosition;	
			response.position 		= 	currentPosition;
			response.target			= 	prevSelectedObject;			
			NotifyListeners(response, swipeListeners);
		}
	}
	
	/// <summary>
	/// The target is the object hit on this press; if it is null, NotifyListeners drops the event.
	/// </summary>
	private void ValidatePress () {	
		
		MJInputEvent response = new MJInputEvent();
		response.deltaPosition 	= 	deltaPosition;
		response.position 		= 	currentPosition;
		response.target			= 	currentSelectedObject;	
		
		NotifyListeners(response, pressListeners);		
	}
	
	/// <summary>
	/// Sent to the pressed object only when the release raycast hits that same object.
	/// </summary>
	private void ValidateRelease () {		
		if (prevSelectedObject == currentSelectedObject) {
			MJInputEvent response = new MJInputEvent();
			response.deltaPosition 	= 	deltaPosition;
			response.position 		= 	currentPosition;
			response.target			= 	prevSelectedObject;		
			NotifyListeners(response, releaseListeners);
		}
	}
	
	/// <summary>
	/// Sent to the pressed object when the release lands elsewhere or on nothing; MJUIButton uses
	/// it to return to idle.
	/// </summary>
	private void ValidateReleaseOut () {
		if (prevSelectedObject != currentSelectedObject) {
			MJInputEvent response = new MJInputEvent();
			response.deltaPosition 	= 	deltaPosition;
			response.position 		= 	currentPosition;
			response.target			= 	prevSelectedObject;		
			NotifyListeners(response, releaseOutListeners);
		}
	}
	
	/// <summary>
	/// Only x and y are checked.
	/// </summary>
	protected void ValidateMovement () {
		if (deltaPosition.x != 0 || deltaPosition.y != 0) {
			MJInputEvent response = new MJInputEvent();
			response.deltaPosition 	= 	deltaPosition;
			response.position 		= 	currentPosition;
			response.target			= 	currentSelectedObject;		
			NotifyListeners(response, moveListeners);
		}
	}
	
	/// <summary>
	/// FindCurrentSelectedObject must run before the Validate calls, since they read the
	/// prev/current pair it sets. On press the delta is reset before ValidatePress, so the event
	/// carries zero movement. In the press frame the MOVE block below still runs, but the pointer
	/// is unchanged, so its delta is zero and no MOVE is sent. On release currentSelectedObject is
	/// cleared last, which skips that block.
	/// </summary>
	private void Update()
	{
		if (Input.GetMouseButtonDown(0)) {
			FindCurrentSelectedObject();
			GetPosition(true);
			ValidatePress();
			
		} else if (Input.GetMouseButtonUp(0)) {
			FindCurrentSelectedObject();
			ValidateRelease();
			ValidateReleaseOut();
			GetPosition();
			
			ValidateSwipe();
			
			currentSelectedObject  = null;
		}
		
		if (currentSelectedObject != null){
			GetPosition();					
			ValidateMovement();
			
		}
	}
	
	
	
}	
