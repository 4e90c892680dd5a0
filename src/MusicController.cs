/*
 * Keeps music playing across scene loads and owns the saved master, music and SFX volumes. Awake
 * applies the stored volumes, and OnEnable subscribes to sceneLoaded so each scene name picks its
 * track. The menu and select scenes restart their own clip, fading in from silence. The game scene
 * starts the long main track at a random song boundary and ignores repeat loads while it is
 * already playing. Volume fades are Go tweens on the first AudioSource.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;

/// <summary>
/// Plays the music for each scene
/// </summary>
public class MusicController : MonoBehaviour {

    [Header("Tracks")]
    [SerializeField]
    private AudioClip[] tracks;

    [Header("Menu music")]
    [SerializeField]
    private AudioClip menu_music;

    [Header("Select Screen Music")]
    [SerializeField]
    private AudioClip select_music;

    private int track_idx = -1;
    private bool should_play = true;

    /// <summary>
    /// Time-scale independent, so the fade still progresses when Time.timeScale is 0.
    /// </summary>
    private GoTweenConfig fadeOutConfig = new GoTweenConfig().floatProp("volume", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
    /// <summary>
    /// Reused for each fade-in. FadeMusicIn clears it and sets a new target every call.
    /// </summary>
    private GoTweenConfig fadeInConfig = new GoTweenConfig();

    // scene music sources: the first one is assumed to be the one to play the game scene songs 
    private AudioSource    audioSource;
    private AudioSource[]  sources;
    private int            active_source = 0;

    // start times of the songs inside the main game track
    private readonly float[] times = {0.081f, 183.573f, 359.014f, 494.15f, 620.087f, 753.726f, 910.463f, 1043.189f, 1170.673f, 1308.96f, 1476.63f, 1700.867f, 1858.399f, 2052.401f, 2186.164f, 2355.364f, 2518.175f, 2643.942f, 2847.214f};

    /// <summary>
    /// A cached 0.1 s wait, so TskFix does not allocate a new one.
    /// </summary>
    private WaitForSeconds no_tsk = new WaitForSeconds(0.1f);


    /// <summary>
    /// Zeroed at the start of every FixedUpdate, so they only count within one physics step.
    /// </summary>
    public static int SFX_PLAYING = 0;
    public static int PLAYER_SQUISHIES_PLAYING = 0;

    private float curr_vol;
    private const float fade_duration = 1.0f;
    private const float fade_in_duration = 0.5f;
    private bool playing_main_tracks = false;
    private Coroutine cr_track_player;

    private void FixedUpdate() {
        SFX_PLAYING = 0;
        PLAYER_SQUISHIES_PLAYING = 0;
    }

    void Awake() { 
        this.audioSource = GetComponent<AudioSource>();
        this.sources     = GetComponents<AudioSource>();

        float music_vol = 1;
        float sfx_vol = 1;
        float vol = 1;

        // A missing key leaves that volume at 1. The setters below then write it back and save.
        if (SaveManager.HasKey("MUSIC_VOLUME")) {
            music_vol = SaveManager.GetFloat("MUSIC_VOLUME", 1f);
        }

        if (SaveManager.HasKey("SFX_VOLUME")) {
            sfx_vol = SaveManager.GetFloat("SFX_VOLUME", 1f);
        }

        if (SaveManager.HasKey("MASTER_VOLUME")) {
            vol = SaveManager.GetFloat("MASTER_VOLUME", 1f);
        }

        // SetMusicVolume needs audioSource, which is assigned just above.
        this.SetMusicVolume(music_vol);
        SetMasterVolume(vol);
        SetSFXVolume(sfx_vol);
    }

    public static void SetMasterVolume (float v) {
        AudioListener.volume = v;
        SaveManager.SetFloat("MASTER_VOLUME", v);
        SaveManager.Save();
    }

    public static void SetSFXVolume (float v) {
        AudioManager.sfxVol = v;
        SaveManager.SetFloat("SFX_VOLUME", v);
        SaveManager.Save();
    }

    void OnEnable() { SceneManager.sceneLoaded += OnLevelFinishedLoading; }

    void OnDisable() { SceneManager.sceneLoaded -= OnLevelFinishedLoading; }

    void OnDestroy() { SaveManager.Unmount(); }


    /// <summary>
    /// Stopping coroutines and killing tweens keeps an old fade from fighting the new one. Music
    /// then fades from silence to half the music volume, or a fifth of it on START_SCREEN. With
    /// curr_vol 0.8, that gives 0.4 or 0.16.
    /// </summary>
    private void ResetSceneAudio (Scene scene) {
        StopAllCoroutines();
        Go.killAllTweensWithTarget(this.audioSource);

        audioSource.volume = 0;

        float factor = curr_vol * 0.5f;

        if (scene.name == "START_SCREEN") {
            factor = curr_vol * 0.2f;
        }

        this.FadeMusicIn(factor);
    } 
    


    private IEnumerator TskFix () {
        Go.killAllTweensWithTarget(this.audioSource);

        audioSource.volume = 0;

        yield return no_tsk;

        SetMusicVolume(this.curr_vol);

        if (UIManager.current_scene_name == "START_SCREEN") {
            audioSource.volume = curr_vol * 0.2f;
        }
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
        switch(scene.name) {
            case "START_SCREEN":
                ResetSceneAudio(scene);
                PlayMenuTracks();
                break;
            case "SELECT_SCREEN":
                ResetSceneAudio(scene);
                PlaySelectTracks();
                break;
            // There is no ResetSceneAudio here. PlayMainTracks runs its own fade-in.
            case "GAME_MAIN":
                PlayMainTracks();
                break;
            default:
                print("? MusicController confused by scene " + scene.name);
                break;
        }
    }

    /// <summary>
    /// curr_vol keeps the setting unscaled while the source plays at half, so 1 becomes 0.5. Every
    /// call also saves.
    /// </summary>
    public void SetMusicVolume(float volume) {
        curr_vol = volume;
        audioSource.volume = volume * 0.5f;
        SaveManager.SetFloat("MUSIC_VOLUME", curr_vol);
        SaveManager.Save();
    }

    public float GetMusicVolume () {
        return curr_vol;
    }

    /// <summary>
    /// Tweens the volume to 0, by default over 1 s. The clip itself keeps playing.
    /// </summary>
    public void FadeMusicOut (float duration = fade_duration) {
        Go.to(this.audioSource, duration, this.fadeOutConfig);
    }

    /// <summary>
    /// Tweens from the current volume to goal_vol over 0.5 s.
    /// </summary>
    private void FadeMusicIn (float goal_vol) {
        fadeInConfig.clearProperties();
        fadeInConfig.floatProp("volume", goal_vol);
        Go.to(this.audioSource, fade_in_duration, this.fadeInConfig);
    }

    private void PlayMenuTracks () {

        playing_main_tracks = false;
        

        audioSource.Stop();
        audioSource.time = 0;

        audioSource.clip = this.menu_music;
        audioSource.time = 154;         // skip the intro section

        audioSource.Play();
    }

    private void PlaySelectTracks () {
        
        playing_main_tracks = false;

        audioSource.Stop();
        audioSource.time = 0;

        audioSource.clip = this.select_music;
        audioSource.Play();
    }

    private void PlayMainTracks() {

        // Repeated GAME_MAIN loads leave the main track running. The menu and select tracks clear
        // this flag.
        if (playing_main_tracks) {
            return;
        }

        playing_main_tracks = true;

        audioSource.Stop();

        audioSource.clip = this.tracks[0];
        // 0 is the highest AudioSource priority.
        audioSource.priority = 0;

        float factor = curr_vol * 0.5f;
        
        FadeMusicIn(factor);

        // The integer Random.Range excludes its maximum, so any index from 0 to Length-1 can be
        // drawn.
        audioSource.time = times[Random.Range(0, times.Length)];

        audioSource.Play();
    }
}
