/*
 * Chooses which child hat is shown and keeps it on the head. A hat tagged FixedHat is parented to
 * the head with physics turned off and scaled against the head's scale. Any other hat stays under
 * the original parent with its rigidbody simulated. Flip sets the tilt and mirrors the scale,
 * snapping to a squashed scale and then tweening back elastically, and moves the anchor to the
 * matching head guide.
 */
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

public class Hat : MonoBehaviour {

    Player player;
    Rigidbody2D rbody;
    SpringJoint2D joint;
    Transform _transform;
    /// <summary>
    /// -1 means no hat has been chosen; Start picks hat 0 only if it is still -1, so a SetHat call
    /// made before Start is kept.
    /// </summary>
    int hatIndex = -1;

    Transform head;
    Transform regularParent;
    float headScale;

    List<Transform> hats;
    [SerializeField] Transform headGuide;
    [SerializeField] Transform headGuideFlipped;
    [SerializeField] Transform hatAnchor;

    Transform activeHat;

    GoTweenConfig flipConfig;

    Quaternion defaultRotation = Quaternion.Euler(0, 0, 15);
    Quaternion flipRotation = Quaternion.Euler(0, 0, -27);
    Quaternion flipRotationFixed = Quaternion.Euler(0, 0, -45);

    private void Awake() {
        joint = GetComponent<SpringJoint2D>();
        rbody = GetComponent<Rigidbody2D>();

        _transform = transform;
        player = GetComponentInParent<Player>();
        hats = new List<Transform>();
        foreach (Transform child in transform) {
            hats.Add(child);
        }
        regularParent = transform.parent;
        head = regularParent.Find("Head");
        headScale = head.localScale.x;
        flipConfig = new GoTweenConfig().setEaseType(GoEaseType.ElasticOut);
    }

    private void Start() {
        if (hatIndex == -1) {
            SetHat(0);
        }
    }

    public void Flip(int direction) {
        if (rbody.simulated) {
            // Simulated hats set their local tilt; fixed hats set their world rotation, since they
            // ride on the head's transform.
            _transform.localRotation = direction == -1 ? flipRotation : defaultRotation;
        } else {
            _transform.rotation = direction == -1 ? flipRotationFixed : defaultRotation;
        }
        Vector3 scale = Vector3.one;
        if (!rbody.simulated) {
            // A fixed hat sits under the head, so dividing by the head's x scale cancels that
            // scaling uniformly.
            scale /= headScale;
        }
        scale.x *= direction;

        // Snaps to 1.2 × width and 0.2 × height before tweening; earlier tweens on the hat are
        // killed so they cannot fight this one.
        Vector3 tweenScale = new Vector3(scale.x * 1.2f, scale.y * 0.2f, 1f);
        _transform.localScale = tweenScale;
        Go.killAllTweensWithTarget(_transform);
        flipConfig.clearProperties();
        flipConfig.scale(scale);
        Go.to(_transform, 1f, flipConfig);

        hatAnchor.localPosition = direction == 1 ? headGuide.localPosition : headGuideFlipped.localPosition;
    }

    /// <summary>
    /// Wraps around the ends: with 4 hats, index 3 + 1 gives 0 and 0 − 1 gives 3. A step larger
    /// than 1 past either end snaps to the far end rather than wrapping by the remainder.
    /// </summary>
    public void CycleHat(int direction) {
        hatIndex += direction;
        if (hatIndex > hats.Count - 1) {
            hatIndex = 0;
        }
        if (hatIndex < 0) {
            hatIndex = hats.Count - 1;
        }
        SetHat(hatIndex);
    }

    /// <summary>
    /// Uses the same wrap as CycleHat without changing the current hat; offset −1 from hat 0
    /// returns the last hat.
    /// </summary>
    public Transform GetHatAt(int offset) {
        int index = hatIndex + offset;
        if (index < 0) {
            index = hats.Count - 1;
        }
        if (index > hats.Count - 1) {
            index = 0;
        }
        return hats[index];
    }

    public void SetHat(int index) {
        hatIndex = index;


        if (activeHat != null) {
            activeHat.gameObject.SetActive(false);
        }
        activeHat = hats[index];
        activeHat.gameObject.SetActive(true);

        if (activeHat.CompareTag("FixedHat")) {
            rbody.simulated = false;
            transform.parent = head;
            Go.killAllTweensWithTarget(transform);
            transform.localScale = Vector3.one / headScale;
        } else {
            rbody.simulated = true;
            transform.parent = regularParent;
            Go.killAllTweensWithTarget(transform);
            transform.localScale = Vector3.one;
        }

        Flip(player.Direction);
        Flip(player.Direction);
    }

    public SVGRenderer GetActiveSVG() {
        return activeHat.GetComponent<SVGRenderer>();
    }

    public int GetHatIndex() {
        return hatIndex;
    }
}
