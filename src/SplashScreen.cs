/*
 * Runs the splash sequence while the start screen loads in the background. An opaque cover fades
 * out, two SVG animations play, and the cover fades back in. A second image then fades in and out,
 * and the loaded scene is activated. Start prepares the fade tween and the async load, and the two
 * coroutines chain the timed steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    public float fadeDuration = 1;

    [Header("steam")]
    public Transform STEAM_INTEGRATION;
    public bool enable_steam;

    [Header("splash")]
    public SVGAnimationController anim;
    public SVGAnimationController anim2;
    public float fade_delay;
    public float animation_delay;
    public float animation_duration;
    private int build_index = 0;
    public SVGImporter.SVGRenderer eclipser;
    public Color eclipseColor;
    private Color eclipseColorClear;
    private GoTweenConfig fadeConfig;
    private GoTween fadeTween;
    private AsyncOperation ao;

    public SpriteRenderer pqubefeels;
    private Color c0 = new Color(1, 1, 1, 0);

    void Awake()
    {
        if(enable_steam)
            Instantiate(STEAM_INTEGRATION);
    }

    void Start()
    {
        build_index = SceneManager.GetActiveScene().buildIndex;
        eclipseColorClear = new Color(eclipseColor.r, eclipseColor.g, eclipseColor.b, 0);
        // The cover starts fully in eclipseColor, and the tween fades it to the same colour with
        // zero alpha.
        eclipser.color = eclipseColor;

        fadeConfig = new GoTweenConfig()
                .setEaseType(GoEaseType.ExpoIn)
                .colorProp("color", eclipseColorClear, false);
        fadeTween = new GoTween(eclipser, fadeDuration, fadeConfig, null);
        // Not auto-removed, so the same tween can be played again backwards in ForwardScene.
        fadeTween.autoRemoveOnComplete = false;

        ao = SceneManager.LoadSceneAsync("START_SCREEN");
        // The scene loads but does not switch until the splash finishes.
        ao.allowSceneActivation = false;

        StartCoroutine(StartAnimation());
    }

    IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(fade_delay);

        // The prepared tween only starts once it is added here, after fade_delay.
        Go.addTween(fadeTween);

        yield return new WaitForSeconds(animation_delay);

        anim.BeginAnimation();
        anim2.BeginAnimation();
        StartCoroutine(ForwardScene());
    }

    IEnumerator ForwardScene()
    {
        yield return new WaitForSeconds(animation_duration);

        // Played backwards at double time scale, the cover returns to opaque in half of
        // fadeDuration. The wait below still lasts the full fadeDuration.
        fadeTween.timeScale = 2f;
        fadeTween.reverse();
        fadeTween.restart(true);
        fadeTween.autoRemoveOnComplete = true;

        yield return new WaitForSeconds(fadeDuration);

        // Each of the 20 steps adds 0.05 alpha and waits 1/60 second, so the image fades in over
        // about a third of a second.
        int frames = 20;
        var framesubdiv = new WaitForSeconds(1.0f / 60.0f);
        for (var i = 0; i < frames; i++)
        {
            c0.a += 1.0f / frames;
            pqubefeels.color = c0;
            yield return framesubdiv;
        }

        yield return new WaitForSeconds(1.5f);

        for (var i = 0; i < frames; i++)
        {
            c0.a -= 1.0f / frames;
            pqubefeels.color = c0;
            yield return framesubdiv;
        }
        // Forces full transparency in case the repeated float subtractions did not land exactly on
        // zero.
        pqubefeels.color = Color.clear;

        while (!ao.isDone)
        {
            // [0, 0.9] > [0, 1]
            if (ao.progress == 0.9f)
            {
                // While activation is held back, Unity's async load progress stops at 0.9.
                // Allowing activation at that point lets isDone become true once the scene
                // switches.
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
