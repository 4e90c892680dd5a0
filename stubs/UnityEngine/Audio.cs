// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener): state only, nothing is heard.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AudioClip : Object {
	}

	public sealed class AudioListener : Behaviour {
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour {
		bool paused;

		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;
		public int priority { get; set; } = 128;
		public float time { get; set; }
		public float volume { get; set; } = 1f;
		// Every clip given to PlayOneShot, oldest first.
		public List<AudioClip> oneShots { get; } = new List<AudioClip>();
		// The volume each of them started at: the source's volume times the one-shot's scale.
		public List<float> oneShotVolumes { get; } = new List<float>();

		public void Play () {
			isPlaying = true;
			paused = false;
		}

		public void Stop () {
			isPlaying = false;
			paused = false;
			time = 0f;
		}

		public void Pause () {
			if (isPlaying) paused = true;
			isPlaying = false;
		}

		public void UnPause () {
			if (paused) isPlaying = true;
			paused = false;
		}

		public void PlayOneShot (AudioClip clip) {
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot (AudioClip clip, float volumeScale) {
			oneShots.Add(clip);
			oneShotVolumes.Add(volume * volumeScale);
		}
	}
}
