/*
 * Fills a UI Dropdown with each resolution the screen reports, as width x height, every time it is
 * enabled, and preselects the one matching the current resolution.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResolutionDropdown : MonoBehaviour
{
    private Dropdown dd;

    private void Awake()
    {
        dd = GetComponent<Dropdown>();
    }

    void OnEnable()
    {
        dd.ClearOptions();
        Resolution[] rr = Screen.resolutions;
        int currentIndex = 0;
        var opts = new System.Collections.Generic.List<string>();
        for (int i = 0; i < rr.Length; i++)
        {
            Resolution r = rr[i];
            string resStr = r.width + " x " + r.height;
            opts.Add(resStr);
        }

        Resolution currentRes = Screen.currentResolution;

        for (int i = 0; i < rr.Length; i++)
        {
            // Only size is compared, so the first matching entry wins; with no match, index 0
            // stays.
            if (rr[i].width == currentRes.width &&
                rr[i].height == currentRes.height)
            {
                currentIndex = i;
                break;
            }
        }

        dd.AddOptions(opts);
        // 20 units per option plus 10, e.g. 5 options give 110.
        dd.template.sizeDelta = new Vector2(0, opts.Count * 20 + 10);
        dd.value = currentIndex;
        dd.RefreshShownValue();
    }

}
