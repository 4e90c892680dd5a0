/*
 * Keeps a UI Toggle showing the current fullscreen state, syncing again each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullscreenToggle : MonoBehaviour
{
    private Toggle _toggle;
    void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _toggle.isOn = Screen.fullScreen;
    }

    void OnEnable()
    {
        _toggle.isOn = Screen.fullScreen;
    }
}
