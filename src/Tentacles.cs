/*
 * Animates three legs under the player body. Each physics step, TentacleSearch raycasts down from
 * three points spaced 0.3 apart to choose a foot target per leg, and marks it planted (0), hanging
 * in air (1) or gripping a ledge (2). DrawTentacles then turns those targets into foot, toe and
 * knee marker positions, and a Catmull-Rom curve written into each Leg's 15-point
 * legControlPoints. The two methods share tentaclePoints, hanging and pos, so TentacleSearch runs
 * first in a step. Start must run before both, since it finds the Knee, ToeMarker, Toe, Pad and
 * LEG children and sizes the per-leg arrays.
 */
using UnityEngine;

public class Tentacles : MonoBehaviour {

    /// <summary>
    /// Several arrays are sized by it, and the (i - Mathf.Floor(numTentacles / 2)) offsets give -1,
    /// 0, 1 for left, centre and right legs.
    /// </summary>
    const int numTentacles = 3; // u musnt change this
    const float tentacleSpacing = 0.3f;
    /// <summary>
    /// World-space foot target per leg, kept across steps so that a planted foot stays put until a
    /// step condition moves it.
    /// </summary>
    Vector2[] tentaclePoints;


    /// <summary>
    /// settled holds while the player is on a surface and moving under 2 units per second;
    /// settledFeet turns true once every planted leg has stepped after settling, and both clear
    /// when the player leaves that state.
    /// </summary>
    bool settled;
    bool settledFeet;
    [SerializeField] LayerMask tentacleLayerMask;
    [SerializeField] LayerMask tentacleGrabMask;

    /// <summary>
    /// Feet position from the last step spent on a surface; a ledge within 0.75 of it vertically is
    /// not grabbed.
    /// </summary>
    Vector3 lastPlaceOnGround;

    Player player;
    Rigidbody2D rbody;


    Transform myFeet;
    Transform myHead;
    Transform[] myKnees;
    Transform[] myToeMarkers;
    Transform[] myToeSprings;
    Transform[] myFootMarkers;

    Leg[] myLegs;

    float incr;
    const float maxTentacleDist = 1.2f;
    /// <summary>
    /// Square of maxTentacleDist (1.2 × 1.2), so distances can be compared squared without a square
    /// root.
    /// </summary>
    const float maxTentacleDistSq = 1.44f;
    Vector2 pos;
    int playerStompLayer;
    Transform _transform;

    /// <summary>
    /// The leg loop in TentacleSearch only ever writes 0 or 1 here, and the ledge code writes 2
    /// after that loop.
    /// </summary>
    int[] hanging = new int[numTentacles];
    Vector3[] defaultKneePositions;

    /// <summary>
    /// dashShrinkFactor scales the vertical leg offsets; it drops to maxDashShrink during an air
    /// dash and eases back toward 1 afterwards.
    /// </summary>
    float maxDashShrink = 0.5f;
    float dashShrinkFactor = 1f;

    void Start() {
        // Spline step: t takes 0, 1/3 and 2/3, so each of the five spline segments gives three
        // samples.
        incr = 1f / 3;
        _transform = transform;

        player = GetComponent<Player>();

        rbody = GetComponent<Rigidbody2D>();

        tentaclePoints = new Vector2[numTentacles];

        playerStompLayer = LayerMask.NameToLayer("PlayerStomp");

        myFeet = transform.Find("Feet");
        myHead = transform.Find("Head");

        myKnees = new Transform[numTentacles];
        myToeMarkers = new Transform[numTentacles];
        myToeSprings = new Transform[numTentacles];
        myFootMarkers = new Transform[numTentacles];
        myLegs = new Leg[numTentacles];

        defaultKneePositions = new Vector3[numTentacles];

        for (int i = 0; i < numTentacles; i++) {
            // Child names are numbered from 1 while the arrays start at 0; each of these children
            // has to exist for the setup to complete.
            Transform knee = transform.Find("Knee" + (i + 1));
            Transform toeMarker = transform.Find("ToeMarker" + (i + 1));
            Transform toeSpring = transform.Find("Toe" + (i + 1));
            Transform footMarker = transform.Find("Pad" + (i + 1));
            myKnees[i] = knee;
            myToeMarkers[i] = toeMarker;
            myToeSprings[i] = toeSpring;
            myFootMarkers[i] = footMarker;

            defaultKneePositions[i] = knee.localPosition;

            Leg l = transform.Find("LEG" + (i + 1)).GetComponent<Leg>();
            myLegs[i] = l;
            // 6 control points give 5 segments × 3 samples = 15, the exact count GetSplinePoints
            // writes per leg.
            int ncp = 15;
            l.legControlPoints = new Vector3[ncp];
            for (int j = 0; j < ncp; j++) l.legControlPoints[j] = Vector3.zero;
        }
    }

