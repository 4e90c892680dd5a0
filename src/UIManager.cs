/*
 * Owns the UI camera, the pause menu and UI sound, and exposes them through static members backed
 * by the last instance to awake. Update polls every Rewired player for pause and unpause outside
 * START_SCREEN. SetPaused stops game time, shows the pause menu, turns the main camera off and
 * swaps the enabled controller map categories. Awake must run before any static call, since those
 * calls dereference instance.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.SceneManagement;

using Screen = UnityEngine.Screen;

using Image = UnityEngine.UI.Image;

// ReSharper disable once CheckNamespace
public class UIManager : MonoBehaviour
{
	[SerializeField] private Camera UICam;

	[SerializeField] private Transform newLevelInstructions;
	[SerializeField] private Transform pauseMenu;

	public static AudioClip SFX_mouse_over;

	[Header("Audio")] [SerializeField] private AudioClip select_button;

	private static UIManager instance;

	public static Camera uiCam;

	private static Transform levelResultsContainer;

	private static UnityEngine.UI.Text levelResultsText;

	public static UISelectable   selectedButton;
	public static MuddleButton   selectedMuddleButton;
	public static MuddleButton   lastClicked;

	private Camera mainCamera;

	public static string current_scene_name;

	AudioSource source;

	GoTweenConfig instructions_config;

	void Awake ()
	{
		SFX_mouse_over = select_button;
		
		instance = this;
		uiCam    = UICam;

		// If the scene already has a UIPauseMenu, the serialized reference is used as it is;
		// otherwise the prefab is cloned and the field then points to the clone.
		UIPauseMenu pause = FindObjectOfType<UIPauseMenu>();
		if (pause == null)
		{
			pauseMenu = Instantiate(pauseMenu);
		}

		pauseMenu.gameObject.SetActive(false);


		source     = GetComponent<AudioSource>();

		mainCamera = Camera.main;

		instructions_config = new GoTweenConfig()
		                     .setEaseType(GoEaseType.ElasticOut)
		                     .scale(1f);
	}

	void Update()
	{
		if (current_scene_name == "START_SCREEN")
		{
			return;
		}
		
		if (!ReInput.isReady)
		{
			return;
		}

		IList<Rewired.Player> players = ReInput.players.Players;

		for (int i = 0; i < players.Count; i++)
		{
			Rewired.Player p = players[i];

			// Rewired action ids 15 and 18 pause and unpause; a player pressing both in the same
			// frame only pauses.
			if (p.GetButtonDown(15))
			{
				SetPaused(true);	
			}
			else if (p.GetButtonDown(18))
			{
				SetPaused(false);
			}
		}
	}

	public static void PlaySound(UIEvent ev)
	{
		switch (ev)
		{
			case UIEvent.ButtonSelect:
				// Only ButtonSelect plays a sound: it uses a random pitch from 1.5 to 2.0 and half
				// the SFX volume. ButtonSelectDirect does nothing.
				instance.source.pitch  = UnityEngine.Random.Range(1.5f, 2.0f);
				instance.source.volume = 0.5f * AudioManager.sfxVol;
				instance.source.PlayOneShot(SFX_mouse_over);
				break;
		}
	}

	void Start()
	{
		current_scene_name = SceneManager.GetActiveScene().name;

		if (newLevelInstructions != null)
			newLevelInstructions.gameObject.SetActive(false);
	}

	public void SetPausedDirect(bool pause)
	{
		SetPaused(pause);
	}

	public static void SetPaused(bool pause)
	{
		

		Time.timeScale = pause ? 0 : 1;

		instance.pauseMenu.gameObject.SetActive(pause);

		// The new-level instructions are only toggled after a win; they are hidden while paused
		// and shown again on unpause.
		if (instance.newLevelInstructions != null && GameManager.won)
			instance.newLevelInstructions.gameObject.SetActive(!pause);

		// The main camera renders only at timeScale 1, so it is off while the pause menu is open.
		instance.mainCamera.enabled = Time.timeScale == 1f;

		foreach (Rewired.Player p in ReInput.players.Players)
		{
			// Pausing enables map category 1 and disables category 0; unpausing reverses this, so
			// only one category is active at a time.
			p.controllers.maps.SetMapsEnabled(pause, 1);
			p.controllers.maps.SetMapsEnabled(!pause, 0);
		}
	}

	public static bool _enabled = true;

	public static void ShowNewLevelInstructions()
	{
		instance.newLevelInstructions.gameObject.SetActive(true);

		// The instructions start squashed to 0.6 in y and spring back to full scale with an
		// elastic ease over 1.5 s.
		instance.newLevelInstructions.localScale = new Vector3(1f, 0.6f, 1f);

		Go.to(instance.newLevelInstructions, 1.5f, instance.instructions_config);
	}
	
}

public enum UIEvent
{
	ButtonSelect,
	ButtonSelectDirect
}
