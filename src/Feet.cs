/*
 * Each physics step, box-casts below the player to set its surface (ground, another player or
 * none) and to reset slam and boost flags on landing. While a game runs outside the last room, the
 * leader also casts a ray ahead to find a spot for the gift or for a trigger that brings in a
 * missing player. GetShared must run before the two probes because it fills startPos, velocity,
 * abs_vel_x and roomDirection, which both probes read. The foot cast and both probes reuse the
 * one-slot hit buffer.
 */
using System;
using UnityEngine;

public class Feet : MonoBehaviour {

    public LayerMask canHit;

    Player player;
    RaycastHit2D footRay;

    [HideInInspector]
    public RaycastHit2D FootRay {
        get { return footRay; }
    }

    /// <summary>
    /// Used as the box size for the foot cast: 1.6 wide and 0.8 tall.
    /// </summary>
    Vector2 footOriginOffset = new Vector2(1.6f, 0.8f);
    Transform player_transform;

    private void Start() {
        player = transform.GetComponentInParent<Player>();
        player_transform = player.transform;
    }

    /// <summary>
    /// Holds one slot, so every non-allocating cast keeps only a single hit.
    /// </summary>
    RaycastHit2D[] single_ray_results = new RaycastHit2D[1];
    Collider2D[] gift_results = new Collider2D[10];
    Collider2D[] ghost_results = new Collider2D[10];
    Vector2 scanDir = Vector2.zero;
    public float amount;
    public Vector2 help_vec;
    public LayerMask gift_overlappable;

    private void FixedUpdate() {
        if (GameManager.gameStarted && player.currentRoomIndex != GameManager.TotalRooms - 1) {
            GetShared();
            GetGhostPos();
            GetGiftPos();
        }

        float length = 0.3f;
        float castLength = 0.8f;
        Vector2 castOrigin = player_transform.position;
        // The box centre starts 0.3 above the player and sweeps 0.8 down, so it ends 0.5 below the
        // player's position.
        castOrigin.y += length;
        int numHits = Physics2D.BoxCastNonAlloc(castOrigin, footOriginOffset, 0f, Vector2.down, single_ray_results, castLength, canHit);
        footRay = single_ray_results[0];
        if (numHits > 0 && !footRay.collider.isTrigger) {
            // Standing on another player sets surface to Player and returns early, so the landing
            // squish and the flag resets below do not run.
            bool hitPlayer = footRay.collider.CompareTag("Player") || footRay.collider.CompareTag("SquishHitbox");
            if (hitPlayer) {
                player.surface = Surface.Player;
                return;
            }

            // Only the step that goes from airborne to grounded plays the landing squish.
            if (player.surface == Surface.None) {
                player.Squish(SquishType.LAND);
            }

            // A separate 3-unit ray straight down supplies the surface normal stored in help_vec.
            Physics2D.RaycastNonAlloc(player_transform.position, Vector2.down, single_ray_results, 3f, canHit);
            help_vec = single_ray_results[0].normal;

            player.surface = Surface.Ground;
            player.slamming = false;
            player.canSlam = true;

            if (player.slammingInAir) {
                player.slammingInAir = false;
                player.slamming = false;
            }

            // Boost and transition are cleared only when the player is not moving upward, so a
            // step that leaves the ground upward keeps them set.
            if (player.rbody.velocity.y <= 0f) {
                player.Boosting = false;
                player.Transitioning = false;
            }
        } else {
            player.surface = Surface.None;
        }
    }

    float roomDirection;

    void GetShared() {
        // The room's x scale gives its direction, and the sign of roomDirection steers the probes.
        roomDirection = GameManager.roomList[player.currentRoomIndex].transform.localScale.x;
        startPos = player_transform.position;
        velocity = player.rbody.velocity;
        abs_vel_x = Mathf.Abs(velocity.x);
    }

