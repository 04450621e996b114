/*
 * Keeps a UI toggle in step with the window's fullscreen state. On start it reads the current mode
 * into the toggle, then each change of the toggle either switches to borderless fullscreen at the
 * display's resolution or goes back to windowed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ScreenToggle : MonoBehaviour
{
    Toggle _fullscreenToggle;

    void Start()
    {
        if (_fullscreenToggle == null)
        {
            _fullscreenToggle = GetComponent<Toggle>();
        }

        // Both exclusive and borderless fullscreen count as on. The value is set before the
        // listener is added, so it does not change the mode.
        _fullscreenToggle.isOn = Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen || Screen.fullScreenMode == FullScreenMode.FullScreenWindow;
        _fullscreenToggle.onValueChanged.AddListener(OnFullscreenToggled);
    }

    void OnFullscreenToggled(bool isFullscreen)
    {
        if (isFullscreen)
        {
            var res = Screen.currentResolution;
            // Uses the display's current size and refresh rate, so the window fills the monitor.
            Screen.SetResolution(res.width, res.height, FullScreenMode.FullScreenWindow, res.refreshRateRatio);
        }
        else
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
    }
}
