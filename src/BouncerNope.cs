/*
 * Keeps players who aren't carrying the gift out of the party room. When a squish hitbox touches
 * the bouncer, it plays the bouncer and glasses animations, calls the pode's Nope, ends the
 * player's dash and knocks them back. When the gift touches it, the gift gets a weaker knockback.
 * Knockback direction flips with the sign of the party room parent's x scale.
 */
using UnityEngine;
public class BouncerNope : MonoBehaviour{
    private PartyRoom partyRoom;
    [SerializeField] private SVGAnimationController ANIM_Main;
    [SerializeField] private SVGAnimationController ANIM_Glasses;
    private Vector2 blastVec;
    private Vector2 giftBlastVec;
    private BouncerPode pode;
    private void Start(){
        partyRoom = transform.parent.parent.GetComponentInChildren<PartyRoom>();
        ANIM_Main.SetVisible(false);
        ANIM_Glasses.SetVisible(false);
        ANIM_Main.SetVisible(true);
        ANIM_Glasses.SetVisible(true);
        // Knockback points against the room's facing. A parent x scale of +1 gives −20
        // horizontally and −1 gives +20, and the gift gets the same rule at 6.
        blastVec = new Vector2(-20f * Mathf.Sign(partyRoom.transform.parent.localScale.x), 0f);
        giftBlastVec = new Vector2(-6f * Mathf.Sign(partyRoom.transform.parent.localScale.x), 0f);
        pode = GetComponentInParent<BouncerPode>();


    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Does nothing once the party room has been entered. Any collider tagged neither
        // SquishHitbox nor Gift is ignored.
        if(partyRoom.Entered || !other.CompareTag("SquishHitbox") && !other.CompareTag("Gift")){ return; }
        // This is the integer overload of Random.Range, so the upward push is a whole number from
        // 10 to 19.
        blastVec.y = Random.Range(10, 20);

        if(other.CompareTag("Gift")){
            giftBlastVec.y = Random.Range(10, 20);
            // Sets the velocity of the single GameManager.gift, not of the collider that touched
            // the bouncer.
            GameManager.gift.rbody.velocity = giftBlastVec;
            if(!ANIM_Main.isPlaying){
                ANIM_Main.BeginAnimation();
                ANIM_Glasses.BeginAnimation();
            }
            return;
        }

        var player = other.GetComponentInParent<Player>();

        if(player == null){
            return;
        }

        // A player carrying the gift passes without being knocked back.
        if(player.hasGift){
            return;
        }

        // Animations and pode.Nope start only when idle, so repeated hits during one animation
        // don't restart it. The knockback below still applies on every hit.
        if(ANIM_Main.isPlaying == false){
            ANIM_Main.BeginAnimation();
            ANIM_Glasses.BeginAnimation();
            pode.Nope();
        }
        
        player.EndDash(true);
        player.rbody.velocity = blastVec;
        player.Bop(Vector2.zero, BopType.NOPED);

    }
}
