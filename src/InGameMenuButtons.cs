/*
 * Drives the in-game config menu. Start logs the screen, subscribes the four button handlers, and
 * sets each toggle's selected state to mean muted, which is a stored volume of exactly 0. The
 * sound and music handlers read that state to write volumes into GameData. The menu and restart
 * handlers clear the pause flag and load a scene.
 */
using UnityEngine;

public class InGameMenuButtons : MonoBehaviour {
	
	public MJUIButton 			btnMenu;
	public MJUIButton 			btnRestart;
	public MJUIToggleButton	 	btnMusic;
	public MJUIToggleButton 	btnSound;
	
	
	private void Start() {
		
		BravaRel.Utils.MJFlurry.LogEvent("Gameplay - Config");
		
		SetupListeners();
		
		// Any non-zero volume, including the 0.5 used for music, shows as unmuted.
		if( GameData.instance.fFXVolume == 0 )
			btnSound.selected = true;
		else 
			btnSound.selected = false;
		
		if( GameData.instance.fMusicVolume == 0 )
			btnMusic.selected = true;
		else 
			btnMusic.selected = false;
	}
	
	protected void SetupListeners() {
		btnMenu.OnRelease += HandleBtnMenuhandleOnRelease;
		btnMusic.OnRelease += HandleBtnMusichandleOnRelease;
		btnSound.OnRelease += HandleBtnSoundhandleOnRelease;
		btnRestart.OnRelease += HandleBtnRestarthandleOnRelease;
	}
	
	protected void RemoveListeners() {
		btnMenu.OnRelease -= HandleBtnMenuhandleOnRelease;
		btnMusic.OnRelease -= HandleBtnMusichandleOnRelease;
		btnSound.OnRelease -= HandleBtnSoundhandleOnRelease;
		btnRestart.OnRelease -= HandleBtnRestarthandleOnRelease;
	}

	void HandleBtnRestarthandleOnRelease (GameObject target)
	{
		Global.bIsPaused = false;
		ScenesController.instance.LoadScene("SceneGameplay");
		BravaRel.Utils.MJFlurry.LogEvent("Gameplay - Config - Restart Game Click");
	}

	void HandleBtnSoundhandleOnRelease (GameObject target)
	{
		MJAudioManager.instance.PlaySoundFX("toggle");
		
		// Unselected means sound on. The handler sets the full FX volume of 1 rather than
		// restoring an earlier level.
		if( !this.btnSound.selected ) {
			GameData.instance.fFXVolume = 1.0f;
			BravaRel.Utils.MJFlurry.LogEvent("Gameplay - Config - Enable Sound FX Click");
		}
		else {
			GameData.instance.fFXVolume = 0;
			BravaRel.Utils.MJFlurry.LogEvent("Gameplay - Config - Disable Sound FX Click");
		}
	}

	void HandleBtnMusichandleOnRelease (GameObject target)
	{
		MJAudioManager.instance.PlaySoundFX("toggle");
		
		// Music on uses 0.5. While bMultiplyPowerup is set, the combo track carries that volume
		// and the base track is silenced, and otherwise the reverse, so only one layer is heard.
		if( !this.btnMusic.selected ) {
			GameData.instance.fMusicVolume = 0.5f;
			
			if( GameController.instance.bMultiplyPowerup ) {
				MJAudioManager.instance.SetVolumeToSound("MonsterCube_Disc2_SideA", 0);
				MJAudioManager.instance.SetVolumeToSound("MonsterCube_Disc2_SideA_COMBO", 0.5f);
			}
			else {
				MJAudioManager.instance.SetVolumeToSound("MonsterCube_Disc2_SideA", 0.5f);
				MJAudioManager.instance.SetVolumeToSound("MonsterCube_Disc2_SideA_COMBO", 0f);
			}
			
			BravaRel.Utils.MJFlurry.LogEvent("Gameplay - Config - Enable Music Click");
		}
		else {
			GameData.instance.fMusicVolume = 0f;
			// Turning music off stores 0 and lets UpdateAudiosVolumes apply it, instead of setting
			// per-track volumes as the on branch does.
			MJAudioManager.instance.UpdateAudiosVolumes();
			BravaRel.Utils.MJFlurry.LogEvent("Gameplay - Config - Disable Music Click");
		}
	}

	void HandleBtnMenuhandleOnRelease (GameObject target)
	{
		// Global.bIsPaused is static and outlives the scene, so it is cleared before leaving. The
		// menu scene is chosen by the current resolution, falling back to SceneMenu.
		Global.bIsPaused = false;
		
		if( Global.currentRes == Global.Resolutions._480x800 ) {
			ScenesController.instance.LoadScene("SceneMenu480x800");
		}
		else if( Global.currentRes == Global.Resolutions._480x854 ) {
			ScenesController.instance.LoadScene("SceneMenu480x854");
		}
		else
			ScenesController.instance.LoadScene("SceneMenu");
		
		BravaRel.Utils.MJFlurry.LogEvent("Gameplay - Config - Menu Click");
	}
}
