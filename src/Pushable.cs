/*
 * Gives a decal spring-driven squash and sway when qualifying colliders pass through it. Awake
 * caches the starting scales, converts the spring constants to per-step values, and swaps each SVG
 * child over to mesh rendering. Init is called by the placer, or by Start for Trap objects; it
 * randomizes the scale and records the rest pose. Trigger enter and exit count occupants, play
 * sounds, set the push velocity, and choose the squash target and spring constants. FixedUpdate
 * integrates both springs only after Init and a first hit. OnDisable restores the original inner
 * scale, and SetColor tints through a property block.
 */
using SVGImporter;
using UnityEngine;

public class Pushable : MonoBehaviour {

    [SerializeField]
    private Vector2 minScale = Vector2.one, maxScale = Vector2.one;
    [SerializeField]
    private Vector2 reboundScaleModifier = Vector2.one;
    [SerializeField]
    private bool randomFlip;
    [SerializeField]
    private float pushForce = 0.15f;
    [SerializeField]
    private float pushSpring = 5f, pushDamp = 5f;
    [SerializeField]
    private bool squashable;
    [SerializeField]
    private bool pushable;
    [SerializeField]
    private bool pushOnEnter;
    [SerializeField]
    private bool squashInstantaneous;

    private Transform _transform;
    private float transformX;
    private AudioClipPlayer audio;
    /// <summary>
    /// squashScaler is the inner child's current scale. squashedScale is its target while pressed.
    /// </summary>
    private Vector3 squashScaler = Vector3.one, squashedScale = Vector3.zero;
    private Vector3 pos;
    private Vector3 forwardVec;
    private Vector3 pivot;
    private Vector3 goal;
    private Vector3 startGoal;
    private Vector3 originalScale;
    public float windMultiplier;
    private Vector3 pushVel;
    private Vector3 pushVec;
    /// <summary>
    /// squished stays true after a rebound to a modified scale and mutes the flatgrass sound on
    /// later entries.
    /// </summary>
    private bool down, squished;
    private Vector3 squashVel;
    private Vector3 targetScale;
    private float stiffness;
    private float damp;
    private SVGRenderer renderer;
    private bool inited;
    /// <summary>
    /// hit stays false until the first qualifying enter, so untouched decals do no spring work.
    /// </summary>
    private bool hit;

    [SerializeField]
    private float minSquashX = 2.5f, minSquashY = 0.1f;
    [SerializeField]
    private float scaleSpringUp = 10f;
    [SerializeField]
    private float scaleSpringDown = 40f;
    [SerializeField]
    private float scaleDampUp = 20f;
    [SerializeField]
    private float scaleDampDown = 80f;

    private Transform inner;
    private float instantiationScaleX, instantiationScaleY, instantiationInnerScaleX, instantiationInnerScaleY;
    private Vector3 scaleMod = Vector3.one;

    MaterialPropertyBlock _propBlock;
    MeshRenderer _mesh_renderer;

    /// <summary>
    /// Counting overlapping colliders delays the rebound until the last one leaves.
    /// </summary>
    private int occupants;
    private Rigidbody2D rbody;

    private float Rand;

    void Awake()
    {
        _transform = transform;
        transformX = _transform.position.x;
        inner = _transform.GetChild(0);
        rbody = GetComponent<Rigidbody2D>();

        // This is about 1/60, applied to the constants as a 60 Hz step. For example,
        // scaleSpringDown of 40 becomes about 0.667 per step.
        float constant = 0.0166666688f;
        scaleSpringUp *= constant;
        scaleSpringDown *= constant;
        scaleDampUp *= constant;
        scaleDampDown *= constant;
        pushSpring *= constant;
        pushDamp *= constant;
        instantiationScaleX = _transform.localScale.x;
        instantiationScaleY = _transform.localScale.y;
        instantiationInnerScaleX = inner.localScale.x;
        instantiationInnerScaleY = inner.localScale.y;
        // The rebound target is relative to the inner child's starting scale. For example, a
        // modifier of (1.2, 0.8) on an inner scale of 0.5 gives (0.6, 0.4).
        reboundScaleModifier.x *= instantiationInnerScaleX;
        reboundScaleModifier.y *= instantiationInnerScaleY;


        audio = GetComponent<AudioClipPlayer>();

        _mesh_renderer = null;

        foreach (Transform child in transform)
        {
            SVGRenderer rend = child.GetComponent<SVGRenderer>();
            if (rend != null)
            {
                rend.enabled = false;
                MeshRenderer mrend = child.GetComponent<MeshRenderer>();
                // Every SVG child switches to its mesh, but only the first one receives the
                // property block.
                if (_mesh_renderer == null)
                {
                    _mesh_renderer = mrend;
                }
                mrend.enabled = true;
            }
        }
        _propBlock = new MaterialPropertyBlock();
        int flipper = 1;
        // Slippy objects skip the shader properties. The block is still created, so SetColor can
        // use it.
        if (!_transform.CompareTag("Slippy"))
        {
            _propBlock.SetFloat("_RandOffset", Random.Range(0, 0.1f));
            _propBlock.SetFloat("_Flip", flipper);
            // windMultiplier is read only here, so later changes to the field do not reach the
            // shader.
            _propBlock.SetFloat("_WindMultiplier", windMultiplier);
            _mesh_renderer.SetPropertyBlock(_propBlock);
        }      
    }

