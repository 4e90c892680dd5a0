/*
 * A start arrow registers itself with GameManager on Awake and hides its child meshes at Start.
 * Trigger then plays its animation and an arrow sound at four times sfx volume.
 */
using UnityEngine;
using SVGImporter;

public class StartArrow : MonoBehaviour {
	SVGAnimationController _controller;
	AudioClipPlayer _audio;

	void Awake () {
		GameManager.startArrow = this;
		_controller = GetComponent<SVGAnimationController>();
		_audio = GetComponent<AudioClipPlayer>();
	}

	void Start () {
		foreach (MeshRenderer m in GetComponentsInChildren<MeshRenderer>()) {
			m.enabled = false;
		}
	}

	public void Trigger () {
		_controller.BeginAnimation();
		_audio.PlayClipOnce("arrow", 4 * AudioManager.sfxVol, 1);
	}
}
