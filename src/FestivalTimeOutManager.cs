/*
 * Sends the game back to the "SELECT_SCREEN" scene through the TransitionManager. Awake stores the
 * instance and the inspector timeout in static fields. Init does nothing unless an enabled
 * instance exists; otherwise it starts a once-a-second counter on it. Reset sets the counter back
 * to zero.
 */
using System.Collections;
using UnityEngine;

public class FestivalTimeOutManager : MonoBehaviour
{
    private static TransitionManager transitionManager;
    public static bool interacted;

    [SerializeField] private int timeoutSeconds = 20;
    private static int time;

    private static int timeoutSecs;

    private void Awake()
    {
        transitionManager = FindObjectOfType<TransitionManager>();
        instance = this;
        timeoutSecs = timeoutSeconds;
    }

    public static void Init(TransitionManager tm)
    {
        if (instance == null || !instance.enabled)
            return;

        MonoBehaviour.print("Starting FestivalTimeOutManager");
        if (transitionManager == null)
            transitionManager = tm;
        
        time = 0;
        instance.StartCoroutine(CheckForActivity());
    }

    public static void Reset()
    {
        time = 0;
    }

    private static IEnumerator CheckForActivity()
    {
        // Each pass adds one second, so a timeout of 20 switches after about 20 s. The loop also
        // ends when interacted is true, and both exits reach the scene switch.
        while(time < timeoutSecs && !interacted)
        {
            time++;
            yield return new WaitForSeconds(1f);
        }

        transitionManager.SwitchScene("SELECT_SCREEN");
    }
    
    private static FestivalTimeOutManager instance = null;
}