    void Start()
    {
        if (CompareTag("Trap"))
        {
            Init();
        }
    }

    public void Init()
    {
        occupants = 0;
        int flipper = 1;
        // The scale is the instantiation scale times a random factor per axis, replacing any scale
        // set before Init.
        scaleMod.x = instantiationScaleX * Random.Range(minScale.x, maxScale.x) * flipper;
        scaleMod.y = instantiationScaleY * Random.Range(minScale.y, maxScale.y);
        _transform.localScale = scaleMod;

        squashScaler.x = instantiationInnerScaleX;
        squashScaler.y = instantiationInnerScaleY;
        originalScale = squashScaler;
        targetScale = squashScaler;
        squashVel = Vector3.zero;
        // The squashed width is relative to the inner x scale, while the height is the absolute
        // minSquashY. For example, an inner scale of (0.5, 0.5) gives (1.25, 0.1).
        squashedScale.x = squashScaler.x * minSquashX;
        squashedScale.y = minSquashY;
        squished = false;


        pos = _transform.localPosition;

        forwardVec = _transform.forward;
        // The up axis at this moment is the rest direction that the push sway returns to.
        goal = _transform.up;
        startGoal = goal;
        pivot = Vector3.zero;

        Rand = Random.Range(0f, 1f);
        inited = true;
         
    }