    void PlayFootstep() {
        // No footsteps while dashing or while more than four squish sounds are already playing.
        if (player.Dashing || MusicController.PLAYER_SQUISHIES_PLAYING > 4) return;
        float p = Random.Range(2f, 3f);
        // Volume scales with horizontal speed as a share of MaxVelX, capped at 1: at half max
        // speed it is 0.15–0.3 before sfxVol.
        float v = Random.Range(0.3f, 0.6f) * Mathf.Min(1f, Mathf.Abs(rbody.velocity.x) / player.MaxVelX);
        player._audio.PlayClipOnce("footstep", AudioManager.sfxVol * v, p);
    }

    Vector2[] controlPoints = new Vector2[6];
    void FixedUpdate() {
        pos = _transform.position;
        // TentacleSearch must update targets and hanging states before DrawTentacles reads them.
        TentacleSearch();
        DrawTentacles();
    }

    Vector2 castDir = Vector2.down;
    RaycastHit2D[] foot_gets = new RaycastHit2D[1];
    Vector2 jittered_vec = Vector2.zero;
    private void TentacleSearch() {
        int nHanging = 0;
        if (player.surface != Surface.Air && rbody.velocity.magnitude < 2f) {
            settled = true;
        } else {
            settled = false;
            settledFeet = false;
        }
        for (int i = 0; i < numTentacles; i++) {
            // The kicking leg snaps to the body centre and counts as stepped; DrawTentacles adds
            // kickOffset to it later.
            if (i == player.kickTentacleIndex && player.kickOffset != Vector2.zero) {
                tentaclePoints[i] = pos;
                nHanging++;
                hanging[i] = 0;
                continue;
            }
            Vector2 castRayOffset = pos;
            castRayOffset.x += (i - Mathf.Floor(numTentacles / 2)) * tentacleSpacing;

            int n = Physics2D.RaycastNonAlloc(castRayOffset, castDir, foot_gets, maxTentacleDist, tentacleLayerMask);
            RaycastHit2D foot_get = foot_gets[0];

            // With no ground within 1.2, or only a trigger, the leg dangles 0.5 below its ray
            // origin and is marked hanging.
            if (n == 0 || foot_get.collider.isTrigger) {
                Vector2 hangPos = castRayOffset;
                hangPos.x += castDir.x * .5f;
                hangPos.y += castDir.y * .5f;
                tentaclePoints[i] = hangPos;
                hanging[i] = 1;
                continue;
            }
            float diffX = (foot_get.point.x - castRayOffset.x);
            float diffY = (foot_get.point.y - castRayOffset.y);
            // A leg moves to the new point only when it lies within the maximum leg reach; a hit
            // beyond 1.44 squared distance leaves the leg dangling instead.
            if ((diffX * diffX + diffY * diffY) > maxTentacleDistSq) {
                tentaclePoints[i] = castRayOffset + (castDir * .5f);
                hanging[i] = 1;
                continue;
            }

            Vector2 extranSpot = pos;
            // Reference spot for the step test; its x offset is (i − 1) × 0.09, so it sits much
            // closer to centre than the ray origins at ±0.3.
            extranSpot.x += (i - Mathf.Floor(numTentacles / 2)) * tentacleSpacing * tentacleSpacing;

            Vector2 fpt = foot_get.point;

            // Only non-player surfaces get jitter, so feet placed on another player land exactly
            // on the hit point.
            if (!foot_get.collider.CompareTag("Player") && !foot_get.collider.CompareTag("PlayerStomp")) {
                // Mathf.Sign returns 1 for zero, so the middle leg's offset is positive like the
                // right leg's; (normal.y, −normal.x) runs along the surface, giving (f, 0) on flat
                // ground.
                float f = Random.Range(0f, 0.4f) * Mathf.Sign(extranSpot.x - pos.x);
                Vector2 normal = foot_get.normal;
                jittered_vec.x = f * normal.y;
                jittered_vec.y = -f * normal.x;
                // The foot leads the motion by a thirtieth of the velocity, counting only upward
                // vertical speed.
                jittered_vec.x += rbody.velocity.x / 30;
                jittered_vec.y += Mathf.Max(0, rbody.velocity.y / 30);
                fpt.x += jittered_vec.x;
                fpt.y += jittered_vec.y;
            }

            float distOK = 1f;
            float distOKY = 1.5f;
            float xFromOutsideHitRay = Mathf.Abs(tentaclePoints[i].x - extranSpot.x);
            float yFromOutsideHitRay = Mathf.Abs(tentaclePoints[i].y - extranSpot.y);
            // The old target has drifted more than 1 horizontally or 1.5 vertically from the
            // reference spot.
            bool metFirstCondition =
                xFromOutsideHitRay > distOK ||
                yFromOutsideHitRay > distOKY;

            bool metSecondCondition = (hanging[i] > 0);
            // Forces one round of steps right after the player settles; settledFeet then blocks it
            // until the player moves or leaves the surface again.
            bool metThirdCondition = settled && !settledFeet && hanging[i] == 0;
            // Standing on a PlayerStomp object always re-places the foot.
            bool metFourthCondition = foot_get.collider.gameObject.layer == playerStompLayer;
            if (metFirstCondition || metSecondCondition || metThirdCondition || metFourthCondition) {
                nHanging++;
                Vector2 fbegin = (fpt - castRayOffset).normalized;

                // The jittered point is used only if a ray from the leg origin toward it hits a
                // solid collider outside the PlayerStomp layer; otherwise the raw hit point is
                // used.
                int n2n = Physics2D.RaycastNonAlloc(castRayOffset, fbegin, foot_gets, maxTentacleDist, tentacleLayerMask);
                RaycastHit2D newHit = foot_gets[0];
                if (n2n > 0 && !newHit.collider.isTrigger && newHit.collider.gameObject.layer != playerStompLayer) {
                    tentaclePoints[i] = fpt;
                } else { // use increment spots
                    tentaclePoints[i] = foot_get.point;
                }
                hanging[i] = 0;
                // Only the middle leg plays footsteps, and only on ground.
                if (i == 1 && player.surface == Surface.Ground) PlayFootstep();
            }
        }

        // At this point hanging is all 0 or 1, so this counts planted legs; it equals nHanging
        // only when every planted leg was kicked or re-placed in this step.
        int cur_nhanging = numTentacles - (hanging[0] + hanging[1] + hanging[2]);
        if (nHanging == cur_nhanging) {
            settledFeet = true;
        }
        // ledge detection
        if (player.surface != Surface.Air) lastPlaceOnGround = myFeet.position;
        // A grab is tried only when airborne with the body touching a ledge while the head is
        // clear of it.
        if (player.ledgeBody && !player.ledgeHead && player.surface == Surface.Air) {

            Vector2 ledge_pos_right = pos;
            ledge_pos_right.x += 0.6f;
            ledge_pos_right.y += 1f;
            Vector2 ledge_pos_left = ledge_pos_right;
            ledge_pos_left.x -= maxTentacleDist;
            // Both rays start 1 above the body; the right one is 0.6 right of centre and the left
            // one 0.6 left of it (0.6 − 1.2), each reaching 1.2 down.
            int right_hits = Physics2D.RaycastNonAlloc(ledge_pos_right, castDir, foot_gets, maxTentacleDist, tentacleGrabMask);
            // RaycastHit2D is a struct, so copying it here keeps the right hit before the shared
            // buffer is reused by the left cast.
            RaycastHit2D ledge_right = foot_gets[0];
            int left_hits = Physics2D.RaycastNonAlloc(ledge_pos_left, castDir, foot_gets, maxTentacleDist, tentacleGrabMask);
            RaycastHit2D ledge_left = foot_gets[0];
            RaycastHit2D target;
            int grabber;
            // The right side wins when both hit, and it is gripped by leg 2; the left side uses
            // leg 0.
            if (right_hits > 0 && !ledge_right.collider.isTrigger) {
                target = ledge_right;
                grabber = 2;
            }
            else if (left_hits > 0 && !ledge_left.collider.isTrigger) {
                target = ledge_left;
                grabber = 0;
            } else return;


            // Ignores ledges less than 0.75 above or below the last ground spot, so low steps are
            // walked rather than grabbed.
            float ydiff = Mathf.Abs(target.point.y - lastPlaceOnGround.y);
            if (ydiff < .75f) return;

            // ci is +1 for the right leg and −1 for the left, so the foot target sits 0.1 toward
            // the body and the toe spring 0.2 away from it.
            int ci = grabber - 1;

            Vector2 offset_grab = Vector2.right * (ci * .1f);

            tentaclePoints[grabber] = target.point - offset_grab;
            Transform L = myToeSprings[grabber];
            L.position = target.point + offset_grab * 2;
            // StartHanging runs only on entering the grab state, not every step. The leg loop above
            // has already reset hanging, so the last step's grab is read from the leg.
            if (!myLegs[grabber].grabbing) myLegs[grabber].StartHanging();

            hanging[grabber] = 2;
        }
    }


