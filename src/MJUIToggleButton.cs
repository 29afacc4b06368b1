/*
 * A button that flips between selected (activated look) and unselected (idle look) on each press,
 * instead of returning to idle on release.
 */
using UnityEngine;

public class MJUIToggleButton : MJUIButton {

    [SerializeField]
	private bool 		_selected;
	
	public bool selected {
		get {
			return _selected;	
		}
		set {
        	// Setting selected in code only changes the look; it plays no sound and raises no
        	// event.
        	if (_selected == value)
        		return;
			
			_selected = value;

			if (_selected) {
                GoToState(stateActivated);
            }
            else {
                GoToState(stateIdle);
			}
			
		}
	}
	
	override public void DoPress (MJInputEvent response) {
    	
    	_selected = !_selected;

    	MJAudioManager.instance.PlaySoundFX("toggle");
    	
    	if (_selected) {
    		GoToState(stateActivated);
    	} else {
    		GoToState(stateIdle);
    	}
    	
	    NotifyPress();
	}
	
	/// <summary>
	/// Release keeps the current look and only raises OnRelease.
	/// </summary>
	override public void DoRelease (MJInputEvent response) {
		NotifyRelease();
	}


}
