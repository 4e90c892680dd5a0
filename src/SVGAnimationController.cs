using UnityEngine;
using SVGImporter;

/// <summary>
/// Steps an SVGFrameAnimator by hand at frameRate. At 30 a frame lasts 1/30 ≈ 0.033 s.
/// </summary>
public class SVGAnimationController : MonoBehaviour
{
	public SVGFrameAnimator animator;
	SVGRenderer _renderer;
	[HideInInspector] public SVGAsset firstFrame;

	[SerializeField] int frameRate = 30;
	[SerializeField] bool playOnce = true;
	[SerializeField] bool startHidden = true;

	[SerializeField] bool autoPlay;                 // Should the animation automatically start on script start
	[SerializeField] bool randomFirstFrame;         // If the first frame to load should be random
	[SerializeField] bool timeScaleIndependent;     // Should the animation motion affected by TimeScale
	[SerializeField]
	bool loopToFirstFrame;
	[SerializeField] int loopBackFrame = -1;
	[SerializeField] bool endOnFinalFrame;          // End the animation on the final frame without looping
	public bool isPlaying;                          // Is the animation playing? Read only
	bool begun;
	float lastTime;                                 // Previous time checkpoint (to control frame rate)
	float elapsed;                                  // Time elapsed since last time checkpoint

	void Awake()
	{
		animator = GetComponent<SVGFrameAnimator>();
		_renderer = GetComponent<SVGRenderer>(); // Renderer for the SVG animated object, must be disabled
	}

	void Start()
	{
		// Must be off before Init and BeginAnimation, or the built-in renderer would draw
		// alongside the manual frames.
		_renderer.enabled = false;                      // Disables the SVGRenderer component. Necessary for custom animations
		Init();
		if(startHidden) {
			SetVisible(false);
		}
		if(autoPlay) {
			BeginAnimation();
		}
	}

	public virtual void Init()
	{
		
	}

	public void SetVisible(bool visible)
	{
		animator.SetVisible(visible);
	}

	public void SetColor(Color color, bool turnOnSVGs=false)
	{
		animator.SetColor(color, turnOnSVGs);
	}

	// Begin the animation. This shows the animator and makes the animation do its thing
	public virtual void BeginAnimation()
	{
		SetVisible(true);
		
		// Random.Range excludes the int maximum, so the index stays in 0..frames.Length-1.
		animator.frameIndex =
		  randomFirstFrame ? Random.Range(0, animator.frames.Length) : 0;   // If random frame, get one. If not, use 0

		isPlaying = true;

		// Scaled time uses InvokeRepeating; the realtime path is driven from Update instead.
		if(!timeScaleIndependent) InvokeRepeating("AdvanceAnimation", 0f, 1.0f / frameRate); // If affected by time scale, then use Invoke method, this'll save some performance
	}

	void Update()
	{
		if(!timeScaleIndependent || !isPlaying) return;

		float sinceLast = Time.realtimeSinceStartup - lastTime;

		elapsed += sinceLast;
		lastTime = Time.realtimeSinceStartup;

		if(elapsed >= 1.0f / frameRate) { // Same as AdvanceAnimation
			AdvanceAnimation();
			// Resetting instead of subtracting drops the remainder, so at most one frame advances
			// per Update.
			elapsed = 0;
		}
	}

	public virtual void EndAnimation()
	{
		animator.frameIndex = 0;
		// Cancels every pending Invoke on this behaviour, including the repeating advance.
		CancelInvoke();
		isPlaying = false;

		// With loopToFirstFrame the object stays shown, resting on frame 0.
		if(!loopToFirstFrame) SetVisible(false);
	}

	// Update the current frame index of the animator. Called once per "frame"
	public virtual void AdvanceAnimation()
	{
		animator.frameIndex += 1;                   // frame++

		// Past the last frame: playOnce ends, endOnFinalFrame holds the last frame, otherwise jump
		// to loopBackFrame, or 0 when it is -1.
		if(animator.frameIndex > (animator.frames.Length - 1)) { // End of animation
			if(playOnce) EndAnimation();
			else if(endOnFinalFrame) animator.frameIndex = (animator.frames.Length - 1);
			else animator.frameIndex = loopBackFrame == -1 ? 0 : loopBackFrame;
		}
	}
}
