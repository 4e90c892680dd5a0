/*
 * Draws one leg as a LineRenderer whose points are copied each LateUpdate from legControlPoints,
 * an array filled by other code. Init sets up alignment, sorting, color and 15 positions, and
 * records the end width as the target of a reusable tween. StartHanging and StartKicking widen the
 * line's end and tween it back, and kicking also raises the kicking flag for the kick's duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Leg : MonoBehaviour
{
    [HideInInspector]
    public Vector3[] legControlPoints;
    [HideInInspector]
    public bool grabbing;
    [HideInInspector]
    public bool kicking;

    [SerializeField]
    Gradient baseGradient;

    /// <summary>
    /// -1 means no order has been recorded yet, so SetOrder keeps only the first one.
    /// </summary>
    int startSortingOrder = -1;

    LineRenderer lineRenderer;
    float startThickness = 0.12f;

    Mesh mesh;
    Vector3[] vertices;
    int[] tri;

    float endThickness;

    bool isPartyPode;

    // Kicking

    float kickTime;
    Coroutine kickRoutine;

    GoTweenConfig legConfig;

    private void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    public void Init(Color baseColor)
    {
        lineRenderer = GetComponent<LineRenderer>();
        if (Camera.main.GetComponent<SmoothCamera>().isStatic)
        {
            lineRenderer.alignment = LineAlignment.TransformZ;
        }

        PartyGroover partyGroover = GetComponentInParent<PartyGroover>();
        isPartyPode = partyGroover != null;
        if (isPartyPode)
        {
            // With a sorting_order of 10 this passes 9, and SetOrder puts the line at 8, behind
            // the groover.
            SetOrder(partyGroover.sorting_order - 1);
        }

        SetColor(baseColor);

        int legPointCount = 15;

        lineRenderer.positionCount = legPointCount;

        endThickness = lineRenderer.endWidth;
        // Tweens endWidth back to the width read from the component; callers first set a wider end
        // so it shrinks.
        legConfig = new GoTweenConfig()
            .floatProp("endWidth", endThickness)
            .setEaseType(GoEaseType.ExpoOut);
    }

    public void StartHanging()
    {
        lineRenderer.endWidth = .25f;
        // Clearing older tweens stops a previous hang or kick tween from fighting this one.
        Go.killAllTweensWithTarget(lineRenderer);
        Go.to(lineRenderer, 0.5f, legConfig);
    }

    public void StartKicking(float time)
    {
        kickTime = time;
        // Stopping the old routine keeps its late finish from clearing kicking during a newer
        // kick.
        if (kickRoutine != null)
        {
            StopCoroutine(kickRoutine);
        }

        kickRoutine = StartCoroutine(SetKicking());

        lineRenderer.endWidth = .5f;
        Go.killAllTweensWithTarget(lineRenderer);
        Go.to(lineRenderer, kickTime, legConfig);
    }

    IEnumerator SetKicking()
    {
        kicking = true;

        yield return new WaitForSeconds(kickTime);

        kicking = false;
        kickRoutine = null;
    }

    public void SetColor(Color baseColor)
    {
        var colorKeys = new GradientColorKey[baseGradient.colorKeys.Length];
        for (int i = 0; i < baseGradient.colorKeys.Length; i++)
        {
            // Color multiplication is per channel, so every key is tinted, alpha included.
            Color outColor = baseGradient.colorKeys[i].color * baseColor;
            colorKeys[i] = baseGradient.colorKeys[i];
            colorKeys[i].color = outColor;
        }

        var gradient = new Gradient();
        gradient.colorKeys = colorKeys;
        lineRenderer.colorGradient = gradient;
    }

    void LateUpdate()
    {
        lineRenderer.SetPositions(legControlPoints);
    }

    public void SetOrder(int baseIndex)
    {
        lineRenderer.sortingOrder = baseIndex - 1;

        if (startSortingOrder == -1)
        {
            startSortingOrder = baseIndex - 1;
        }
    }
}
