/*
 * Works as a respawn marker for one dead player. Enable plants it at a raycast hit facing the
 * surface normal, gives it that player's hat and head colour, and springs it up to full height.
 * The player returns either when a squish hitbox touches it, after a 0.35 s lag, or at once when
 * that player presses Jump; both paths end in GameManager.SpawnPlayer. If neither happens within
 * 2.1 s it digs down and drops its hat, and 2.0 s after that it hides and tells GameManager to
 * move on to the next dead player. The isEnabled and isRunOver flags and StopAllCoroutines stop
 * these timers from acting after a spawn.
 */
using System.Collections;
using UnityEngine;
public class DummyHead : MonoBehaviour
{
    [SerializeField] private LayerMask spawnHitMask;
    private AudioClipPlayer _audio;
    private SVGImporter.SVGRenderer[] sprites;

    private Collider2D _collider;
    [SerializeField] private SVGAnimationController ANIM_Digger;
    [SerializeField] private Transform inner;
    [SerializeField] private SVGImporter.SVGRenderer hat;
    /// <summary>
    /// Set to true by Enable and cleared on spawn or boredom. GameManager.SpawnPlayerTrigger reads
    /// it and won't place the head again while it is showing.
    /// </summary>
    [HideInInspector]public bool isEnabled;
    /// <summary>
    /// Set on the first squish, so further triggers and the impatience and hide timers ignore the
    /// rest of this appearance.
    /// </summary>
    private bool isRunOver;
    private GoTween sproingTween;
    private float sproingTime = 1.5f;
    [HideInInspector]
    public RaycastHit2D respawnRay;
    private Vector3 originalScale;
    private float totalPatienceTime = 2.1f;
    private float disappearDuration = 2.0f;
    private float spawnTriggerLag = 0.35f;
    private Vector3 hatLocalPosition;
    private Vector3 hatLocalScale;
    private Player currentPlayer;
    private GoTweenConfig hatShrinkConfig;
    private WaitForSeconds disappear_wfs;
    private WaitForSeconds patience_wfs;
    private WaitForSeconds triggerlag_wfs;
    private GoTweenConfig enableConfig;
    private SVGImporter.SVGRenderer myhead;
    public Material head_material;
    private bool hngah_ing;
    
    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
        _audio = GetComponent<AudioClipPlayer>();
        // SetVisibility toggles exactly the renderers collected here. Renderers added under inner
        // later are not affected.
        sprites = inner.GetComponentsInChildren<SVGImporter.SVGRenderer>();
        disappear_wfs = new WaitForSeconds(disappearDuration);
        patience_wfs = new WaitForSeconds(totalPatienceTime);
        triggerlag_wfs = new WaitForSeconds(spawnTriggerLag);
        Transform head_t = inner.Find("SPRITE");
        myhead = head_t.GetComponent<SVGImporter.SVGRenderer>();
    }

    public void Start()
    {
        isEnabled = false;
        isRunOver = false;
        originalScale = transform.localScale;

        // Tweens back to the scale read in Start. Enable flattens Y to 0 before running it, so the
        // head springs up with an elastic overshoot.
        enableConfig = new GoTweenConfig().vector3Prop("localScale", originalScale)
            .setEaseType(GoEaseType.ElasticOut);

        SetVisibility(false);
        hatLocalPosition = hat.transform.localPosition;
        hatLocalScale = hat.transform.localScale;
        // Squashes the hat's Y scale to 0 and moves it 0.65 units down, relative to where it is.
        // The direction is the hat's up as it was in Start, not at tween time.
        hatShrinkConfig = new GoTweenConfig().setEaseType(GoEaseType.BackOut)
            .vector3YProp("localScale", 0f)
            .localPosition(hat.transform.up * -0.65f, true);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!isEnabled || isRunOver || !other.CompareTag("SquishHitbox"))
            return;

        isRunOver = true;
        StartCoroutine(DelayThenSpawn());
    }

    public void Enable(Player player, RaycastHit2D ray)
    {
        if (isEnabled)
            return;

        // A previous DecoupleHat leaves the hat squashed and moved, so its tweens are killed and
        // the pose from Start is restored first.
        RecoupleHat();
        isEnabled = true;
        isRunOver = false;
        // Clears spawn, impatience or hide coroutines left from an earlier appearance before the
        // 2.1 s impatience timer starts again.
        StopAllCoroutines();
        StartCoroutine(BeginImpatience());

        respawnRay = ray;
        transform.position = ray.point;
        transform.up = ray.normal;
        SetVisibility(true);
        hat.enabled = true;
        currentPlayer = player;
        SVGImporter.SVGRenderer activeSVG = player.hat.GetActiveSVG();
        hat.vectorGraphics = activeSVG.vectorGraphics;
        hat.sortingOrder = activeSVG.sortingOrder;
        // Tints the head through a material vector property, using the colour of the player being
        // shown.
        head_material.SetVector("COLOR_POSTMULTIPLY", player.headColor);
        
        
        // Finishes any previous spring tween so two tweens don't fight over localScale.
        if (sproingTween != null)
            sproingTween.complete();
        
        var checkScale = originalScale;
        checkScale.y = 0;
        transform.localScale = checkScale;
        sproingTween = Go.to(transform, sproingTime, enableConfig);


        _audio.PlayClipOnce("dummypeep", 0.8f * AudioManager.sfxVol, 1.5f);
    }

    private void Update()
    {
        // Only the dead player's own controller can skip the wait by pressing Jump.
        if(isEnabled && !isRunOver && currentPlayer.player_controller != null){
            if (currentPlayer.player_controller.GetButtonDown("Jump")){
                SpawnInstant();
            }
        }
    }

    private IEnumerator WaitThenHide()
    {
        yield return disappear_wfs;
        // Skipped if the head was squished during the digging phase.
        if (!isRunOver && !hngah_ing)
        {
            ANIM_Digger.EndAnimation();
            hat.enabled = false;
            _collider.enabled = false;
            BeginSearching();
        }
    }

    public void BeginSearching()
    {
        isEnabled = false;
        GameManager.DummyGotBored();
    }

    private IEnumerator BeginImpatience()
    {
        yield return patience_wfs;
        if (!isRunOver && isEnabled)
        {
            // Hiding the sprites leaves the collider on, so the head can still be squished while
            // it digs. WaitThenHide turns the collider off afterwards.
            SetVisibility(false);
            ANIM_Digger.BeginAnimation();
            DecoupleHat();
            StartCoroutine(WaitThenHide());
        }
    }

    private void DecoupleHat()
    {
        hat.enabled = true;
        GoTween tw = Go.to(hat.transform, 0.75f, hatShrinkConfig);
        tw.autoRemoveOnComplete = true;
    }

    private void RecoupleHat()
    {
        Go.killAllTweensWithTarget(hat.transform);
        hat.transform.localPosition = hatLocalPosition;
        hat.transform.localScale = hatLocalScale;
    }

    /// <summary>
    /// Spawns at once: it disables the collider, cancels the pending timers, hides the head and
    /// revives the player through GameManager.
    /// </summary>
    public void SpawnInstant()
    {
        _collider.enabled = false;
        StopAllCoroutines();
        isEnabled = false;
        SetVisibility(false);
        GameManager.SpawnPlayer();
        _audio.PlayClipOnce("squish", 1f * AudioManager.sfxVol, Random.Range(0.5f, 0.7f));
    }

    private IEnumerator DelayThenSpawn()
    {
        // The collider is turned off right away so the 0.35 s lag can't be started a second time.
        _collider.enabled = false;
        yield return triggerlag_wfs;
        // Cancels the impatience and hide timers so they can't hide the head or advance
        // GameManager's dead-player index after this spawn.
        StopAllCoroutines();
        isEnabled = false;
        SetVisibility(false);
        GameManager.SpawnPlayer();
        _audio.PlayClipOnce("squish", 1f * AudioManager.sfxVol, Random.Range(0.5f, 0.7f));
    }

    private void SetVisibility(bool visible)
    {
        for (int i = 0; i < sprites.Length; i++)
            sprites[i].enabled = visible;

        // Only showing turns the collider on; hiding leaves it to the caller. The digger animation
        // is stopped in both cases.
        if (visible) _collider.enabled = true;
        ANIM_Digger.EndAnimation();
    }
}
