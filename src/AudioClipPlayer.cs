using UnityEngine;
using System.Collections.Generic;

public class AudioClipPlayer : MonoBehaviour
{
	GoTweenConfig fadeinconfig = new GoTweenConfig();
	GoTweenConfig fadeoutconfig;

	AudioSource source;

	// ContinualSource is a seperate audioSource for controlling fadeouts/etc. for longplaying AudioClips.
	// It will only be enabled (added as components) for certain AudioClipPlayers, otherwise it can stay null (e.g. dolphin).
	public AudioSource continualSource;
	[SerializeField] AudioClip continualPlayClip;
	[HideInInspector] public bool continualSourceIsPlaying;
	[HideInInspector] public bool continualSourceIsTweening;
	GoTween continualFadeTween;

	// Legacy clip lookup, used as a fallback when a clip is not in the audio database
	Dictionary<string, List<AudioClip>> clipDatabase = new Dictionary<string, List<AudioClip>>();

	[SerializeField] string path = string.Empty;

	[SerializeField] ObjectDictionary audioDatabase;
	Dictionary<string, List<AudioClip>> db;


	void Awake()
	{
		source = gameObject.AddComponent<AudioSource>();

		if(continualPlayClip != null) {
			continualSource = gameObject.AddComponent<AudioSource>();
			continualSource.clip = continualPlayClip;
			continualSource.loop = true;
			continualSource.volume = 0f;
			// Play then Pause parks the loop at its start with volume 0, so EnableContinual only
			// needs to UnPause and fade.
			continualSource.Play();
			continualSource.Pause();
		}

		// With an empty database db stays null and every lookup goes to the fallback dictionary.
		if(audioDatabase.Count != 0) {
			db = new Dictionary<string, List<AudioClip>>();
			// Entries sharing a key are gathered into one list, so each name can hold several
			// variants.
			foreach(var pair in audioDatabase) {
				if(!db.ContainsKey(pair.Key)) {
					db[pair.Key] = new List<AudioClip>();
				}
				db[pair.Key].Add(pair.Value as AudioClip);
			}
		}

		// This complete handler is needed so if you dolfade in and out quickly it gets set to pause if needed
		fadeoutconfig = new GoTweenConfig()
			.floatProp("volume", 0, false)
			.onComplete((c) => {
				continualSource.Pause();
			}).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
	}

	public void PlayClipOnce(string clipName, float volume, float pitch)
	{
		List<AudioClip> audioClips = null;
		if(db != null && db.ContainsKey(clipName)) {
			audioClips = db[clipName];
		}
		else if(clipDatabase.ContainsKey(clipName)) {
			print("Legacy audio fallback: " + clipName + " for prefab " + this.gameObject.name);
			audioClips = clipDatabase[clipName];
		}
		else {
			print("Unknown AudioClip name: " + clipName + " for prefab " + this.gameObject.name);
			return;
		}

		// Picks one variant uniformly; the int maximum is exclusive.
		int index = Random.Range(0, audioClips.Count);
		// Pitch is set on the shared source, so it also applies to one-shots that are still
		// playing. The volume is the one-shot's own scale, so the source stays at full volume.
		source.pitch = pitch;
		source.volume = 1f;
		source.PlayOneShot(audioClips[index], volume);
	}

	// Trigger "Continual Source" Start playing the loop. Fade In from 0 to volume
	public void EnableContinual(float volTarget)
	{
		// Dropping the previous tween keeps a pending fade-out from pausing the source after this
		// fade-in.
		if(continualFadeTween != null) Go.removeTween(continualFadeTween);
		continualSourceIsTweening = true;
		float totalFadeTweenTime = 0.2f;
		// The config is reused, so old handlers and properties are cleared before each fade-in.
		fadeinconfig.clearEvents();
		fadeinconfig.clearProperties();
		fadeinconfig.floatProp("volume", volTarget, false);
		fadeinconfig.onComplete(c => {
			continualSourceIsTweening = false;
		});
		continualFadeTween = Go.to(continualSource, totalFadeTweenTime, fadeinconfig);
		continualSource.UnPause();
		continualSourceIsPlaying = true;
	}

	// Trigger "Continual Source" to fade the playloop out (to volume 0). The fadeout config's complete handler pauses it
	public void DisableContinual(float fadeTime = .3f)
	{
		if(continualFadeTween != null) Go.removeTween(continualFadeTween);
		// Fades to 0 over fadeTime, ignoring time scale; continualSourceIsTweening is not changed
		// here.
		continualFadeTween = Go.to(continualSource, fadeTime, fadeoutconfig);
		continualSourceIsPlaying = false;
	}
}
