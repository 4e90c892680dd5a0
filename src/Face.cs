/*
 * Shows a character's facial expression by picking which child pieces (mouths, eye sets and
 * animation clips) are visible and hiding all the others. Awake caches each child's components in
 * lists that share the child order, plus a map from child name to instance ID that SetFaceInner
 * uses to match pieces. Start begins an endless breathing tween on the tired mouth and sets the
 * default face. FixedUpdate blinks at random while the face is on Default and slides the whole
 * face toward a tracked "Face"-tagged trigger. The trigger callbacks choose that target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SVGImporter;

public class Face : MonoBehaviour {
    public enum FaceType {
        Default,
        Dashing,
        Tired,
        Surprised,
        Bopped,
        CaughtGift,
        Crying,
        Frowning,
        WonGame
    }

    /// <summary>
    /// Keyed by each child's GameObject name; Dictionary.Add throws on a repeated key, so sibling
    /// face pieces must have distinct names.
    /// </summary>
    Dictionary<string, int> faces_with_ids = new Dictionary<string, int>();

    Transform[] faces;
    Transform mouth;
    Transform lastTrackObject;
    Transform trackObject;
    const float blinkMin = 1.5f;
    const float blinkMax = 4.5f;
    float blinkAccum;
    /// <summary>
    /// Starts at zero, so the first physics step on the default face blinks at once.
    /// </summary>
    float blinkDelay;
    const float breathSpeed = 0.26f;

    [HideInInspector]
    public Player player;

    float radius;

    [HideInInspector]
    public int headLayer; 

    [HideInInspector]
    public int faceLayer; 

    [SerializeField] SVGAnimationController headshake;
    [SerializeField] SVGAnimationController laugh;
    [SerializeField] SVGAnimationController wink;
    [SerializeField] SVGAnimationController crying;
    [SerializeField] SVGAnimationController surprised;
    [SerializeField] SVGAnimationController frowning;
    [SerializeField] SVGAnimationController bubbling;

    /// <summary>
    /// Same order as catchStrings, so one random index both starts an animation and shows the
    /// matching child.
    /// </summary>
    SVGAnimationController[] catchReactions;
    /// <summary>
    /// Same order as winStrings, for the same reason.
    /// </summary>
    SVGAnimationController[] winReactions;

    const string STRING_Face = "Face";

    List<MeshRenderer> child_renderers;
    List<SVGRenderer> child_svg_renderers;
    List<SVGFrameAnimator> child_fas;
    List<Transform> children;
    SVGRenderer headSprite;
    /// <summary>
    /// Set to 1 when a new object starts being tracked and multiplied by 0.92 every physics step;
    /// the face offset uses (1 - scaleFact), so it fades in.
    /// </summary>
    float scaleFact;

    string[] catchStrings = { "ANIM_Laugh", "ANIM_Wink" };
    string[] winStrings = { "ANIM_Laugh", "ANIM_Wink", "ANIM_BubbleBlow" };

    FaceType activeFace;
    public FaceType ActiveFace {
        get { return activeFace; }
    }

    void Awake() {
        // faces and the lists filled below both follow child order, so index i names the same
        // child in every list.
        faces = new Transform[transform.childCount];
        for (int i = 0; i < faces.Length; i++) {
            faces[i] = transform.GetChild(i);
        }

        catchReactions = new SVGAnimationController[] { laugh, wink };
        winReactions = new SVGAnimationController[] { laugh, wink, bubbling };

        child_fas = new List<SVGFrameAnimator>();
        children = new List<Transform>();
        child_renderers = new List<MeshRenderer>();
        child_svg_renderers = new List<SVGRenderer>();
        foreach (Transform child in transform) {
            children.Add(child);
            child_svg_renderers.Add(child.GetComponent<SVGRenderer>());
            child_renderers.Add(child.GetComponent<MeshRenderer>());
            child_fas.Add(child.GetComponent<SVGFrameAnimator>());
            faces_with_ids.Add(child.name, child.GetInstanceID());
        }

        DisableRenderers();
        // Needs a sibling named "SPRITE" under the parent that carries an SVGRenderer.
        headSprite = transform.parent.Find("SPRITE").GetComponent<SVGRenderer>();
    }

    /// <summary>
    /// The head sprite takes the base order and every face piece takes base + 1, so the face draws
    /// over the head. Animator-driven pieces set their order through the animator rather than their
    /// own renderer.
    /// </summary>
    public void SetOrder(int baseIndex) {
        headSprite.sortingOrder = baseIndex;
        for (int i = 0; i < child_renderers.Count; i++) {
            SVGFrameAnimator anim = child_fas[i];
            if (anim != null) {
                anim.SetOrder(baseIndex + 1);
            } else {
                MeshRenderer renderer = child_renderers[i];
                if (renderer != null) {
                    renderer.sortingOrder = baseIndex + 1;
                }
            }
        }
    }

    /// <summary>
    /// Keeps each piece's GameObject active and hides only its visuals, so SetFaceInner can later
    /// show it by toggling visibility alone.
    /// </summary>
    public void DisableRenderers() {
        for (int i = 0; i < faces.Length; i++) {
            Transform face = faces[i];
            face.gameObject.SetActive(true);
            MeshRenderer mr = child_renderers[i];
            SVGFrameAnimator fa = child_fas[i];
            if (fa == null) {
                mr.enabled = false;      
            } else {
                fa.SetVisible(false);
            }
        }
    }

    void Start() {
        // radius comes from the CircleCollider2D on this object and caps how far the face slides
        // in FixedUpdate.
        player = GetComponentInParent<Player>();
        radius = GetComponent<CircleCollider2D>().radius;

        DisableRenderers();
        foreach (Transform child in faces) {
            if (child.gameObject.name == "Mouth_tired") {
                mouth = child;
            }
        }
        // Throws if no child is named "Mouth_tired", because mouth stays null.
        Vector3 to = mouth.localPosition + new Vector3(0.2f, 0);
        Vector3 ls = mouth.localScale;
        // Iterations of -1 with PingPong loops without end: every 0.26 s the mouth shrinks to 70%
        // scale and moves 0.2 along x, then eases back.
        GoTween tween = Go.to(mouth, breathSpeed, new GoTweenConfig()
            .vector3Prop("localScale", ls * 0.7f)
            .vector3Prop("localPosition", to)
            .setEaseType(GoEaseType.SineInOut)
            .setIterations(-1, GoLoopType.PingPong)
        );

        SetFace(FaceType.Default);

        foreach (SVGRenderer svg_renderer in child_svg_renderers) {
            svg_renderer.enabled = false;
        }
    }
        
    void FixedUpdate() {
        Vector2 pos = Vector2.zero;

        if (activeFace == Face.FaceType.Default) {
            // Time only builds up toward a blink while the face is Default.
            blinkAccum += Time.fixedDeltaTime;
            if (blinkAccum >= blinkDelay) {
                // A 60% chance picks the first blink clip and a 40% chance the second.
                string blink = UnityEngine.Random.Range(0f, 1f) < 0.6f ? "ANIM_Blink" : "ANIM_Blink2";
                transform.Find(blink).GetComponent<BlinkAnimation>().BeginAnimation();
                // Passes the blink clip as the eyes, so the default eyes are hidden while the
                // blink child is shown.
                SetFaceInner("Mouth_default", blink);
                blinkAccum = 0f;
                blinkDelay = UnityEngine.Random.Range(blinkMin, blinkMax);
            }
        }

        scaleFact *= 0.92f;
        if (trackObject != null) {
            Vector2 evecVec = trackObject.position - transform.position;
            float magnitude = evecVec.magnitude;
            evecVec /= magnitude;
            float maxFactor = radius * 0.5f;
            // Example: radius 2 gives maxFactor 1; at distance 0.25 the multiplier is 0.75, and at
            // distance 1 or more it clamps to 0. The face only moves while the target is within
            // half the collider radius.
            float evecMulitplier = (maxFactor - magnitude) / maxFactor;
            evecMulitplier = Mathf.Max(0, Mathf.Min(1, evecMulitplier));
            float facePosMag = 0.75f;
            // Right after a new target, scaleFact is 1 and the offset is 0. After 10 steps
            // scaleFact is about 0.43, so the offset is about 57% of its full value, which is at
            // most 0.75 units.
            pos = evecVec  * evecMulitplier * (1f - scaleFact) * facePosMag;
        }
        // Mirrors the horizontal offset by facing direction before it becomes the local position.
        pos.x *= player.Direction;
        transform.localPosition = pos;
    }

    /// <summary>
    /// activeFace is assigned only after the switch, so the Default case can still see the previous
    /// face. Going from Bopped back to Default plays the headshake clip instead of the plain
    /// default face.
    /// </summary>
    public void SetFace(FaceType ftype) {
        switch(ftype) {
            case FaceType.Default:
                if (activeFace == FaceType.Bopped) {
                    headshake.BeginAnimation();
                    SetFaceInner("ANIM_Headshake");
                } else {
                    SetFaceInner("Mouth_default", "Eyes_default");
                }
                break;
            case FaceType.Surprised:
                surprised.BeginAnimation();
                SetFaceInner("ANIM_Surprised");
                break;
            case FaceType.Bopped:
                SetFaceInner("Mouth_oh", "Eyes_default");
                break;
            case FaceType.Frowning:
                frowning.BeginAnimation();
                SetFaceInner("ANIM_Frowning");
                break;
            case FaceType.CaughtGift:
                // The integer Random.Range excludes its maximum, so this picks 0 or 1 here and 0
                // to 2 in the WonGame case.
                int randNum = Random.Range(0, catchReactions.Length);
                catchReactions[randNum].BeginAnimation();
                SetFaceInner(catchStrings[randNum]);
                break;
            case FaceType.WonGame:
                randNum = Random.Range(0, winReactions.Length);
                winReactions[randNum].BeginAnimation();
                SetFaceInner(winStrings[randNum]);
                break;
            case FaceType.Crying:
                crying.BeginAnimation();
                SetFaceInner("ANIM_Crying");
                break;
            case FaceType.Tired:
                SetFaceInner("Mouth_tired", "Eyes_tired");
                break;
            case FaceType.Dashing:
                SetFaceInner("Mouth_default", "Eyes_dash");
                break;
            default:
                // An unknown type is still stored as activeFace below.
                print("Unknown face type: " + ftype);
                break;
        }
        activeFace = ftype;
    }

    /// <summary>
    /// Must be run with StartCoroutine; it switches to the win face after a quarter-second delay.
    /// </summary>
    public IEnumerator ReactToWin() {
        yield return new WaitForSeconds(0.25f);
        SetFace(FaceType.WonGame);
    }

    /// <summary>
    /// Shows each child whose instance ID matches the entry for the mouth name or the eyes name,
    /// and hides every other child. A name missing from the map matches nothing, so a call with one
    /// clip name shows only that clip.
    /// </summary>
    void SetFaceInner(string mouth, string eyes = "") {
        for (int i = 0; i < children.Count; i++) {
            Transform child = children[i];
            bool isChildFace = false;
            if (faces_with_ids.ContainsKey(mouth)) {
                isChildFace = child.GetInstanceID() == faces_with_ids[mouth];
            }
            if (!isChildFace && faces_with_ids.ContainsKey(eyes)) {
                isChildFace = child.GetInstanceID() == faces_with_ids[eyes];
            }
            MeshRenderer mr = child_renderers[i];
            SVGFrameAnimator fa = child_fas[i];
            // Children without a frame animator toggle their MeshRenderer; animated children are
            // shown or hidden through the animator.
            if (fa == null) {
                if (isChildFace) {
                    mr.enabled = true;
                } else {
                    mr.enabled = false;      
                }
            } else {
                fa.SetVisible(isChildFace);
            }
        }
    }

    /// <summary>
    /// A target that differs from the last one restarts the fade-in at 0. A repeat entry of the
    /// same target sets scaleFact to 0, so the face jumps straight to its full offset.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag(STRING_Face)) {
            trackObject = other.transform;
            if (trackObject != lastTrackObject) {
                scaleFact = 1f;
            } else {
                scaleFact = 0f;
            }
            lastTrackObject = trackObject;
        }
    }

    /// <summary>
    /// Also clears lastTrackObject, so entering the same object again after leaving it counts as
    /// new and fades in.
    /// </summary>
    void OnTriggerExit2D(Collider2D other) {
        if (other.transform == trackObject) {
            trackObject = null;
            lastTrackObject = null;
        }
    }
}
