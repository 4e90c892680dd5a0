/*
 * Moves and zooms an orthographic camera once per FixedUpdate toward targets computed that step.
 * Translate aims at a focus point, the plain average of active players, or a weighted average of
 * playerOrderList that favours its first entry. It then adds shake and a smoothed velocity lead,
 * and eases toward the result at a rate that slows after leader or player-count changes. Scale
 * steps an integer size tier up or down while the CameraEdge flags and counters call for it,
 * multiplies in the boost and vertical-room modifiers, and eases size and local scale together.
 * Finally, the edge trigger bodies, detached in Start, are moved to follow the camera at its
 * current scale.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// SMOOTH CAMERA follows the players, weighting the leader highest.
/// Smoothly pans, zooms, and leads in the direction of their velocity.
/// </summary>
public class SmoothCamera : MonoBehaviour
{
    private Camera cam;
    private Camera parallaxCam;
    private Player[] players;

    public bool isStatic = false;
    /// <summary>
    /// Added to the target each step. ShakeScreen tweens it back to zero by name, which is why it
    /// is a public property.
    /// </summary>
    public float shakeMagnitude { get; set; }
    public Vector3 shakeOffset { get; set; }

    /// <summary>
    /// Write-only. CameraEdge sets these flags, and Scale clears them once the matching counter
    /// reaches zero.
    /// </summary>
    public bool ZoomIn { set { zoomIn = value; } }

    public bool ZoomOut { set { zoomOut = value; } }

    [SerializeField]
    private float minSize = 10;

    [SerializeField]
    private float maxSize = 13;

    private Transform _transform;
    private float shakeMultiplier = 1f;

    public bool EqualPlayerPriority;

    [SerializeField]
    private Transform player_render_camera_transform;
    private Camera player_render_camera;

    /// <summary>
    /// The starting size for non-static cameras, and the size used while a focus point is set.
    /// </summary>
    private const int focusSizeStart = 10;
    private const int focusSize = 8;
    /// <summary>
    /// sizeTier is the integer size step between minSize and maxSize. baseSize is the tier at Start
    /// and divides every target scale.
    /// </summary>
    private int sizeTier;
    private float baseSize;

    [HideInInspector]
    public bool fullyZoomedOut = false;

    // these are updated in fixedupdate, and then the actual
    // transform's properties are smoothly interpolated towards these
    private Vector3 updatedPos;
    private float updatedSize;
    private Vector3 updatedLocalScale;
    // scaleShift just smooths out the local scale factor
    private Vector3 scaleShift;

    // time for the shake strength to recover
    private const float shakeCooldown = 2f;

    // tween settings
    private GoTweenConfig shakeConfig;

    private bool zoomIn = false;
    private bool zoomOut = false;

    private const float boostZoomFactor = 3f;
    private const float boostZoomDecay = 0.2f;
    private float boostZoomMod = 1f;

    [HideInInspector]
    public bool vertZooming = false;
    [HideInInspector]
    public List<Room> vertRoomsOccupied = new List<Room>();
    private const float vertZoomFactor = 1.35f;
    private const float vertZoomDecay = 0.2f;
    private float vertZoomMod = 1f;

    private Vector2 focusPoint = Vector2.zero;

    private const float leaderPriority = 0.6f;

    // position smoothing control states
    // base pos smoothing
    private const float basePosSmooth = 0.3f;
    // and when jumping between players
    private const float slowPosSmooth = 0.02f;
    // when we reached the finish line
    private const float finishPosSmooth = 0.02f;
    // sharpness of the smoothing curve
    private const float posSmoothShiftFactor = 0.05f;
    private float posSmooth;
    private Player lastLeader;
    private int lastNumPlayers;

    // smoothed velocity offset added to our position
    private Vector2 smoothVelFactor;
    private const float velSmooth = 0.1f;

    public readonly CameraMode mode;

    /// <summary>
    /// The number of distinct players inside In and Out edges, maintained by CameraEdge.
    /// </summary>
    public int TRIGGERED_IN_COUNT = 0;
    public int TRIGGERED_OUT_COUNT = 0;

    /// <summary>
    /// Child trigger bodies and their original local offsets. Scale-mapped, these offsets place the
    /// bodies each step.
    /// </summary>
    private Rigidbody2D[] triggers;
    private Vector2[] offsets;

    private GoTween shakeTween;

    // Use this for initialization
    private void Start()
    {
        _transform = base.transform;
        cam = GetComponent<Camera>();

        Transform par_cam_transform = this.transform.Find("ParallaxCam");
        if(par_cam_transform != null)
        {
            parallaxCam = par_cam_transform.GetComponent<Camera>();
        }

        if(player_render_camera_transform != null)
        {
            player_render_camera = player_render_camera_transform.GetComponent<Camera>();
        }
        
        shakeOffset = Vector3.zero;
        shakeMagnitude = 0;

        this.shakeConfig = new GoTweenConfig().setEaseType(GoEaseType.ExpoOut);

        // Static cameras keep the size set in the editor.
        if (!isStatic)
        {
            cam.orthographicSize = focusSizeStart;
        }

        updatedSize = cam.orthographicSize;
        updatedLocalScale = base.transform.localScale;
        scaleShift = updatedLocalScale;

        // The size is truncated, so a size of 10 gives tier 10 and baseSize 10, and the local
        // scale becomes tier/10.
        sizeTier = (int)updatedSize;
        baseSize = sizeTier;

        updatedPos = Vector3.zero;
        posSmooth = basePosSmooth;
        smoothVelFactor = Vector2.zero;

        if (parallaxCam != null)
        {
            parallaxCam.transform.localPosition = Vector3.forward * -cam.orthographicSize;
        }

        this.triggers = GetComponentsInChildren<Rigidbody2D>();

        this.offsets = new Vector2[triggers.Length];

        for (int i = 0; i < triggers.Length; i++)
        {
            Rigidbody2D trigger = triggers[i];
            this.offsets[i] = trigger.transform.localPosition;
            // Reparenting to the camera's parent stops the triggers from inheriting its transform.
            // FixedUpdate places them with MovePosition instead.
            trigger.transform.parent = this.transform.parent;
        }
    }

    private void Translate()
    {
        // With no active players, a non-static camera holds its position.
        if (GameManager.NumPlayersActive == 0 && !isStatic)
        {
            return;
        }

        float x, y;
        Vector2 velocity = Vector2.zero;

        if (isStatic)
        {
            // A static camera aims at the origin but still receives shake.
            updatedPos.x = updatedPos.y = 0;
        }
        else
        {
            // Vector2.zero means no focus, so a focus point exactly at the origin acts as none.
            if (focusPoint != Vector2.zero)
            {
                x = focusPoint.x;
                y = focusPoint.y;
            }
            else if (this.EqualPlayerPriority)
            {
                x = 0;
                y = 0;

                for (int i = 0; i < GameManager.ActivePlayers.Count; i++)
                {
                    Player player = GameManager.ActivePlayers[i];

                    // A null entry aborts Translate for this step, leaving the position unchanged.
                    if (player == null) { return; }

                    x += player.transform.position.x;
                    y += player.transform.position.y;
                }

                if (GameManager.ActivePlayers.Count > 0)
                {
                    x /= GameManager.ActivePlayers.Count;
                    y /= GameManager.ActivePlayers.Count;
                }
            }
            else
            {
                float priorityTotal = 0;
                x = 0;
                y = 0;

                for (int i = 0; i < GameManager.playerOrderList.Count; i++)
                {
                    Player player = GameManager.playerOrderList[i];

                    if (player == null) { return; }

                    // With 3 players the weights are 6, 2 and 1, since the first one is doubled.
                    // The total is 9, so the first player supplies two thirds of the pull.
                    // Velocity is weighted the same way.
                    float priority = GameManager.playerOrderList.Count - i;
                    if (i == 0) { priority *= 2; }

                    priorityTotal += priority;

                    Vector2 pos = player.transform.position;

                    x += priority * (pos.x);
                    y += priority * (pos.y);

                    // smoothlook velocity factor
                    velocity += priority * player.rbody.velocity * 0.2f;
                }

                // An empty list leaves the target at 0,0 and avoids dividing by zero.
                if (priorityTotal != 0)
                {
                    velocity /= priorityTotal;
                    x /= priorityTotal;
                    y /= priorityTotal;
                }
            }

            updatedPos.x = x;
            updatedPos.y = y;
        }

        updatedPos += shakeOffset;

        if (shakeMultiplier < 1)
        {
            // The shake strength climbs back from 0 to 1 over shakeCooldown seconds. ShakeScreen
            // scales new shakes by it, so back-to-back shakes are weaker.
            shakeMultiplier += Time.fixedDeltaTime / shakeCooldown;
        }

        // influence from player velocities
        smoothVelFactor += (velocity - smoothVelFactor) * velSmooth;
        updatedPos += (Vector3)smoothVelFactor;

        // sharpen / open the draw range
        if(lastLeader != GameManager.leader || lastNumPlayers != GameManager.NumPlayersActive)
        {
            posSmooth = slowPosSmooth;
        }

        if(focusPoint != Vector2.zero)
        {
            posSmooth = slowPosSmooth;
        }

        // Recovery toward 0.3 adds 0.05 times the squared gap. From 0.02 the gap is 0.28, its
        // square is 0.0784, and the step is 0.00392.
        float smoothDiff = (basePosSmooth) - posSmooth;
        smoothDiff *= smoothDiff;
        // get into the sigmoid part of the smooth curve
        posSmooth += smoothDiff * posSmoothShiftFactor;

        // Before the game starts, the target is pulled to a quarter of its distance from the
        // origin.
        float dampeningFactor = GameManager.gameStarted ? 1f : 0.25f;

        _transform.localPosition += (updatedPos * dampeningFactor - _transform.localPosition) * posSmooth;

        lastLeader = GameManager.leader;
        lastNumPlayers = GameManager.NumPlayersActive;
    }

    private void Scale()
    {
        if (GameManager.NumPlayersActive == 0 || isStatic)
        {
            return;
        }

        float sizeRate = posSmoothShiftFactor;
        float scaleRate = posSmoothShiftFactor;
    
        // Before the round starts in InLevel mode, size is held at minSize.
        if(this.mode == CameraMode.InLevel && !GameManager.gameStarted)
        {
            // zoom to the initial position at the starting line
            updatedSize = minSize;
            updatedLocalScale.x = updatedSize / baseSize;
            updatedLocalScale.y = updatedSize / baseSize;

            sizeTier = (int)minSize;

            // faster smoothing rate at the start of the round
            sizeRate = scaleRate = 0.04f;
        }
        else
        {
            if (focusPoint != Vector2.zero)
            {
                updatedSize = focusSize;
                updatedLocalScale.x = focusSize / baseSize;
                updatedLocalScale.y = focusSize / baseSize;

                sizeTier = focusSize;
                sizeRate = scaleRate = 0.04f;
            }
            else if (zoomIn)
            {
                // Drops one tier per FixedUpdate while the flag holds and stops at minSize. With
                // minSize 10, tier 12 goes to 11, then 10.
                int nextTier = sizeTier - 1;
                if (nextTier >= minSize)
                {
                    updatedSize = nextTier;
                    updatedLocalScale.x = nextTier / baseSize;
                    updatedLocalScale.y = nextTier / baseSize;

                    sizeTier = nextTier;
                }

                if (this.TRIGGERED_IN_COUNT == 0)
                {
                    zoomIn = false;
                }
            }
            else if (zoomOut)
            {
                // Climbs one tier per step up to maxSize, and keeps the flag until no player is
                // inside an Out edge.
                int nextTier = sizeTier + 1;
                if (nextTier <= maxSize)
                {
                    updatedSize = nextTier;
                    updatedLocalScale.x = nextTier / baseSize;
                    updatedLocalScale.y = nextTier / baseSize;

                    sizeTier = nextTier;
                }
                if (this.TRIGGERED_OUT_COUNT == 0)
                {
                    zoomOut = false;
                }
            }
        }


        // Decays toward 1 by 20% of the gap per step, so after BoostZoom the value runs 3, 2.6,
        // 2.28.
        boostZoomMod += (1 - boostZoomMod) * boostZoomDecay;

        this.vertZooming = false;
        // Any occupied vertical room holds the multiplier at 1.35. Otherwise it decays back like
        // the boost.
        if (this.vertRoomsOccupied.Count > 0)
        {
            this.vertZooming = true;
        }

        if (this.vertZooming)
        {
            vertZoomMod = vertZoomFactor;
        }
        else
        {
            vertZoomMod += (1 - vertZoomMod) * vertZoomDecay;
        }

        // Size and local scale chase the same product of target and modifiers at matching rates.
        cam.orthographicSize += (updatedSize * boostZoomMod * vertZoomMod - cam.orthographicSize) * sizeRate;
        scaleShift += (updatedLocalScale * boostZoomMod * vertZoomMod - scaleShift) * scaleRate;

        base.transform.localScale = scaleShift;


        // Only the tier counts here, not the boost or vertical multipliers.
        fullyZoomedOut = (this.sizeTier == this.maxSize);

        if (parallaxCam != null)
        {
            // Pushes the parallax camera back along z by the orthographic size.
            parallaxCam.transform.localPosition = Vector3.forward * -cam.orthographicSize;
        }
    }

    public void FocusOn (Vector2 point)
    {
        this.focusPoint = point;
    }

    /// <summary>
    /// Restarts any running shake tween. The new offset is scaled by the recovery multiplier and
    /// eases to zero, and the multiplier is reset to 0.
    /// </summary>
    public void ShakeScreen(Vector2 amount, float time)
    {
        Go.killAllTweensWithTarget(this);

        shakeOffset = amount * Mathf.Min(shakeMultiplier, 1f);

        shakeConfig.clearProperties();
        shakeConfig.setEaseType(GoEaseType.ExpoOut);

        shakeConfig.vector3Prop("shakeOffset", Vector3.zero);

        shakeMultiplier = 0f;

        this.shakeTween = Go.to(this, time, shakeConfig);
        this.shakeTween.autoRemoveOnComplete = true;
    }

    // physics layer works better, fixedUpdate also more reliable when bugging
    private void FixedUpdate()
    {

        Translate();
        Scale();

        // move the triggers with the camera, mapping onto the screen
        Vector2 trigPos = transform.localPosition;
        float scale = _transform.localScale.x;
        for (int i = 0; i < triggers.Length; i++)
        {
            Rigidbody2D trigger = triggers[i];
            Vector2 offset = this.offsets[i];
            Vector2 localPos = trigPos + offset * scale;
            trigger.MovePosition(localPos);
        }
    }

    /// <summary>
    /// Triples the zoom at once. Scale then lets it decay back toward 1.
    /// </summary>
    public void BoostZoom()
    {
        this.boostZoomMod = boostZoomFactor;
    }
}
