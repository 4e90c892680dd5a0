/*
 * Keeps one AudioSource alive across scene loads, playing the first clip passed to Init, and lets
 * Left Shift+M toggle between silence and the last volume set.
 */
using UnityEngine;

public class ContinuousAudio : MonoBehaviour {

	AudioSource aus;
	AudioClip[] songs;

	int index;
	float lastVolume;

	public void SetVolume(float v)
	{
		aus.volume = v;
		lastVolume = v;
	}

	public void Init(AudioClip[] s, float v)
	{
		DontDestroyOnLoad(gameObject);
		aus = GetComponent<AudioSource>();
		songs = s;
		aus.volume = v;
		lastVolume = v;
		aus.clip = songs[0];
		aus.Play();
	}

	void Update()
	{
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.M)) {
			aus.volume = (aus.volume == 0) ? lastVolume : 0;
		}
	}
}