    /// <summary>
    /// Runs only when no gift is alive and this player is the leader.
    /// </summary>
    void GetGiftPos() {
        if (GameManager.gift.alive) {
            return;
        }
        if (player != GameManager.leader) {
            return;
        }

        scanDir.x = roomDirection;
        scanDir.y = UnityEngine.Random.Range(-0.5f, 0.25f);
        // When airborne and horizontal speed exceeds vertical velocity, the ray aims down-forward.
        // Example: vx 6 and vy 2 give scanDir (6 × roomDirection, -1).
        if (abs_vel_x > velocity.y && player.surface == Surface.None) {
            scanDir.y = -1f;
            scanDir.x = roomDirection * abs_vel_x;
        }

        float near_collider = 3f;
        float far_collider = 9f;
        int numRays = Physics2D.RaycastNonAlloc(startPos, scanDir, single_ray_results, far_collider, canHit);
        RaycastHit2D raycastResult = single_ray_results[0];
        if (numRays > 0 && !raycastResult.collider.isTrigger && !raycastResult.collider.CompareTag("Player")) {
            float distance = Vector2.Distance(raycastResult.point, startPos);
            // Hits nearer than 3 units are rejected, so the gift does not appear right at the
            // player.
            if (distance < near_collider) {
                return;
            }
            Vector2 normal = raycastResult.normal;
            float dot = Vector2.Dot(normal, Vector2.up);
            // A normal dot up below 0.3 rejects walls, ceilings and slopes steeper than about 72
            // degrees.
            if (dot < 0.3f) {
                return;
            }

            // Any trap, player or gift within 1 unit of the hit point cancels the spawn.
            int n = Physics2D.OverlapCircleNonAlloc(raycastResult.point, 1f, gift_results, gift_overlappable);
            for (int i = 0; i < n; i++) {
                Collider2D col = gift_results[i];
                if (col.CompareTag("Trap") || col.CompareTag("Player") || col.CompareTag("Gift")) {
                    if (!col.CompareTag("Slippy")) {
                        return;
                    }
                }
            }
            GameManager.gift.Spawn(raycastResult);
        }
    }

    Vector2 startPos;

    Vector2 velocity;
    float abs_vel_x;

    /// <summary>
    /// Runs only while some players are inactive, using the same scan as the gift. It differs in
    /// three ways: the near limit is 2, the slope limit is stricter (dot 0.5, about 60 degrees),
    /// and trigger hits tagged PartyRoom are also accepted.
    /// </summary>
    void GetGhostPos() {
        if (GameManager.NumPlayersActive == GameManager.NumPlayersTotal) {
            return;
        }
        if (player != GameManager.leader) {
            return;
        }
        if (GameManager.roomList.Count == 0) {
            return;
        }

        scanDir.x = roomDirection;
        scanDir.y = UnityEngine.Random.Range(-0.5f, 0.25f);
        if (abs_vel_x > velocity.y && player.surface == Surface.None) {
            scanDir.x = roomDirection * abs_vel_x;
            scanDir.y = -1f;
        }

        float near_collider = 2f;
        float far_collider = 9f;
        int numRays = Physics2D.RaycastNonAlloc(startPos, scanDir, single_ray_results, far_collider, canHit);
        RaycastHit2D raycastResult = single_ray_results[0];

        if (numRays > 0) {
            if (!raycastResult.collider.isTrigger || (raycastResult.collider.isTrigger && raycastResult.collider.CompareTag("PartyRoom"))) {
                if (!raycastResult.collider.CompareTag("Player") && !raycastResult.collider.CompareTag("DummyHead")) {
                    float distance = Vector2.Distance(raycastResult.point, startPos);
                    if (distance < near_collider) {
                        return;
                    }
                    Vector2 normal = raycastResult.normal;
                    float dot = Vector2.Dot(normal, Vector2.up);
                    if (dot < 0.5f) {
                        return;
                    }

                    int n = Physics2D.OverlapCircleNonAlloc(raycastResult.point, 1f, ghost_results, gift_overlappable);
                    for (int i = 0; i < n; i++) {
                        Collider2D col = ghost_results[i];
                        if (col.CompareTag("Trap") || col.CompareTag("Player") || col.CompareTag("DummyHead")) {
                            if (!col.CompareTag("Slippy")) {
                                return;
                            }
                        }
                    }
                    GameManager.SpawnPlayerTrigger(raycastResult);
                }
            }
        }
    }
}