    /// <summary>
    /// Builds marker positions relative to pos so dash shrink and head rotation can be applied
    /// around the body, then converts them back to world space.
    /// </summary>
    void DrawTentacles() {
        Quaternion rotation = Quaternion.identity;

        if (player.Dashing) {
            if (player.surface == Surface.Air) {
                rotation = myHead.localRotation;
                dashShrinkFactor = maxDashShrink;
            } else {
                dashShrinkFactor = 1;
            }
        }
        else dashShrinkFactor += ((1f - dashShrinkFactor) * .1f * 60f * Time.deltaTime);
        Vector3 tVec = Vector3.zero;
        for (int i = 0; i < numTentacles; i++) {
            // Draw from Point A -> Point B
            Vector2 pointBelowPlayer = pos + Vector2.up * tentacleSpacing;
            pointBelowPlayer.x += (i - Mathf.Floor(numTentacles / 2)) * tentacleSpacing;

            Transform claw = myKnees[i];

            Vector2 footMarkerPos = tentaclePoints[i];
            footMarkerPos -= pos;
            footMarkerPos.y *= dashShrinkFactor;
            // Head rotation applies only during an air dash; otherwise rotation stays identity.
            if (rotation != Quaternion.identity) footMarkerPos = rotation * (Vector3)footMarkerPos;
            footMarkerPos += pos;

            float spreadD = 0.2f;
            tVec.x = (i - Mathf.Floor(numTentacles / 2)) * spreadD; tVec.y = 0.15f;
            Vector2 toeMarkerPos = tentaclePoints[i] + (Vector2)tVec;
            // Hanging legs drop their toe 0.5 lower so dangling feet point down.
            if (hanging[i] == 1) toeMarkerPos.y -= 0.5f;
            toeMarkerPos -= pos;
            toeMarkerPos.y *= dashShrinkFactor;

            toeMarkerPos = rotation * (Vector3)toeMarkerPos;
            toeMarkerPos += pos;

            if (hanging[i] == 2) {
                claw.localPosition = defaultKneePositions[i];
            }
            else {
                Vector3 defaultPos = defaultKneePositions[i];
                claw.localPosition = defaultPos;
            }

            // Shifts both foot and toe of the kicking leg; TentacleSearch put its target at the
            // body centre.
            if (i == player.kickTentacleIndex) {
                footMarkerPos += player.kickOffset;
                toeMarkerPos += player.kickOffset;
            }

            myFootMarkers[i].position = footMarkerPos;
            myToeMarkers[i].position = toeMarkerPos;


            Vector2 kneePos = claw.localPosition;
            kneePos.y *= dashShrinkFactor;
            kneePos = rotation * (Vector3)kneePos;
            kneePos += pos;

            // The toe end comes from the spring transform's current world position, which the
            // ledge grab places directly.
            Vector2 springPos = myToeSprings[i].position;

            Vector2 headPlane = pointBelowPlayer - pos;
            Vector2 kneePlane = kneePos - pos;
            Vector2 staticFootMarkerPlane = footMarkerPos - pos;
            Vector2 toesPlane = springPos - pos;

            // Head and toe points are doubled so the curve has end points to run between; all
            // points are relative to pos.
            controlPoints[0] = headPlane;
            controlPoints[1] = headPlane;
            controlPoints[2] = kneePlane;
            controlPoints[3] = staticFootMarkerPlane;
            controlPoints[4] = toesPlane;
            controlPoints[5] = toesPlane;
            // Catmull-Rom Spline
            // Knee -> Foot -> Toe

            Leg L = myLegs[i];
            GetSplinePoints(controlPoints, L.legControlPoints);

            // Read back on the next step so StartHanging fires only when a grab begins.
            L.grabbing = hanging[i] == 2;

        }


    }

