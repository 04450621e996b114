/*
 * Fills a dropdown with two languages, selects the current one from LocalizationManager and
 * switches language when the user picks another. It also tints the dropdown from the color
 * palette. Without a LocalizationManager it logs an error and does neither the setup nor the
 * tinting.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageDropdown : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown dropdown;
    private LocalizationManager localizationManager;

    private void Start()
    {
        localizationManager = ServiceLocator.Get<LocalizationManager>();
        if (localizationManager == null)
        {
            Debug.LogError("[LanguageDropdown] LocalizationManager not found");
            return;
        }

        SetupDropdown();
        ApplyColorsFromPalette(); 
    }

    private void SetupDropdown()
    {
        dropdown.ClearOptions();

        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        // The option order is tied to OnLanguageChanged: index 0 is English and any other index is
        // Russian.
        options.Add(new TMP_Dropdown.OptionData("English"));
        options.Add(new TMP_Dropdown.OptionData("Русский"));
        dropdown.AddOptions(options);

        bool isRussian = localizationManager.IsRussian();
        dropdown.value = isRussian ? 1 : 0;
        dropdown.RefreshShownValue();

        // The listener is added after the initial value is set, so showing the saved language does
        // not itself call SetEnglish or SetRussian.
        dropdown.onValueChanged.AddListener(OnLanguageChanged);
    }

    private void OnLanguageChanged(int index)
    {
        if (index == 0)
            localizationManager.SetEnglish();
        else
            localizationManager.SetRussian();
    }

    private void ApplyColorsFromPalette()
    {
        ColorPaletteManager palette = ServiceLocator.Get<ColorPaletteManager>();
        if (palette == null)
        {
            Debug.LogWarning("ColorPaletteManager not available, using default colors");
            return;
        }

        // ColorBlock is a struct, so it is edited as a copy and then assigned back.
        ColorBlock colors = dropdown.colors;
        colors.normalColor = palette.GetColor(UIColorKey.ButtonNormal);
        colors.highlightedColor = palette.GetColor(UIColorKey.ButtonHover);
        colors.pressedColor = palette.GetColor(UIColorKey.ButtonClick);
        colors.disabledColor = palette.GetColor(UIColorKey.ButtonDisabled);
        dropdown.colors = colors;
    }
}
