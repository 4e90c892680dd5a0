/*
 * Walks players through a select-screen tutorial in four stages: join, kick, dash and press start.
 * Each stage highlights one controller part and its arrow and shows new guide text. FixedUpdate
 * advances the state when every joined player has done the current action. Button highlighting
 * combines tween scaling and a looping colour flash with the wobble intensity of the part's
 * PositionWobbler. Disabling a button kills its tweens and resets it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SelectGuideFlow : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro guideText;
    [SerializeField]
    private Transform cont_buttonJump;
    [SerializeField]
    private Transform cont_buttonKick;
    [SerializeField]
    private Transform cont_bumper;
    [SerializeField]
    private Transform cont_start;

    [SerializeField]
    private Transform cont_analog;

    [Header("Arrows")]
    [SerializeField]
    private Transform arrowJump;
    [SerializeField]
    private Transform arrowKick;
    [SerializeField]
    private Transform arrowDash;
    [SerializeField]
    private Transform arrowStart;
    /// <summary>
    /// Not read or written by any code here.
    /// </summary>
    private float lastIntensity;

    /// <summary>
    /// Wobble intensities copied into a button's PositionWobbler when it is disabled or activated.
    /// </summary>
    private const float inactiveIntensity = 0.2f;
    private const float activeIntensity = 0.5f;
    /// <summary>
    /// Duration in seconds of the elastic scale tweens for activated buttons and new guide text.
    /// </summary>
    private const float activeSpeed = 1.5f;
    private const float activeScale = 1.2f;
    /// <summary>
    /// Duration of one leg of the looping colour flash on an active button.
    /// </summary>
    private const float flashDuration = 0.3f;

    [SerializeField]
    private Color colorEnabled;
    [SerializeField]
    private Color colorFlashing;
    [SerializeField]
    private Color colorDisabled;

    private GoTweenConfig enableButtonConfig;
    private GoTweenConfig flashButtonConfig;
    private GoTweenConfig disableButtonConfig;

    /// <summary>
    /// Starts at how2spawn, the enum's first value, and only moves forward.
    /// </summary>
    private SelectState state;
    enum SelectState
    {
        how2spawn,
        how2kick,
        how2dash,
        how2start
    }

    /// <summary>
    /// Players stay in these lists once recorded, so the kick and dash progress is kept across
    /// ticks.
    /// </summary>
    private List<Player> playersKicked = new List<Player>();
    private List<Player> playersDashed = new List<Player>();

    // Start is called before the first frame update
    void Start()
    {
        TransitionManager tm = FindObjectOfType<TransitionManager>();
        // Hands the scene's TransitionManager to FestivalTimeOutManager before the tutorial
        // begins.
        FestivalTimeOutManager.Init(tm);
        guideText.text = "hit <color=#F23355FF><b>jump</b></color> to join";

        // The jump button is left out here because ActivateButton sets it up below.
        cont_buttonKick.GetComponent<SVGImporter.SVGRenderer>().color = colorEnabled;
        cont_bumper.GetComponent<SVGImporter.SVGRenderer>().color = colorEnabled;
        cont_start.GetComponent<SVGImporter.SVGRenderer>().color = colorEnabled;
        cont_analog.GetComponent<SVGImporter.SVGRenderer>().color = colorEnabled;

        arrowKick.gameObject.SetActive(false);
        arrowJump.gameObject.SetActive(false);
        arrowDash.gameObject.SetActive(false);
        arrowStart.gameObject.SetActive(false);

        // The configs must exist before ActivateButton runs, since it tweens with
        // enableButtonConfig.
        enableButtonConfig = new GoTweenConfig().scale(activeScale, false)
                                .setEaseType(GoEaseType.ElasticOut);

        disableButtonConfig = new GoTweenConfig().scale(1f, false)
                                .setEaseType(GoEaseType.SineInOut);

        // Repeats in ping-pong, so the colour swings between its current value and colorFlashing
        // until DisableButton kills the tween.
        flashButtonConfig = new GoTweenConfig().colorProp("color", colorFlashing, false)
                        .setIterations(-1, GoLoopType.PingPong);
        ActivateButton(cont_buttonJump);
        ActivateArrow(arrowJump);
    }

    void FixedUpdate()
    {
        // Both checks run every tick in every state, so kicks and dashes made before their stage
        // still count.
        bool everyoneDashed = DetectDashed();
        bool everyoneKicked = DetectKicked();

        // The stage checks are separate ifs in order, so one tick can pass through several stages.
        // For example, if everyone has already kicked when a second player joins, the guide jumps
        // straight to the dash stage.
        if (state == SelectState.how2spawn && PlayerCreator.joinedPlayers.Count > 1)
        {
            DisableButton(cont_buttonJump);
            ActivateButton(cont_buttonKick);
            DisableArrow(arrowJump);
            ActivateArrow(arrowKick);
            state = SelectState.how2kick;
            UpdateText("try to <color=#F23355FF><b>kick</b></color> some stuff!");
        }
        if (state == SelectState.how2kick && everyoneKicked)
        {
            DisableButton(cont_buttonKick);
            // The analog stick is only dimmed here; it is never activated, so it just gets the
            // reduced wobble and scale reset.
            DisableButton(cont_analog);
            ActivateButton(cont_bumper);
            DisableArrow(arrowKick);
            ActivateArrow(arrowDash);
            state = SelectState.how2dash;
            UpdateText("now try to <color=#F23355FF><b>dash</b></color>!");
        }
        if (state == SelectState.how2dash && everyoneDashed)
        {
            DisableButton(cont_bumper);
            ActivateButton(cont_start);
            DisableArrow(arrowDash);
            ActivateArrow(arrowStart);
            state = SelectState.how2start;
            UpdateText("hit <color=#F23355FF><b>start</b></color> to continue!");
        }
    }

    void UpdateText(string msg)
    {
        guideText.text = msg;
        // Shrinks the text to 0.8 and kills any running tween on it, so quick successive messages
        // each restart the elastic pop back to full size.
        guideText.transform.localScale = Vector3.one * 0.8f;
        Go.killAllTweensWithTarget(guideText.transform);
        GoTween t = Go.to(guideText.transform, activeSpeed,
                        new GoTweenConfig().setEaseType(GoEaseType.ElasticOut)
                        .scale(1f, false));
        t.autoRemoveOnComplete = true;
    }

    bool DetectDashed()
    {
        foreach (Player p in PlayerCreator.joinedPlayers)
        {
            if (p.Dashing)
            {
                if (!playersDashed.Contains(p))
                    playersDashed.Add(p);
            }
        }

        // Compares counts only. For example, 3 joined with 2 recorded returns false, and with zero
        // joined and none recorded it returns true.
        if (playersDashed.Count == PlayerCreator.joinedPlayers.Count)
        {
            return true;
        }

        return false;
    }
    
    bool DetectKicked()
    {
        foreach (Player p in PlayerCreator.joinedPlayers)
        {
            // JustKicked is sampled only at fixed ticks, so a player is recorded on the first tick
            // the flag is seen set.
            if (p.JustKicked)
            {
                if (!playersKicked.Contains(p))
                    playersKicked.Add(p);
            }
        }

        if (playersKicked.Count == PlayerCreator.joinedPlayers.Count)
        {
            return true;
        }

        return false;
    }

    void ActivateArrow(Transform trans)
    {
        trans.gameObject.SetActive(true);
        // The arrow's current scale is taken as its rest size; it is squashed to 0.8 by 0.9 and
        // springs back over 2 seconds.
        Vector3 osc = trans.localScale;
        trans.localScale = new Vector3(0.8f, 0.9f, 1);
        GoTween t = Go.to(trans, 2f,
                        new GoTweenConfig().scale(osc, false)
                        .setEaseType(GoEaseType.ElasticOut));
        t.autoRemoveOnComplete = true;
    }

    void DisableArrow(Transform trans)
    {
        trans.gameObject.SetActive(false);
    }

    void DisableButton(Transform trans)
    {
        PositionWobbler pw = trans.GetComponent<PositionWobbler>();
        pw.intensityX = pw.intensityY = inactiveIntensity;

        SVGImporter.SVGRenderer sr = trans.GetComponent<SVGImporter.SVGRenderer>();
        // Killing tweens on both the transform and the renderer stops any elastic scale still
        // running and the endless colour flash before the scale is eased back to 1.
        Go.killAllTweensWithTarget(trans);
        Go.killAllTweensWithTarget(sr);
        GoTween t = Go.to(trans, 2f, disableButtonConfig);
        t.autoRemoveOnComplete = true;

        // Set after the flash is killed so the button does not stay at a half-flashed colour.
        sr.color = colorEnabled;
    }

    void ActivateButton(Transform trans)
    {
        PositionWobbler pw = trans.GetComponent<PositionWobbler>();
        pw.intensityX = pw.intensityY = activeIntensity;
        // Starts at 0.8 so the elastic tween to activeScale (1.2) has a visible pop.
        trans.localScale = Vector3.one * 0.8f;

        GoTween t = Go.to(trans, activeSpeed, enableButtonConfig);

        t.autoRemoveOnComplete = true;

        Go.to(trans.GetComponent<SVGImporter.SVGRenderer>(), flashDuration, flashButtonConfig);
    }
}
