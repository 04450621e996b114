/*
 * Binds a slider to one volume channel of AudioSettingsManager. On Start it limits the slider to
 * whole steps 0 to 10, loads the stored volume into it and applies it once. Each later move turns
 * the step back into 0 to 1 and stores it. The SFX slider can also drive UI volume, and it raises
 * a volume-changed event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class VolumeSlider : MonoBehaviour
{
    public enum VolumeType
    {
        Master,
        Music,
        SFX,
        UI
    }

    private Slider slider;
    [SerializeField] private VolumeType volumeType;
    private AudioSettingsManager settingsManager;
    /// <summary>
    /// Steps per full volume: slider value 7 means 0.7.
    /// </summary>
    private const int maxStep = 10;
    /// <summary>
    /// When set on an SFX slider, UI volume follows SFX volume.
    /// </summary>
    [SerializeField] private bool sfx_ui_slider;

    void Start()
    {
        settingsManager = ServiceLocator.Get<AudioSettingsManager>();
        // Without the manager the slider is left unconfigured, with no listener and no colours.
        if (settingsManager == null) return;

        slider = GetComponent<Slider>();
        slider.minValue = 0;
        slider.maxValue = maxStep;
        slider.wholeNumbers = true;

        slider.onValueChanged.AddListener(OnVolumeChanged);

        float currentVolume = volumeType switch
        {
            VolumeType.Master => settingsManager.GetMasterVolume(),
            VolumeType.Music => settingsManager.GetMusicVolume(),
            VolumeType.SFX => settingsManager.GetSFXVolume(),
            VolumeType.UI => settingsManager.GetUIVolume(),
            _ => 0.8f
        };

        // With whole numbers a stored 0.75 becomes 7.5, which the slider rounds to 8. The push
        // below then stores 0.8.
        slider.SetValueWithoutNotify(currentVolume * maxStep);
        // Set without the event and pushed once here, so the volume is applied, and its sound
        // played, once at startup.
        OnVolumeChanged(slider.value);

        ApplyColorsFromPalette();
    }

    void OnVolumeChanged(float value)
    {
        if (settingsManager == null) return;

        // Step 3 gives 0.3.
        float normalizedValue = value / maxStep;

        switch (volumeType)
        {
            case VolumeType.Master:
                settingsManager.SetMasterVolume(normalizedValue);
                break;
            case VolumeType.Music:
                settingsManager.SetMusicVolume(normalizedValue);
                break;
            case VolumeType.SFX:
                settingsManager.SetSFXVolume(normalizedValue);
                if (sfx_ui_slider)
                {
                    settingsManager.SetUIVolume(normalizedValue);
                }

                // Raised on every SFX change.
                PlayVolumeChangedSound();
                break;
            case VolumeType.UI:
                settingsManager.SetUIVolume(normalizedValue);
                break;
        }
    }

    private void ApplyColorsFromPalette()
    {
        ColorPaletteManager colorManager = ServiceLocator.Get<ColorPaletteManager>();
        if (colorManager == null)
        {
            Debug.LogWarning("ColorPaletteManager not available, using default colors");
            return;
        }

        var colors = slider.colors;
        colors.normalColor = colorManager.GetColor(UIColorKey.ButtonNormal);
        colors.highlightedColor = colorManager.GetColor(UIColorKey.ButtonHover);
        colors.pressedColor = colorManager.GetColor(UIColorKey.ButtonClick);
        colors.disabledColor = colorManager.GetColor(UIColorKey.ButtonDisabled);
        // No selected colour is set here, unlike for buttons.
        slider.colors = colors;
    }
    private void PlayVolumeChangedSound()
    {
        EventBus.TriggerVolumeChanged();
    }
}
