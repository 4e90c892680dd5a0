/*
 * Animates the head sprite: squash-and-stretch for events, a spin for dashes, facing flips,
 * tinting and an ink splat that can be shown or hidden. Each squash sets the sprite's scale to a
 * distorted value at once, then tweens it back to the scale captured in Start, mirrored for the
 * facing direction. Start creates the tween configs and target scales that Flip, Squish and Spin
 * depend on, so it must run before them.
 */
using UnityEngine;
using SVGImporter;

public class Head : MonoBehaviour {

    [SerializeField] Transform headSprite;
    [SerializeField] Transform inkSplat;

    Player player;
    [HideInInspector]
    public bool isSplatActive {
        get { return inkSplat.gameObject.activeSelf; }
    }

    Vector3 headScaleInitial;
    Vector3 inkSplatScale;

    private void Start() {
        player = GetComponentInParent<Player>();
        inkSplat.gameObject.SetActive(false);
        inkSplatScale = inkSplat.localScale;
        inkSplat.GetComponent<SVGRenderer>().color = ColorManager.seedColor;
        // Captures world scale and uses it as the local tween target, so a scaled parent makes the
        // resting scale differ from the starting local scale.
        headScaleInitial = headSprite.lossyScale;
        dashTweenConfig = new GoTweenConfig();
        squishTweenConfig = new GoTweenConfig();

        Vector3 finalScale = headScaleInitial;
        // Two preset targets: one as captured and one mirrored on x for the left-facing direction.
        this.finalScale = new ScaleTweenProperty(finalScale);
        finalScale.x *= -1f;
        finalScaleFlipped = new ScaleTweenProperty(finalScale);
    }

    public void Flip() {
        Vector3 scale = headSprite.localScale;
        scale.x *= -1;
        headSprite.localScale = scale;

        Squish(SquishType.FLIPDIR, Vector2.zero);
    }

    GoTweenConfig dashTweenConfig;
    GoTweenConfig squishTweenConfig;
    GoTween dashTween;
    GoTween squishTween;

    ScaleTweenProperty finalScale;
    ScaleTweenProperty finalScaleFlipped;

    /// <summary>
    /// Completing the dash tween jumps the spin to its final rotation; squish tweens are not
    /// affected.
    /// </summary>
    public void KillTweens() {
        if (dashTween != null) {
            dashTween.complete();
        }
    }

    Vector3 newScale = Vector3.one;
    public void Squish(SquishType type, Vector2 cachedVelocity) {
        // Destroys the previous squish so only one tween drives the sprite's scale.
        if (squishTween != null) {
            squishTween.destroy();
        }

        squishTweenConfig.clearProperties();
        squishTweenConfig.easeType = GoEaseType.ElasticOut;

        float absvx = Mathf.Abs(cachedVelocity.x);
        float absvy = Mathf.Abs(cachedVelocity.y);
        float xscale;

        float scaleX = 1f;
        float scaleY = 1f;
        // Used as the tween's duration in seconds; SLAM shortens it to 0.1 with linear easing.
        float xspeed = 1.3f;

        switch (type) {
            case SquishType.JUMP:
                scaleX = 0.6f;
                scaleY = 1.3f;
                break;

            case SquishType.FLIPDIR:
                scaleX = 1.3f;
                scaleY = 0.7f;
                xspeed = 0.8f;
                break;

            case SquishType.SMOOCH: {
                scaleX = Random.Range(0.6f, 1.4f);
                scaleY = scaleX < 1f ? Random.Range(1f, 1.4f) : Random.Range(0.6f, 1f);
                scaleY = Random.Range(0.6f, 1.4f);
                break;
            }
            case SquishType.SLAM:
                scaleX = 0.2f;
                scaleY = 2f;
                xspeed = 0.1f;
                squishTweenConfig.easeType = GoEaseType.Linear;
                break;

            case SquishType.LAND:{
                // Vertical speed is capped at 30. Example: speed 15 gives xscale 0.5, so the
                // sprite is 0.8 wide and 1.15 tall.
                xscale = Mathf.Min(absvy / 30f, 1f);
                scaleY = 1f + 0.3f * xscale;
                scaleX = 1f - 0.4f * xscale;
                break;
            }
            case SquishType.KICK:
                scaleX = 1.5f;
                scaleY = 0.4f;
                break;
            case SquishType.KICKMISS:
                scaleX = 1.3f;
                scaleY = 0.9f;
                xspeed = 1f;
                break;
            case SquishType.ENVIRONMENT: {
                if (absvx > absvy) {
                    // The horizontal case has no cap. Example: speed 30 gives xscale 2, so the
                    // sprite is 1.4 wide and 0.4 tall.
                    xscale = absvx / 15f;
                    scaleY = 1f - 0.3f * xscale;
                    scaleX = 1f + 0.2f * xscale;
                } else {
                    xscale = Mathf.Min(absvy / 30f, 1f);
                    scaleY = 1f + 0.3f * xscale;
                    scaleX = 1f - 0.4f * xscale;
                }
                break;
            }
            default:
                print("UNKNOWN SQUISH TYPE: " + type);
                break;
        }

        // The x scale is multiplied by facing direction so the squash keeps the head mirrored
        // correctly.
        newScale.x = headScaleInitial.x * scaleX * player.Direction;
        newScale.y = headScaleInitial.y * scaleY;

        headSprite.localScale = newScale;
        ScaleTweenProperty chosenScale = player.Direction == 1 ? finalScale : finalScaleFlipped;
        squishTweenConfig.addTweenProperty(chosenScale);
        squishTween = Go.to(headSprite, xspeed, squishTweenConfig);
    }

    public void Spin(float duration) {
        dashTweenConfig.clearProperties();
        // A relative full turn whose sign is opposite to the facing direction.
        dashTweenConfig.localRotation(Vector3.forward * (360 * -player.Direction), true)
            .setEaseType(GoEaseType.BackInOut);

        if (dashTween != null) {
            // Any earlier spin is finished and destroyed first, so the new turn starts from a
            // whole rotation.
            dashTween.complete();
            dashTween.destroy();
        }

        dashTween = Go.to(headSprite, duration, dashTweenConfig);
    }

    public void SetColor(Color color) {
        // Tints the SVGRenderer on the head sprite's child named "SPRITE".
        headSprite.Find("SPRITE").GetComponent<SVGRenderer>().color = color;
    }

    public void EnableInkSplat() {
        inkSplat.gameObject.SetActive(true);
        Go.killAllTweensWithTarget(inkSplat);
        Vector3 scale = inkSplatScale;
        // The splat snaps wide and flat, then springs back to its resting scale.
        inkSplat.localScale = new Vector3(scale.x * 1.4f, scale.y * 0.4f);

        GoTweenConfig config = new GoTweenConfig()
            .scale(scale)
            .setEaseType(GoEaseType.ElasticOut);
        Go.to(inkSplat, 1.6f, config);
    }

    public void DisableInkSplat() {
        inkSplat.gameObject.SetActive(false);
    }
}
