/*
 * Shows controller instructions, with the steam controller image at start and then one of two
 * switch layouts based on the signalled combination.
 */
using UnityEngine;

public class SelectScreenControllerInstructions : MonoBehaviour
{
    public GameObject controller_steam;
    public GameObject controller_switch_single;
    public GameObject controller_switch_both;
    // Start is called before the first frame update
    void Start()
    {
        // All three are hidden first so only the steam image is visible after Start.
        controller_steam.SetActive(false);
        controller_switch_single.SetActive(false);
        controller_switch_both.SetActive(false);
        controller_steam.SetActive(true); // assume most people use steam at first
    }

    public void SignalUpdate(ControllerCombination new_combi)
    {
        // SWITCH_SINGLE shows the single layout; any other value shows the both layout. The steam
        // object is left as it is here.
        if (new_combi == ControllerCombination.SWITCH_SINGLE)
        {
            controller_switch_single.SetActive(true);
            controller_switch_both.SetActive(false);
        }
        else
        {
            controller_switch_single.SetActive(false);
            controller_switch_both.SetActive(true);
        }
    }
}