    Vector3 parsevec(Vector2 vec) {
        return ((Vector3)vec) - transform.position;
    }

    /// <summary>
    /// Catmull-Rom segment pt runs from points[pt + 1] to points[pt + 2], sampled at three values
    /// of t and written in order into splineOut.
    /// </summary>
    private void GetSplinePoints(Vector2[] points, Vector3[] splineOut) {
        int totalPts = points.Length;
        int totalPtsSub1 = totalPts - 1;
        int curSplinePos = 0;
        for (int pt = 0; pt < totalPts - 1; pt++) {
            Vector2 p0 = points[pt];
            // Indices clamp at the last point, so the last two segments (pt = 3 and 4) sit at the
            // toe position.
            Vector2 p1 = points[(pt + 1 < totalPtsSub1) ? (pt + 1) : totalPtsSub1];
            Vector2 p2 = points[(pt + 2 < totalPtsSub1) ? (pt + 2) : totalPtsSub1];
            Vector2 p3 = points[(pt + 3 < totalPtsSub1) ? (pt + 3) : totalPtsSub1];

            // working out the curve
            for (float t = 0; t < 1f; t += incr) {
                float rx, ry;
                float t2 = t * t;
                float t3 = t * t2;
                rx = Catmull(t, t2, t3, p0.x, p1.x, p2.x, p3.x);
                ry = Catmull(t, t2, t3, p0.y, p1.y, p2.y, p3.y);
                splineOut[curSplinePos].x = rx;
                splineOut[curSplinePos].y = ry;
                curSplinePos++;
            }
        }
    }

    /// <summary>
    /// Returns p1 at t = 0 and p2 at t = 1; p0 and p3 only shape the tangents between them.
    /// </summary>
    private float Catmull(float t, float t2, float t3, float p0, float p1, float p2, float p3) {
        // Catmull rom:
        float output = .5f * ((2.0f * p1) + (-p0 + p2) * t
                     + (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3) * t2
                     + (-p0 + 3.0f * p1 - 3.0f * p2 + p3) * t3);
        return output;
    }
}
