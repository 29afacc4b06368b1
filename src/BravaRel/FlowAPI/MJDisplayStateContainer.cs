// MJDisplayStateContainer
//
// This container manages multiple states.
// This is the example of what this script is intended for:
// We have a container named "Content". It manages multiple containers 
// as it's children, one should be "Profile" and another "Options".
// However, the user should be able to switch between this children please.
// 
// The hierarchial structure should look like this:
// Content (MJDisplayStateContainer)
// -Profile (MJDisplayStateContainer)
// -Options (MJDisplayStateContainer)
// 
// There are two important functions to achieve that which is the AddState and GoToState.
// The first one manages the allocation of the state in the container and adds some control over it.
// The second one manages the transition between them. All the states will be closed except 
// for the one which was asked.
//  
// Notes: Only parents extended by a MJDisplayStateContainer can become a subcontainer. If there is 
// no container extension, there will be no transition when GoToState is called. 
//

namespace BravaRel.FlowAPI
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;  

	/// <summary>
	/// A base to extent.
	/// </summary>
	public class MJDisplayStateContainer : MJDisplayState
	{		
		// Attributes for the Inspector
		[SerializeField] private GameObject _currentState;
		/// <summary>
		/// Holds -1 after GoToState(null); GoToNextState then starts again from index 0.
		/// </summary>
		[SerializeField] private int _currentStateIndex;
			
		/// <summary>
		/// Every accepted child in Z order, or only this container's own GameObject when no child
		/// qualifies.
		/// </summary>
		protected List<GameObject> _arrStates = new List<GameObject>();
		/// <summary>
		/// Only children that carry an MJDisplayState appear here; the others are shown and hidden
		/// by activation alone.
		/// </summary>
		protected Dictionary<GameObject, MJDisplayState> _arrDisplayStates = new Dictionary<GameObject, MJDisplayState>(); 
		
		public GameObject currentState { get { return _currentState; } }
		public int currentStateIndex { get { return _currentStateIndex; } }
		
		protected override void OnAwake()
		{
			base.OnAwake();
			GetStates();
		}
				
		/// <summary>
		/// Gets all the states of the container.
		/// All the children which names start with "State" will be part of the container.
		/// </summary>
		protected virtual void GetStates()
		{
			// The five-character prefix test is case-insensitive and needs a longer name, so a
			// child named exactly "State" is skipped.
			foreach(Transform child in transform)
			{	
				// States need to start with the word "State"
				if( child.name.Length > 5 && child.name.Substring(0,5).ToLower() == "state")
				{
					AddState( child.gameObject );
				}
				
			}
			
			// Sorting after all adds means the index order follows Z position, not hierarchy
			// order.
			_arrStates.Sort(new SortUIStates());
			
			// The container itself stands in as the single state, so GoToNextState always has an
			// entry to index.
			if( _arrStates.ToArray().Length == 0 )
			{
				_arrStates.Add( gameObject );
			}
		}
		/// <summary>
		/// Adds a state to this instance.
		/// </summary>
		public virtual void AddState( GameObject pState )
		{
			if( pState == null )	return;
			
			MJDisplayState displayState = pState.GetComponent<MJDisplayState>();
			
			// Duplicates are not checked; adding the same object twice gives it two slots and
			// IndexOf finds only the first.
			_arrStates.Add( pState );
			
			if( displayState != null )
			{
				// The indexer overwrites, so re-adding an object keeps one display-state entry.
				_arrDisplayStates[pState] = displayState;
				
				// Sets it but with no animation
				displayState.TransitionOut();
			}
			else
			{
				// States without a display-state component start hidden, matching the closed start
				// of the others.
				pState.gameObject.SetActiveRecursively(false);
			}
		}
		

		/// <summary>
		/// Goes to selected state
		/// </summary>
		/// <param name='pState'>
		/// P state.
		/// </param>
		public virtual void GoToState( GameObject pState )
		{			
			// Finish transition of current state
			if( currentState != null )
			{
				// The current state is closed before the next opens, so asking for the same state
				// closes it and then reopens it.
				if( _arrDisplayStates.ContainsKey( currentState ) )
				{
					MJDisplayState currentDisplayState = _arrDisplayStates[currentState];
					currentDisplayState.TransitionOut();
				}
				else
				{
					currentState.active = false; 
					currentState.SetActiveRecursively(false);
				}
			}
			
			// Start transition of the next state
			if( pState != null )
			{
				// This state is a MJDisplayState then we use the whole transition
				if( _arrDisplayStates.ContainsKey( pState ) )
				{
		    		MJDisplayState nextDisplayState = _arrDisplayStates[pState];				
						
					nextDisplayState.TransitionIn();
				}
				else
				{
					// Both calls are needed: active sets only this object, SetActiveRecursively
					// reaches the children too.
					pState.gameObject.active = true; 
			    	pState.gameObject.SetActiveRecursively(true);
				}
				
				_currentState = pState;
				// Returns -1 for an object that was never added, even though it is now shown as
				// current.
				_currentStateIndex = _arrStates.IndexOf(pState);
			}
			else
			{
				// Passing null closes the current state and leaves the container with no current
				// state.
				_currentStateIndex = -1;
				_currentState = null;
			}
		}
    	
		/// <summary>
		/// Gos to next state.
		/// </summary>
		public virtual void GoToNextState()
		{
			// Pre-calculate an increment
			if(( _currentStateIndex += 1 ) >= _arrStates.Count)
			{
				// Wraps round, e.g. with 3 states index 2 goes to 0; from -1 it goes to 0.
				_currentStateIndex = 0;
			}
			
			GameObject nextState = _arrStates[ _currentStateIndex ];
			
			GoToState( nextState );			
		}		
	}
	
	/// <summary>
	/// Sort GUI states by their Z position.
	/// </summary>
	public class SortUIStates : IComparer<GameObject>
	{
		public int Compare(GameObject a, GameObject b)
		{
			// Equal Z compares as 0, so states sharing a depth may come out in any order.
			if(a.transform.position.z == b.transform.position.z)		return 0;
			if(a.transform.position.z > b.transform.position.z)			return 1;

			return -1;
		}
	}
}
