/*
 * Places a drop shadow under the player each physics step by raycasting down against the layers in
 * canHit. Two close rays set the shadow's position and tilt from the surface they hit, and a wider
 * pair detects a steep drop and narrows the shadow. Scale and opacity follow the player's height
 * above the hit. The renderer is hidden when the player is inactive, or when either close ray
 * misses or meets a trigger.
 */
using UnityEngine;
using SVGImporter;

public class PlayerShadow : MonoBehaviour {

    private Transform _ptransform;
    [SerializeField] LayerMask canHit;
    public Player player;
    private SVGRenderer svgRenderer;
    private Transform _transform;

    /// <summary>
    /// One-slot buffers, so only the first hit of each cast is read.
    /// </summary>
    RaycastHit2D[] leftHits = new RaycastHit2D[1];
    RaycastHit2D[] rightHits = new RaycastHit2D[1];
    private RaycastHit2D shadowRayL;
    private RaycastHit2D shadowRayR;
    private RaycastHit2D leftRay;
    private RaycastHit2D rightRay;

    void Start() {
        svgRenderer = GetComponentInChildren<SVGRenderer>();
        _ptransform = player.transform;
        _transform = transform;
    }


    void FixedUpdate() {
        Vector2 playerPos = _ptransform.position;

        if (!player.gameObject.activeInHierarchy) {
            svgRenderer.enabled = false;
            return;
        }

        svgRenderer.enabled = true;
        float distFactor = 5f;
        Vector2 castRay = Vector2.right * .1f;

        Vector2 castDir = Vector2.down;
        // Close rays start 0.1 left and right of the player and reach 5 units down.
        int n_left = Physics2D.RaycastNonAlloc(playerPos - castRay, castDir, leftHits, distFactor, canHit);
        int n_right = Physics2D.RaycastNonAlloc(playerPos + castRay, castDir, rightHits, distFactor, canHit);
        shadowRayL = leftHits[0];
        shadowRayR = rightHits[0];
        if (n_left > 0 && n_right > 0 && !shadowRayL.collider.isTrigger && !shadowRayR.collider.isTrigger) {


            Vector2 shadowPoint = (shadowRayL.point + shadowRayR.point) * .5f;

            // c is the left-to-right surface direction rotated 90° counterclockwise, so on flat
            // ground v = (1,0) gives c = (0,1) and the shadow sits 0.1 below the midpoint.
            Vector2 v = (shadowRayR.point - shadowRayL.point).normalized;
            Vector2 c = new Vector2(-v.y, v.x);

            svgRenderer.enabled = true;
            _transform.position = shadowPoint - (c * .1f);

            Vector3 surfaceNormal = -c;
            _transform.up += (_transform.up - surfaceNormal) * .75f;

            bool hitTwice = false;
            float distThreshInclination = 2f;
            float distFactor2 = 5f;
            float halfI = 0.5f;
            castRay.x = halfI;

            // Wide rays start 0.5 to either side; a height gap over 2 between their hits marks a
            // ledge under the player.
            n_left = Physics2D.RaycastNonAlloc(playerPos - castRay, castDir, leftHits, distFactor2, canHit);
            n_right = Physics2D.RaycastNonAlloc(playerPos + castRay, castDir, rightHits, distFactor2, canHit);
            leftRay = leftHits[0];
            rightRay = rightHits[0];
            if (n_left > 0 && n_right > 0) {

                float hitDistance = Mathf.Abs(leftRay.point.y - rightRay.point.y);
                if (hitDistance > distThreshInclination) {
                    Vector2 lsc = _transform.localScale;
                    // Moves x scale halfway toward 0.2 on each step this applies, so from 1.0 it
                    // goes 0.6, 0.4, 0.3 and settles near 0.2.
                    lsc.x -= (lsc.x - 0.2f) * .5f;
                    _transform.localScale = lsc;
                    hitTwice = true;
                }
            }


            // Height as a fraction of the 5-unit cast: 2 units above gives t = 0.4, so x scale 1.2
            // and alpha (1 − 0.4) × 0.5 = 0.3.
            float t = Mathf.Abs(shadowPoint.y - _ptransform.position.y) / distFactor;

            if (!hitTwice) {
                Vector2 lsc = _transform.localScale;
                lsc.x = 1f + (t * .5f);
                _transform.localScale = lsc;
            }

            Color c_old = svgRenderer.color;
            c_old.a = 1 - t;
            c_old.a *= .5f;
            svgRenderer.color = c_old;
        }

        else {
            svgRenderer.enabled = false;
        }


    }

}
