// SmoothCamera.mode is never assigned, so it holds the first value: LocalCoop, which lets the
// first gift catch start the countdown.
public enum CameraMode {
	LocalCoop, InLevel
}
