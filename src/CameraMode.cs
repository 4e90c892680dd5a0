// LocalCoop, the first value and so the camera's mode by default, lets the first gift catch start
// the countdown.
public enum CameraMode {
	LocalCoop, InLevel
}
