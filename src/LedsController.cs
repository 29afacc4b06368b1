/*
 * Steps through the LED objects every 0.3 seconds, flipping each one's active state in turn and
 * playing the led_on sound, so alternate sweeps light and clear the row.
 */
using UnityEngine;

public class LedsController : MonoBehaviour {
	
	public GameObject[] arrLeds;
	
	int iActual = 0;
	float fPinch = 1f;
	
	// Use this for initialization
	void Start () {
		InvokeRepeating("ActivateSequenceLeds", 0.3f, 0.3f);
	}
	
	public void ActivateSequenceLeds() {		
		
		if (iActual < arrLeds.Length) {
			if (!arrLeds[iActual].active) {
				arrLeds[iActual].active = true;
				iActual++;
				MJAudioManager.instance.PlaySoundFX("led_on", Random.Range(0.05f,1f));
				fPinch += 0.05f;
			} else {
				arrLeds[iActual].active = false;
				iActual++;
				MJAudioManager.instance.PlaySoundFX("led_on", Random.Range(0.05f,1f));
				fPinch -= 0.05f;
			}
		} else {
			// Reaching the end spends one tick resetting the index, so the next sweep starts a
			// tick later without touching an LED.
			iActual = 0;
		}
		
	}
	
	public void ShuffleLeds() {
		GameObject goNum = arrLeds[Random.Range(0, arrLeds.Length)];
		
		if (goNum.active) {
			goNum.active = false;
			MJAudioManager.instance.PlaySoundFX("led_on");
		} else {
			goNum.active = true;
			MJAudioManager.instance.PlaySoundFX("led_on");
		}
		
		// Reschedules itself after 0.5 to 5 seconds, so once called it keeps toggling a random
		// LED.
		Invoke("ShuffleLeds", Random.Range(0.5f, 5f));
	}
}
