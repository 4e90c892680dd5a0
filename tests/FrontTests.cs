using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static World;

public class FrontTests {
	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	static bool Active (string path) {
		return World.Find(path).activeInHierarchy;
	}

	/// <summary>The pause menu (active or not) or one of its parts.</summary>
	static GameObject Pause (string path = null) {
		Transform t = (Transform)B.Get(Object.FindObjectOfType<UIManager>(), "pauseMenu");
		return (path == null ? t : t.Find(path)).gameObject;
	}

	static AudioSource Music { get { return TransitionManager.instance.GetComponent<AudioSource>(); } }

	static Rewired.Player Rw (int id) {
		return Rewired.ReInput.players.GetPlayer(id);
	}

	static string PrefsFile { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

	/// <summary>What the last PlayerPrefs.Save wrote to its file.</summary>
	static Dictionary<string, float> SavedPrefs () {
		// Reads the file rather than memory, so it fails if nothing was saved after the file was
		// deleted; keys are unique because Save writes them from a dictionary.
		return File.ReadAllLines(PrefsFile)
			.Select(l => l.Split('\t')).ToDictionary(w => w[0], w => float.Parse(w[1], CultureInfo.InvariantCulture));
	}

	[Fact]
	public void J1_SplashFadesAndOpensStartScreen () {
		World.Start("SPLASH");
		SVGImporter.SVGRenderer eclipser = World.Find("Splash/Eclipser").GetComponent<SVGImporter.SVGRenderer>();
		Assert.Equal(1f, eclipser.color.a);
		SVGAnimationController logo2 = World.Find("Splash/Logo2").GetComponent<SVGAnimationController>().Set("timeScaleIndependent", true);
		World.Run("wait 30");
		Assert.Equal(0, logo2.animator.frameIndex);
		World.Run("wait 70");
		Assert.True(eclipser.color.a < 0.5f);
		Assert.True(World.Find("Splash/Logo").GetComponent<AudioSource>().enabled);
		World.Run("wait 150");
		Assert.Equal("SPLASH", Scene);
		Assert.True(World.Find("Splash/Publisher").GetComponent<SpriteRenderer>().color.a > 0.9f);
		World.Run("waitscene START_SCREEN 300");
		Assert.True(Active("MainMenu/Play"));
	}

	[Fact]
	public void J2_OptionsSaveVolumesSetVideoAndLanguage () {
		// Screen state is static and outlives tests; starting at 1920 x 1080 makes the later
		// switch to 1280 visible.
		Screen.SetResolution(1920, 1080, true);
		LeanLocalization.SetCurrentLanguageAll("English");
		// All volumes start at 1 in memory and the file is gone, so the file read below holds only
		// what the sliders saved.
		foreach (string k in new[] { "MASTER_VOLUME", "MUSIC_VOLUME", "SFX_VOLUME" }) PlayerPrefs.SetFloat(k, 1f);
		File.Delete(PrefsFile);
		World.Start("START_SCREEN");
		World.Run("wait 30\nclick MainMenu/Options\nwait 5");
		GameObject menu = Object.FindObjectOfType<UIStartScreen>().main_menu;
		Assert.False(menu.activeSelf);
		Assert.True(Pause("Options").activeInHierarchy);
		Assert.False(Pause("General").activeSelf);
		World.Run("click PauseMenu/Options/Audio\nwait 2\nslider PauseMenu/Audio/Master 0.8\nslider PauseMenu/Audio/Music 0.4\nslider PauseMenu/Audio/SFX 0.7");
		Dictionary<string, float> saved = SavedPrefs();
		// Exact equality holds because Save writes floats in round-trip ("R") form.
		Assert.Equal(0.8f, saved["MASTER_VOLUME"]);
		Assert.Equal(0.4f, saved["MUSIC_VOLUME"]);
		Assert.Equal(0.7f, saved["SFX_VOLUME"]);
		Assert.Equal(0.8f, AudioListener.volume);
		Assert.Equal(0.7f, AudioManager.sfxVol);
		World.Run("click PauseMenu/Audio/Back\nwait 2\nclick PauseMenu/Options/Video\nwait 2");
		// The stub's fixed resolution list, in order; option 0 is the 1280 x 720 chosen below.
		Assert.Equal(new[] { "1280 x 720", "1600 x 900", "1920 x 1080" }, World.Find("PauseMenu/Video/Resolution").GetComponent<Dropdown>().options.Select(o => o.text));
		World.Run("dropdown PauseMenu/Video/Resolution 0\ntoggle PauseMenu/Video/Fullscreen off\nclick PauseMenu/Video/French");
		Assert.Equal(1280, Screen.currentResolution.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal("French", LeanLocalization.GetFirstCurrentLanguage());
		World.Run("click PauseMenu/Video/Back\nwait 2\nclick PauseMenu/Options/Back\nwait 2");
		Assert.True(menu.activeSelf);
		Assert.False(Pause().activeSelf);
		Assert.Equal(1f, Time.timeScale);
		// The language is set through static calls and outlives this test, so English is set back.
		LeanLocalization.SetCurrentLanguageAll("English");
	}

	[Fact]
	public void SavedVolumesAreAppliedAndShownByTheNextScene () {
		PlayerPrefs.SetFloat("MASTER_VOLUME", 0.3f);
		PlayerPrefs.SetFloat("MUSIC_VOLUME", 0.6f);
		PlayerPrefs.SetFloat("SFX_VOLUME", 0.5f);
		// Both start at 1, so the asserts below pass only if the scene applied the saved values.
		AudioListener.volume = 1f;
		AudioManager.sfxVol = 1f;
		World.Start("GAME_MAIN", 3);
		World.Run("wait 40");
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.Equal(0.5f, AudioManager.sfxVol);
		Assert.Equal(0.3f, Music.volume, 3);
		World.Run("tap 0 Pause\nwait 2");
		Assert.Equal(0.3f, Pause("Audio/Master").GetComponent<Slider>().value);
		Assert.Equal(0.6f, Pause("Audio/Music").GetComponent<Slider>().value);
		Assert.Equal(0.5f, Pause("Audio/SFX").GetComponent<Slider>().value);
		// Closing the menu here: a menu left open deselects its button (a tween) while PlayerLoop.Reset tears down.
		World.Run("tap 0 Unpause\nwait 2");
	}

	[Fact]
	public void J3_SceneChangeWipesSwitchesMusicAndResetsState () {
		World.Start("START_SCREEN");
		World.Run("wait 120");
		Assert.Equal("menu_music", Music.clip.name);
		Assert.Equal(154f, Music.time);
		float menuVolume = Music.volume;
		Assert.Equal(0.2f * TransitionManager.GetMusicVolume(), menuVolume, 3);
		// Set before the switch, so the reset to -1 and to an empty list after SELECT_SCREEN loads
		// shows.
		PersistentPlayerInfo.numPlayers = 2;
		PersistentPlayerInfo.controllers.Add(0);
		ParticleSystem exit = World.Find("TransitionManager/ExitTransition").GetComponent<ParticleSystem>();
		World.Run("click MainMenu/Play\nwait 20");
		Assert.Equal("START_SCREEN", Scene);
		Assert.True(exit.time > 0.2f);
		Assert.True(Music.volume < menuVolume);
		Assert.True(World.Find("TransitionManager").GetComponent<Camera>().enabled);
		World.Run("waitscene SELECT_SCREEN 100");
		Assert.Equal(-1, PersistentPlayerInfo.numPlayers);
		Assert.Empty(PersistentPlayerInfo.controllers);
		Assert.Equal("select_music", Music.clip.name);
		Assert.True(Active("TransitionManager/Fader"));
		World.Run("wait 90");
		Assert.False(World.Find("TransitionManager").GetComponent<Camera>().enabled);
		Assert.Equal(0.5f * TransitionManager.GetMusicVolume(), Music.volume, 3);
		Assert.True(Music.isPlaying);
		Assert.Single(Object.FindObjectsOfType<TransitionManager>());
	}

	[Fact]
	public void GameReplayKeepsPlayersOtherScenesResetAndPoolIsReleased () {
		World.Start("GAME_MAIN", 3);
		World.Run("wait 5\ntap 0 Jump\ntap 1 Jump\nwait 30");
		int pooled = ObjectPool.GetPoolSize();
		Assert.True(pooled > 0);
		TransitionManager.instance.SwitchScene("GAME_MAIN");
		World.Run("wait 5");
		Assert.Equal("main_tracks", Music.clip.name);
		float v = Music.volume;
		World.Run("wait 60");
		// Replaying the same scene must not fade the music between these two reads.
		Assert.Equal(v, Music.volume);
		World.Run("wait 200");
		// Unlike the switch to SELECT_SCREEN in J3, replaying GAME_MAIN keeps the player count.
		Assert.Equal(2, PersistentPlayerInfo.numPlayers);
		TransitionManager.instance.SwitchScene("SELECT_SCREEN");
		World.Run("waitscene SELECT_SCREEN 200");
		Assert.Equal(0, ObjectPool.GetPoolSize());
	}

	[Fact]
	public void J16_PauseShowsMenuScreensAndExitsToSelection () {
		World.Start("GAME_MAIN", 3);
		World.Run("wait 5\ntap 0 Jump\nwait 30\ntap 0 Pause\nwait 2");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Pause("General").activeInHierarchy);
		Assert.False(Camera.main != null && Camera.main.enabled);
		World.Run("click PauseMenu/General/Options\nwait 2");
		Assert.True(Pause("Options").activeInHierarchy);
		Assert.False(Pause("General").activeSelf);
		World.Run("click PauseMenu/Options/Back\nwait 2\ntap 0 Unpause\nwait 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Pause().activeSelf);
		World.Run("tap 1 Pause\nwait 2");
		Assert.True(Pause("General").activeInHierarchy);
		World.Run("click PauseMenu/General/ExitToSelection\nwaitscene SELECT_SCREEN 200");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PauseSwitchesMapsFromGameToMenuAndBackButNotOnStartScreen () {
		World.Start("START_SCREEN");
		World.Run("wait 5\ntap 0 Pause\nwait 2");
		Assert.Equal(1f, Time.timeScale);
		World.Start("SELECT_SCREEN");
		World.Run("wait 5\npress 0 Jump\ntap 0 Pause\nwait 2");
		Assert.Equal(0f, Time.timeScale);
		// Jump is held, but reads as released once the menu map is in use.
		Assert.False(Rw(0).GetButton("Jump"));
		World.Run("release 0 Jump\ntap 2 Unpause\nwait 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Pause().activeSelf);
		// Back in the game map, Jump reads again and Unpause does not.
		World.Run("press 0 Jump\npress 0 Unpause\nwait 2");
		Assert.True(Rw(0).GetButton("Jump"));
		Assert.False(Rw(0).GetButton("Unpause"));
		// Rewired players are reached through static ReInput, so held buttons would carry into
		// later tests.
		World.Run("release 0 Jump\nrelease 0 Unpause");
	}

	[Fact]
	public void J19_PlayKeepsTheGameIdleReturnsToSelectScreen () {
		// A static switch; the finally turns it off again for the other tests.
		GameMain.IdleTimeout = true;
		try {
			World.Start("GAME_MAIN", 3);
			World.Run("wait 5\ntap 0 Jump\nwait 30\naxis 0 \"Move Horizontal\" 1\nwait 1500");
			Assert.Equal("GAME_MAIN", Scene);
			// Input stops here; the scene must stay GAME_MAIN for 1000 more waits and reach
			// SELECT_SCREEN within the next 400.
			World.Run("axis 0 \"Move Horizontal\" 0\nwait 1000");
			Assert.Equal("GAME_MAIN", Scene);
			World.Run("waitscene SELECT_SCREEN 400");
		} finally {
			GameMain.IdleTimeout = false;
		}
	}

	[Fact]
	public void J20_ControllerInstructionsFollowConnectedControllers () {
		World.Start("SPLASH");
		// All four players begin with no joystick, so only the connect commands decide which
		// instructions show.
		for (int i = 0; i < 4; i++) Rw(i).controllers.joystickCount = 0;
		try {
			World.Run("connect 0");
			World.Start("SELECT_SCREEN");
			World.Run("wait 5");
			Assert.True(Active("ControllerInstructions/Steam"));
			Assert.True(Active("ControllerInstructions/SwitchSingle"));
			// Transform.Find also reaches inactive children, which SwitchBoth is expected to be.
			Assert.False(World.Find("ControllerInstructions").transform.Find("SwitchBoth").gameObject.activeSelf);
			World.Run("connect 3");
			World.Start("SELECT_SCREEN");
			World.Run("wait 5");
			Assert.True(Active("ControllerInstructions/SwitchBoth"));
			Assert.False(World.Find("ControllerInstructions").transform.Find("SwitchSingle").gameObject.activeSelf);
		} finally {
			for (int i = 0; i < 4; i++) Rw(i).controllers.joystickCount = 0;
		}
	}

	[Fact]
	public void J17_FootstepsPickVariantsAndLoopFadesInAndOut () {
		World.Start("GAME_MAIN", 3);
		World.Run("wait 5\ntap 0 Jump\nwait 30");
		AudioClipPlayer a = P(0)._audio;
		AudioSource one = a.GetComponents<AudioSource>().First(x => x != a.continualSource);
		World.Run("axis 0 \"Move Horizontal\" 1\nwait 60\naxis 0 \"Move Horizontal\" -1\nwait 60\naxis 0 \"Move Horizontal\" 0");
		List<AudioClip> steps = one.oneShots.Where(c => c.name == "footstep").ToList();
		Assert.True(steps.Count > 4);
		Assert.Equal(2, steps.Distinct().Count());
		Assert.False(a.continualSource.isPlaying);
		a.PlayClipOnce("footstep", 0.5f, 1f);
		Assert.Equal(0.5f, one.oneShotVolumes.Last());
		a.EnableContinual(0.8f);
		World.Run("wait 5");
		Assert.True(a.continualSource.isPlaying);
		// Five waits into the fade-in the volume lies between silence and the 0.8 target; 15 more
		// reach it.
		Assert.InRange(a.continualSource.volume, 0.01f, 0.79f);
		World.Run("wait 15");
		Assert.Equal(0.8f, a.continualSource.volume, 3);
		a.DisableContinual();
		World.Run("wait 25");
		Assert.Equal(0f, a.continualSource.volume, 3);
		Assert.False(a.continualSource.isPlaying);
	}

	static void Win () {
		Vector3 party = GameManager.partyRoom.transform.position;
		World.Run("pos player0 " + party.x + " " + party.y + "\nwait 30\nenter player0/SquishHitbox PARTY\nwait 5");
		Assert.True(GameManager.won);
	}

	[Fact]
	public void J18_CarrierWinningUnlocksHogAndPacifist () {
		// Starts from no achievements, so every Achieved check below reflects this run only.
		ClearAchievements();
		Begin();
		Win();
		Assert.True(Achieved("HOG"));
		Assert.True(Achieved("PACIFIST"));
		Assert.False(Achieved("THIEF"));
	}

	[Fact]
	public void AchievementsRuledOutForGoodOrNeedUnbrokenAirTime () {
		ClearAchievements();
		Begin();
		// This kick rules out PACIFIST for the rest of the round; jumps 60 waits apart land in
		// between and earn no HANGTIME.
		World.Run("tap 0 Kick\nwait 30\ntap 0 Jump\nwait 60\ntap 0 Jump\nwait 60\ntap 0 Jump\nwait 60");
		Assert.False(Achieved("HANGTIME"));
		// 18 moves, 6 waits apart, hold player 0 in the air for 108 unbroken waits.
		for (int i = 0; i < 18; i++) World.Run("pos player0 15 5\nwait 6");
		Assert.True(Achieved("HANGTIME"));
		Win();
		// Player 0 kicked and player 1, who never kicked, does not carry the gift.
		Assert.False(Achieved("PACIFIST"));
	}

	[Fact]
	public void J21_AmbientDecorationMovesOverFrames () {
		World.Start("START_SCREEN");
		World.Run("wait 2");
		Transform pode = World.Find("DancingPode").transform, stars = World.Find("Stars").transform, roll = World.Find("Credits/Roll").transform;
		Mesh title = World.Find("Title").GetComponent<MeshFilter>().sharedMesh;
		Vector3 podeAt = pode.localPosition, starAt = stars.GetChild(0).localPosition, rollAt = roll.localPosition, vertex = title.vertices[0];
		World.Run("wait 20");
		Assert.NotEqual(podeAt, pode.localPosition);
		// The pode stays 0.2 from (-5, -2): 0.2 squared is 0.04, allowed 0.0399 to 0.0401.
		Vector3 d = pode.localPosition - new Vector3(-5f, -2f, 0f);
		Assert.InRange(d.x * d.x + d.y * d.y, 0.0399f, 0.0401f);
		Assert.Equal(3, stars.childCount);
		Assert.NotEqual(starAt, stars.GetChild(0).localPosition);
		Assert.True(roll.localPosition.y > rollAt.y);
		Assert.NotEqual(vertex, title.vertices[0]);

		World.Start("SELECT_SCREEN");
		Transform button = World.Find("Guide/cont_buttonJump").transform;
		button.localPosition = new Vector3(1f, 1f, 0f);
		PositionWobbler w = button.GetComponent<PositionWobbler>();
		w.resolution = 2f;
		World.Run("wait 2");
		Vector3 at = button.localPosition;
		World.Run("wait 20");
		Assert.NotEqual(at, button.localPosition);
		Assert.InRange(button.localPosition.x - 1f, 0f, w.intensityX);

		World.Start("GAME_MAIN", 3);
		World.Run("wait 5\ntap 0 Jump\nwait 30\npos player0 -40 -6\nwait 60");
		Transform bunting = World.Find("BUNTING 0").transform;
		Quaternion r = bunting.localRotation;
		Transform platform = World.Find("PLATFORM").transform;
		Vector3 pAt = platform.position;
		World.Run("wait 20");
		Assert.NotEqual(r, bunting.localRotation);
		Assert.NotEqual(pAt, platform.position);
	}
}