    void FixedUpdate()
    {
        if (!inited || !hit)
        {
            return;
        }

        if (squashable)
        {
            // This is a damped spring: velocity gains stiffness times the error, minus damp times
            // velocity, then the scale adds the velocity. For example, from 0.5 toward 0.1 with
            // stiffness 0.667 and zero velocity, the first step sets velocity to -0.267 and the
            // scale to 0.233.
            squashVel.x += (targetScale.x - squashScaler.x) * stiffness - damp * squashVel.x;
            squashVel.y += (targetScale.y - squashScaler.y) * stiffness - damp * squashVel.y;
            squashScaler.x += squashVel.x;
            squashScaler.y += squashVel.y;
            // Clamping keeps an overshoot from pushing the height below minSquashY.
            squashScaler.y = Mathf.Max(squashScaler.y, minSquashY);
            inner.localScale = squashScaler;
        }

        if (pushable)
        {
            // The push spring pulls pushVec back toward zero, and the goal is the rest direction
            // offset by pushVec.
            pushVel.x += (-pushVec.x * pushSpring) - (pushVel.x * pushDamp);
            pushVel.y += (-pushVec.y * pushSpring) - (pushVel.y * pushDamp);
            pushVec.x += pushVel.x;
            pushVec.y += pushVel.y;

            goal.x = startGoal.x + pushVec.x;
            goal.y = startGoal.y + pushVec.y;

            // The rotation is written only while the summed speed exceeds 0.005, so a settled
            // decal is left untouched.
            if ((Mathf.Abs(pushVel.x) + Mathf.Abs(pushVel.y)) > 0.005f)
            {
                inner.up = goal - pivot;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!inited)
        {
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // A collider qualifies if it is a trigger tagged SquishHitbox, or any collider tagged Gift
        // or DummyHead.
        if (!other.CompareTag("SquishHitbox") || !other.isTrigger)
        {
            if (!other.CompareTag("Gift") && !other.CompareTag("DummyHead"))
            {
                return;
            }
        }
        hit = true;
        

        occupants++;

        if (audio != null)
        {
            if (gameObject.CompareTag("Flatgrass"))
            {
                float volume = Random.Range(0.6f, 0.7f);
                float panner = Random.Range(0.8f, 1.2f);
                if (!squished)
                {
                    audio.PlayClipOnce("flatgrass", volume * AudioManager.sfxVol, panner);
                }               
            }
            else if (!gameObject.CompareTag("Trap"))
            {
                // The chime plays only while the shared counter is below 3, and playing it
                // increments the counter.
                if (MusicController.SFX_PLAYING < 3)
                {
                    float volume = Random.Range(0.2f, 0.3f);
                    float panner = Random.Range(0.8f, 1.2f);
                    audio.PlayClipOnce("chime", volume * AudioManager.sfxVol, panner);
                    MusicController.SFX_PLAYING++;
                }
            }
        }

        if (pushable)
        {
            if (pushOnEnter)
            {
                // The push direction is the sign of the owning player's x velocity, or the gift's
                // when no Player is found. Mathf.Sign returns 1 for zero, so a still body pushes
                // toward +x.
                Player player = other.GetComponentInParent<Player>();
                Vector2 dir = Vector2.zero;
                if (player == null)
                    dir.x = Mathf.Sign(GameManager.gift.rbody.velocity.x);
                else
                    dir.x = Mathf.Sign(player.rbody.velocity.x);
                pushVel = dir * pushForce;
            }
            else
            {
                // Without pushOnEnter, entering zeroes the sway and the push comes on exit
                // instead.
                pushVel = Vector3.zero;
                pushVec = Vector3.zero;
            }
            
        }

        if (squashable)
        {
            down = true;
            stiffness = scaleSpringDown;
            damp = scaleDampDown;

            // In instantaneous mode the scale jumps straight to squashed and springs back toward
            // the original with the stiff down constants. Otherwise it springs toward the squashed
            // scale.
            if (squashInstantaneous)
            {
                squashVel = Vector2.zero;
                squashScaler = squashedScale;
                targetScale = originalScale;
            }
            else
            {
                targetScale = squashedScale;
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (!inited)
        {
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (!other.CompareTag("SquishHitbox") || !other.isTrigger)
        {
            if (!other.CompareTag("Gift") && !other.CompareTag("DummyHead"))
            {
                return;
            }
        }

        occupants--;
        // The clamp keeps an exit with no matching enter, for example one after Init reset the
        // count, from driving the count negative.
        if (occupants < 0)
        {
            occupants = 0;
        }

        if (pushable && !pushOnEnter)
        {
            Player player = other.GetComponentInParent<Player>();
            Vector2 dir = Vector2.zero;
            if (player == null)
            {
                // A non-player collider without a Rigidbody2D leaves dir at zero, so the push
                // velocity is zero.
                Rigidbody2D rb = other.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    dir.x = Mathf.Sign(other.GetComponent<Rigidbody2D>().velocity.x);
                }
            }
            else
                dir.x = Mathf.Sign(player.rbody.velocity.x);
            pushVel = dir * pushForce;
        }

        if (squashable)
        {
           
            // The rebound starts only when the last occupant leaves. A modifier that differs from
            // the original inner scale makes the decal settle at that modified scale, marked
            // squished.
            if (!squashInstantaneous && occupants == 0)
            {
                down = false;
                if (reboundScaleModifier != (Vector2)originalScale)
                {
                    targetScale = reboundScaleModifier;
                    squished = true;
                }
                else
                {
                    targetScale = originalScale;
                }
                // Rebounding uses the softer up constants.
                stiffness = scaleSpringUp;
                damp = scaleDampUp;
            }
       
        }

    }

    void OnDisable()
    {
        hit = false;
        occupants = 0;
        if (inited)
        {
            // Before Init, originalScale is still zero, so the inner scale is written only once it
            // has been recorded.
            inner.localScale = originalScale;
        }        
        targetScale = originalScale;
        down = false;
        squished = false;
    }

    public void SetColor(Color plantColor, bool useValue = false)
    {
        if (renderer == null)
        {
            renderer = GetComponentInChildren<SVGRenderer>();
        }

        // With useValue, hue and saturation are kept and the HSV value is jittered by ±0.05, then
        // clamped to 0.2 to 1. For example, a value of 0.15 plus 0.02 becomes 0.2.
        if (useValue)
        {
            float hue, saturation, value;
            Color.RGBToHSV(plantColor, out hue, out saturation, out value);
            value += Random.Range(-0.05f, 0.05f);
            value = Mathf.Clamp(value, 0.2f, 1.0f);
            Color newColor = Color.HSVToRGB(hue, saturation, value);
            _propBlock.SetVector("COLOR_POSTMULTIPLY", newColor);
            _mesh_renderer.SetPropertyBlock(_propBlock);
            return;
        }

        float randomScaler = 0.15f;

        // Otherwise every channel is scaled by the ratio of the jittered mean to the mean. For
        // example, (0.2, 0.6, 0.4) has a mean of 0.4; a jitter of +0.1 gives a multiplier of 1.25
        // and the colour (0.25, 0.75, 0.5), with each channel capped at 1.
        float sum = (plantColor.r + plantColor.g + plantColor.b)/3;
        float randSum = sum + Random.Range(-randomScaler, randomScaler);

        float mult = randSum / sum;

        plantColor.r = Mathf.Min(plantColor.r * mult, 1.0f);
        plantColor.g = Mathf.Min(plantColor.g * mult, 1.0f);
        plantColor.b = Mathf.Min(plantColor.b * mult, 1.0f);
            
        _propBlock.SetVector("COLOR_POSTMULTIPLY", plantColor);
        _mesh_renderer.SetPropertyBlock(_propBlock);
    }

    
}
