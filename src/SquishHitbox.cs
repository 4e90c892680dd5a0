/*
 * Gives each player a circular trigger that reacts to level geometry and to other players' squish
 * hitboxes. Entering either one calls Squish on the owning player. Overlapping players are kept in
 * a list, one entry each, and every physics step pushes each pair apart with equal and opposite
 * forces until exit or Kill removes them. Entering while slamming also knocks the other player
 * away and shakes the camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquishHitbox : MonoBehaviour {
    Player player; // my player
    Rigidbody2D rb0; // my player's rigbody
    float influenceRad;
    int levelLayer;
    SmoothCamera cam;
    List<Player> others = new List<Player>(); // Squish Hitboxes I'm on
    public Player last_touched_player;
    Transform _transform;

    // Use this for initialization
    void Start() {
        player = transform.parent.GetComponent<Player>();
        rb0 = player.GetComponent<Rigidbody2D>();
        influenceRad = GetComponent<CircleCollider2D>().radius;
        levelLayer = LayerMask.NameToLayer("Level");
        cam = Camera.main.GetComponent<SmoothCamera>();
        _transform = transform;
    }

    public void Kill() {
        // Clearing the list stops all separation forces from the next step on.
        others.Clear();
    }

    void FixedUpdate() {
        if (others.Count == 0) return;
        float center_force = 400;
        foreach (Player other in others) {
            // After the loop this holds the last player in the list.
            last_touched_player = other;
            Rigidbody2D rb1 = other.rbody;
            Vector2 dir = (other.transform.position - _transform.position);
            float dist = dir.magnitude;


            // Push strength is abs(radius − distance) × 400, capped at 100. With radius 0.5,
            // distance 0.3 gives 80, and distance 0.1 gives 160, which is clamped to 100.
            float dist_up = Mathf.Abs(influenceRad - dist) * center_force;
            dist_up = Mathf.Min(dist_up, 100);
            Vector2 f = (dir.normalized * dist_up);
            rb0.AddForce(-f, ForceMode2D.Force);
            rb1.AddForce(f, ForceMode2D.Force);
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == levelLayer && !other.isTrigger) {
            player.Squish(SquishType.ENVIRONMENT);
        }

        if (other.CompareTag("SquishHitbox")) {
            player.Squish(SquishType.SMOOCH);
            Player otherPlayer = other.GetComponentInParent<Player>();
            if (otherPlayer == null) return;
            if (!others.Contains(otherPlayer)) others.Add(otherPlayer);
            if (player.slamming) {
                Vector2 diff = (otherPlayer.transform.position - transform.position);
                // Replaces this player's velocity with one pointing away from the other player at
                // BopSpeed.
                Vector2 v = (-diff.normalized) * player.BopSpeed;
                this.rb0.velocity = v;
                otherPlayer.Bop(diff, BopType.SLAMMED);
                player.SignalBoppedPlayer();
                // The shake vector points up, with length 1 for a static camera and 5 otherwise.
                cam.ShakeScreen(Vector2.down * (-(cam.isStatic ? 1 : 5)), .3f);
            }
        }
    }


    void OnTriggerExit2D(Collider2D other) {
        if (other.CompareTag("SquishHitbox")) {
            Player otherPlayer = other.GetComponentInParent<Player>();
            if (otherPlayer == null) return;
            if (others.Contains(otherPlayer)) others.Remove(otherPlayer);
        }
    }
}
