/*
 * Panel that sets its open flag from its position before passing the position on. Online only, its
 * titlebar toggles the linked top container.
 */
using UnityEngine;
public class StatsContainer : ScrollableContainer {
	
	public MJUIButton btnTitlebar;
	
	/// <summary>
	/// Open means above 270 on the two 480-wide resolutions and above 320 otherwise. A position of
	/// 300 is open on 480x800 but closed elsewhere.
	/// </summary>
	public override float fContainerPosition { 
		get{
			return base.fContainerPosition;
		}
		set{
			if(Global.currentRes == Global.Resolutions._480x800) {
				if(value > 270) {
					_bIsOpen = true;
				}
				else {
					_bIsOpen = false;
				}
			}
			else if(Global.currentRes == Global.Resolutions._480x854) {
				if(value > 270) {
					_bIsOpen = true;
				}
				else {
					_bIsOpen = false;
				}
			}
			else {
				if(value > 320) {
					_bIsOpen = true;
				}
				else {
					_bIsOpen = false;
				}
			}
			base.fContainerPosition = value;
		}
	}
	
	void Start() {
		if (Global.bIsPlayingOnline)
        {
			btnTitlebar.OnRelease += HandleBtnTitlebarhandleOnRelease;
		}
	}
	
	void OnDestroy() {
		if (Global.bIsPlayingOnline)
        {
			btnTitlebar.OnRelease -= HandleBtnTitlebarhandleOnRelease;
		}
	}
	
	/// <summary>
	/// Acts on the top container rather than on this panel.
	/// </summary>
	void HandleBtnTitlebarhandleOnRelease (GameObject target)
    {
        if (goLinkedContainerTop._bIsOpen)
        {
            goLinkedContainerTop.Close();
        }
        else
        {
            goLinkedContainerTop.Open();
        }
    }
	
	public override void Open() {
		base.Open();
		UnityEngine.Debug.Log("StatsContainer Open");
	}
	
	public override void Close() {
		base.Close();
	}
}
