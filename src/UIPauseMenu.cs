/*
 * Drives the pause and options menu. It fills the volume sliders when opened, picks the starting
 * screen by scene, swaps sub-screens, and on close deselects, hides the sub-screens and saves
 * Rewired user data. On START_SCREEN it acts as the options page: it hides the start screen's main
 * menu and gives focus back when backing out. Leaving to another scene goes through
 * TransitionManager.
 */
using System.Collections;
using Rewired;
using Rewired.Data;
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using EventSystem = UnityEngine.EventSystems.EventSystem;

using Toggle = UnityEngine.UI.Toggle;

public class UIPauseMenu : MonoBehaviour
{
	public RectTransform selectIndicator;

	[Header("UI Elements")]
	[SerializeField] private Slider volMaster;
	[SerializeField] private Slider volMusic;
	[SerializeField] private Slider volSFX;

	[SerializeField] private Slider SWITCH_volMusic;
	[SerializeField] private Slider SWITCH_volSFX;

	[SerializeField] private GameObject           FIRST_SELECTED;
	[SerializeField] private ControlMapper        control_mapper;

	[Header("Screens")]
	[SerializeField] private GameObject screenGeneral;
	[SerializeField] private GameObject screenOptions;
	[SerializeField] private GameObject screenAudio;
	[SerializeField] private GameObject screenVideo;
	[SerializeField] private GameObject screenControls;
	[SerializeField] private GameObject screenSwitch;

	[Header("Theme")]
	[SerializeField] public Color button_default;

	[SerializeField] public Color button_hover;
	[SerializeField] public Color button_selected;
	[SerializeField] public Color button_pressed;

	private GameObject      activeGO;
	private UIStartScreen start_screen;

    private void Awake ()
	{
	    // Every sub-screen except screenGeneral starts hidden; OnEnable decides which one to show.
	    screenOptions.SetActive(false);
	    screenAudio.SetActive(false);
	    screenVideo.SetActive(false);
	    screenControls.SetActive(false);
        screenSwitch.SetActive(false);
	}

	public void ResolutionChanged(int index)
	{
		// The index points into Screen.resolutions, so it must match the order of the list the
		// dropdown was filled from; the current fullscreen mode is kept.
		Resolution r = Screen.resolutions[index];

		Screen.SetResolution(r.width, r.height, Screen.fullScreen);
	}

	public void Exit2Menu()
	{
		TransitionManager.instance.SwitchScene("START_SCREEN");
	}
	
	public void Exit2Selection()
	{
		TransitionManager.instance.SwitchScene("SELECT_SCREEN");
	}

	public void SwitchFullScreen(Toggle toggle)
	{
		Screen.fullScreen = toggle.isOn;
	}

	private void Start()
	{
		if (start_screen == null)
		{
			start_screen = FindObjectOfType<UIStartScreen>();
		}
	}

	private void OnEnable()
	{
		// The sliders take the stored volumes while AudioManager.CAN_CHANGE is off, and the flag
		// is turned back on afterwards.
		AudioManager.CAN_CHANGE = false;
		volMaster.value = AudioListener.volume;
		volMusic.value  = TransitionManager.GetMusicVolume();
		volSFX.value    = AudioManager.sfxVol;
		AudioManager.CAN_CHANGE = true;
		
		// On the start screen the menu opens straight onto options and hides the main menu; in
		// other scenes it opens on the general screen.
		if (UIManager.current_scene_name == "START_SCREEN")
		{
			if(start_screen == null)
			{
				start_screen = FindObjectOfType<UIStartScreen>();
			}
			
			start_screen.main_menu.SetActive(false);
			screenOptions.SetActive(true);
			activeGO = screenOptions;
		}
		else
		{
			screenGeneral.SetActive(true);
			activeGO = screenGeneral;
		}

		// Every screen shown here must have a UIMenuScreen; the indicator only moves when that
		// screen sets a first_selection_point.
		UIMenuScreen ums = activeGO.GetComponent<UIMenuScreen>();
		
		if (ums.first_selection_point != null)
		{
			selectIndicator.position = ums.first_selection_point.position;
		}
		
		

		// Forced selection is delayed 0.25 s of real time, so it also happens while paused.
		StartCoroutine(FORCE_SELECT());
	}

	
	IEnumerator FORCE_SELECT()
	{
		// Real time, as the game is paused at timeScale 0 while this menu is open.
		yield return new WaitForSecondsRealtime(0.25f);
		
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(FIRST_SELECTED);
		// FIRST_SELECTED must carry a UISelectable, unlike UIMenuScreen, which also accepts
		// UISelectableUGUI.
		FIRST_SELECTED.GetComponent<UISelectable>().StartSelected(false);
	}

	private void OnDisable()
	{
		// Clearing the shared selection means the next screen opened starts with nothing selected.
		if (UIManager.selectedButton != null)
		{
			UIManager.selectedButton.SetDeselected();
			UIManager.selectedButton = null;
		}

		screenOptions.SetActive(false);
		screenAudio.SetActive(false);
		screenVideo.SetActive(false);
		screenControls.SetActive(false);
        screenSwitch.SetActive(false);

		// Rewired user data is saved each time the menu closes, if a PlayerPrefs store exists in
		// the scene.
		UserDataStore_PlayerPrefs userData = FindObjectOfType<UserDataStore_PlayerPrefs>();

		if (userData != null)
		{
			userData.Save();
			print("Saved data");
		}
		else
		{
			print("Couldn't save data, maybe due to scene change?");
		}
	}

	/// <summary>
	/// Like SelectScreen, but choosing screenOptions closes the menu instead of switching to it,
	/// and on START_SCREEN it also restores the main menu and gives focus back.
	/// </summary>
	private void SelectScreenSwitch(GameObject newScreen)
	{
		if (UIManager.current_scene_name == "START_SCREEN" && newScreen == screenGeneral)
		{
			Unpause();
			start_screen.main_menu.SetActive(true);
			start_screen.ReturnFocus();
			
			return;
		}
		
		if (newScreen == screenOptions)
		{
			Unpause();
			
			if (UIManager.current_scene_name == "START_SCREEN")
			{
				start_screen.main_menu.SetActive(true);
				start_screen.ReturnFocus();
			}
			return;
		}

		activeGO.SetActive(false);
		
		newScreen.SetActive(true);
		activeGO = newScreen;
		
		UIMenuScreen ums = newScreen.GetComponent<UIMenuScreen>();
		
		if (ums.first_selection_point != null)
		{
			selectIndicator.position = ums.first_selection_point.position;
		}
	}
	
	public void SelectScreen(GameObject newScreen)
	{
		// On the start screen, going back to general closes the menu and returns to the main menu
		// instead of showing the general screen.
		if (UIManager.current_scene_name == "START_SCREEN" && newScreen == screenGeneral)
		{
			Unpause();
			start_screen.main_menu.SetActive(true);
			start_screen.ReturnFocus();
			
			return;
		}
		
		// Only one sub-screen is active at a time: the current one is hidden before newScreen is
		// shown and recorded.
		activeGO.SetActive(false);
		
		newScreen.SetActive(true);
		activeGO = newScreen;
		
		UIMenuScreen ums = newScreen.GetComponent<UIMenuScreen>();
		
		if (ums.first_selection_point != null)
		{
			selectIndicator.position = ums.first_selection_point.position;
		}
	}

	public void Unpause()
	{
		UIManager.SetPaused(false);
	}
}
