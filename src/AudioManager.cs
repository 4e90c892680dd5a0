/*
 * Forwards each UI slider's value to the master, music or sound-effect volume setter, unless the
 * static CAN_CHANGE flag is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {

	public static float sfxVol = 1f;
	public static bool CAN_CHANGE = true;

	public void SetMasterVolume(Slider slider)
	{
		if(!CAN_CHANGE) return;
		MusicController.SetMasterVolume(slider.value);
	}

	public void SetMusicVolume(Slider slider)
	{
		if(!CAN_CHANGE) return;
		TransitionManager.SetMusicVolume(slider.value);
	}

	public void SetSFXVolume(Slider slider)
	{
		if(!CAN_CHANGE) return;
		MusicController.SetSFXVolume(slider.value);
	}
}
