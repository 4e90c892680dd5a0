/*
 * Trigger zones at the camera's edges react when player hitboxes enter or leave them. Each
 * instance has one Behaviour. In and Out edges track the distinct players inside them in
 * triggerList, keep SmoothCamera's TRIGGERED_IN_COUNT and TRIGGERED_OUT_COUNT in step, and raise
 * its zoom flags. Death edges kill trailing players and send the dummy head searching, and
 * GiftDeath edges kill the gift. Enter and exit use the same hitbox filter, so the counters rise
 * and fall in pairs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraEdge : MonoBehaviour
{

    /// <summary>
    /// The SmoothCamera on the main camera, looked up in Start. In and Out edges drive its counters
    /// and zoom flags.
    /// </summary>
    private SmoothCamera cam;
    [SerializeField]
    private CameraEdge.Behaviour behaviour;

    // this is used to avoid cases where squishies
    // may have entered but retriggered consecutively
    // for example, on respawn
    private List<Player> triggerList = new List<Player>();

    /// <summary>
    /// In and Out steer zoom. Death kills non-leaders and redirects the dummy head. GiftDeath kills
    /// the gift.
    /// </summary>
    private enum Behaviour
    {
        In,
        Out,
        Death,
        Reset,
        GiftDeath
    }

    // Use this for initialization
    private void Start()
    {
        this.cam = Camera.main.GetComponent<SmoothCamera>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (GameManager.gameStarted && behaviour == Behaviour.GiftDeath && other.CompareTag("Gift"))
        {
            // The gift is only killed after the game has started, and only while it is free or
            // alive.
            if (GameManager.gift.Free || GameManager.gift.alive)
            {
                GameManager.gift.Kill();
            }
        }

        if (other.CompareTag("SquishHitbox") && other.isTrigger)
        {
            Player player = other.GetComponentInParent<Player>();
            if (player == null) { return; }

            if (behaviour == Behaviour.Death)
            {
                // The leader is always spared, and so is everyone once the party room is entered.
                // A killed player returns before being counted, so it never joins triggerList.
                if (player != GameManager.leader && !GameManager.partyRoom.Entered)
                {
                    if (player.hasGift)
                    {
                        GameManager.gift.Kill();
                    }
                    GameManager.KillPlayer(player);
                    return;
                }
            }

            // Counting is per distinct player. A repeated enter without an exit does not bump the
            // camera counter a second time.
            if (!triggerList.Contains(player))
            {
                triggerList.Add(player);

                if (behaviour == Behaviour.In)
                {
                    cam.TRIGGERED_IN_COUNT++;
                } else if (behaviour == Behaviour.Out)
                {
                    cam.TRIGGERED_OUT_COUNT++;
                }
            }

            if (behaviour == Behaviour.In)
            {
                // Zooming in needs every active player inside an In edge. With 3 active players,
                // only the third distinct entry sets the flag. An Out edge zooms out on any single
                // contact.
                if (triggerList.Count == GameManager.NumPlayersActive)
                {
                    cam.ZoomIn = true;
                    cam.ZoomOut = false;
                }
            } else if (behaviour == Behaviour.Out)
            {
                cam.ZoomOut = true;
                cam.ZoomIn = false;
            }
        }

        if (behaviour == Behaviour.Death && other.CompareTag("DummyHead")) {
            GameManager.dummyHead.BeginSearching();
            GameManager.DummyGotBored();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.CompareTag("SquishHitbox") || !other.isTrigger) { return; }

        Player player = other.GetComponentInParent<Player>();
        if (player == null) { return; }

        if (triggerList.Contains(player))
        {
            triggerList.Remove(player);

            if (behaviour == Behaviour.In)
            {
                cam.TRIGGERED_IN_COUNT--;
                // The clamp stops a stray exit from pushing the counter below zero.
                // SmoothCamera.Scale clears its zoom flag only when the count equals exactly zero.
                if (cam.TRIGGERED_IN_COUNT < 0) {
                    cam.TRIGGERED_IN_COUNT = 0;
                }
            } else if (behaviour == Behaviour.Out)
            {
                cam.TRIGGERED_OUT_COUNT--;
                if (cam.TRIGGERED_OUT_COUNT < 0)
                {
                    cam.TRIGGERED_OUT_COUNT = 0;
                }
            }
        }
    }
}
