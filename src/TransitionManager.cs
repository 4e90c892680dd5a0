/*
 * Runs scene changes as a two-part particle transition on a camera that survives scene loads.
 * SwitchScene starts an async load that is held before activation, and ExitTransition plays the
 * exit particles, shows the fader and activates the scene once loading reaches 0.9. The
 * sceneLoaded callback then runs EnterTransition, which fades and plays the enter particles and
 * clears the transitioning flag that blocks further switches.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionManager : MonoBehaviour
{
	public static TransitionManager instance;

	public UIExitLevelTransition  psExitLevel;
	public UIEnterLevelTransition psEnterLevel;

	private MusicController musicController;

	private bool transitioning;

	private bool should_cleanup;

	private Camera _cam;

	public SVGImporter.SVGRenderer fader;

	private AsyncOperation ao;

	private string currSceneName = string.Empty;

	private string transitioning_to = string.Empty;

	/// <summary>
	/// Yield instructions are cached and reused on every frame, so the coroutines allocate nothing
	/// per yield.
	/// </summary>
	WaitForEndOfFrame    wef        = new WaitForEndOfFrame();
	WaitForSeconds       wfs_0p1    = new WaitForSeconds(0.1f);
	WaitForSeconds       wf_0p25    = new WaitForSeconds(0.25f);
	GoTweenConfig        color_tween_config = new GoTweenConfig();
	private void Awake()
	{
		// Keeping this object alive across loads lets it receive sceneLoaded for the new scene and
		// keeps its coroutines running.
		DontDestroyOnLoad(gameObject);
		_cam             = GetComponent<Camera>();
		musicController  = GetComponent<MusicController>();
		instance         = this;
		fader.gameObject.SetActive(false);
	}

	public static void SetMusicVolume(float volume)
	{
		instance.musicController.SetMusicVolume(volume);
	}

	public static float GetMusicVolume()
	{
		return instance.musicController.GetMusicVolume();
	}

	private void OnEnable()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	private void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		currSceneName = scene.name;
		
		StartCoroutine(EnterTransition());
	}

	private IEnumerator EnterTransition()
	{
		fader.gameObject.SetActive(true);
		_cam.enabled = true;

		psEnterLevel.Init();

		// WaitForSeconds uses scaled time; DoSceneSwap sets Time.timeScale to 1 before activation,
		// so these waits do not stall after leaving a paused game.
		yield return wef;

		yield return wfs_0p1;
		
		color_tween_config.clearProperties();
		color_tween_config.colorProp("color", psEnterLevel.colour0, false);
		
		// Tweens the fader colour to the enter colour over 0.25 s, matched by the 0.25 s wait
		// below.
		Go.to(fader, 0.25f, color_tween_config);

		yield return wf_0p25;

		ParticleSystem ps = psEnterLevel.ps;
		
		ps.time = 0.0f;

		int steps = 0;

		// The particles are stepped by hand, one frame of unscaled time per loop, so they play
		// even at timeScale 0; restart is false so time accumulates until the main duration is
		// reached.
		while (ps.time < ps.main.duration)
		{
			ps.Simulate(Time.unscaledDeltaTime, true, false);

			steps++;

			// The fader is hidden after the fifth step, once the enter particles are on screen.
			if (steps == 5)
			{
				fader.gameObject.SetActive(false);
			}
			
			yield return wef;
		}

		// Simulating zero time with restart resets the system to its start state rather than
		// leaving it on the last frame.
		ps.Simulate(0.0f, true, true);

		yield return wef;

		_cam.enabled = false;
		// This is the only place transitioning is cleared, which lets SwitchScene run again.
		transitioning = false;
	}
	
	public void SET_LANG(string lang)
	{
		LOCALISER.SET_LANG(lang);
	}

	void Update()
	{
		// Level input is only read in GAME_MAIN while GameManager.canNewLevel is set: Jump reloads
		// GAME_MAIN and Dash goes to SELECT_SCREEN.
		if (currSceneName != "GAME_MAIN")
		{
			return;
		}

		if (GameManager.canNewLevel)
		{
			for (int i = 0; i < PersistentPlayerInfo.numPlayers; i++)
			{
				Rewired.Player p =  ReInput.players.GetPlayer(PersistentPlayerInfo.controllers[i]);
				
				if (p.GetButtonDown("Jump"))
				{
					SwitchScene("GAME_MAIN");
					// Dash does not return, so later players can still call SwitchScene, but the
					// call is rejected because ExitTransition sets transitioning before its first
					// yield.
					return;
				}
				else if (p.GetButtonDown("Dash"))
				{
					SwitchScene("SELECT_SCREEN");
				}
			}
		}
	}

	public void SwitchScene(string newScene)
	{
		if (transitioning)
		{
			return;
		}

		transitioning_to = newScene;

		// Player info is kept only when reloading GAME_MAIN; any other target resets it in
		// DoSceneSwap.
		should_cleanup = newScene != "GAME_MAIN";
		ao             = SceneManager.LoadSceneAsync(newScene);
		// Activation is held until DoSceneSwap, after the exit animation has covered the screen.
		ao.allowSceneActivation = false;
		StartCoroutine(ExitTransition());
	}

	private IEnumerator ExitTransition()
	{
		// Music keeps playing when GAME_MAIN reloads itself and fades out for every other switch.
		if (currSceneName == "GAME_MAIN" && transitioning_to == "GAME_MAIN")
		{

		}
		else
		{
			musicController.FadeMusicOut(1f);
		}

		_cam.enabled  = true;
		// StartCoroutine runs this code synchronously up to the first yield, so the flag is set
		// before SwitchScene returns.
		transitioning = true;

		psExitLevel.Init();

		ParticleSystem ps = psExitLevel.ps;

		while (ps.time < ps.main.duration)
		{
			ps.Simulate(Time.unscaledDeltaTime, true, false);

			yield return wef;
		}

		fader.gameObject.SetActive(true);
		fader.color = psExitLevel.colour0;

		ps.Simulate(0.0f, true, true);

		yield return wef;

		while (!ao.isDone)
		{
			// With activation held, Unity stops the load's progress at 0.9, which marks the point
			// where the scene is ready to swap.
			if (ao.progress == 0.9f)
			{
				DoSceneSwap();
			}
			yield return null;
		}

		_cam.enabled = true;
	}

	private void DoSceneSwap()
	{
		Time.timeScale = 1f;
        
		if (should_cleanup)
		{
			PersistentPlayerInfo.Reset();
		}

		ObjectPool.Release();
		System.GC.Collect();
        
		// Each cached mesh is emptied and moved to MESH_DUMP, then the cache is cleared so the new
		// scene starts with none.
		foreach(Mesh m in SVGImporter.SVGRenderer.MESH_CACHE)
		{
			m.Clear();
			SVGImporter.SVGRenderer.MESH_DUMP.Add(m);
		}
		SVGImporter.SVGRenderer.MESH_CACHE.Clear();

		// Each swap draws a new level seed from 0 up to int.MaxValue - 1.
		GamePrefs.levelSeed = UnityEngine.Random.Range(0, int.MaxValue);

		ao.allowSceneActivation = true;
	}
}
