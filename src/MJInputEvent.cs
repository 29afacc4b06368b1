/*
 * Data for one MJInput event: the object it concerns, the pointer's screen position and its
 * movement since the previous sample.
 */
using UnityEngine;

public class MJInputEvent {	
	
	public GameObject target;
	public Vector3 position;
	public Vector3 deltaPosition;
	
	public Vector3[] fingerPositions;
	
	public override string ToString () {
		return "[MJInputEvent target: "+target +", position: "+ position +", deltaPosition: " + deltaPosition + ", fingerPositions: " + fingerPositions + " ]"; 
	}
}
