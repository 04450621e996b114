/*
 * Gives a Toggle the same palette colours and hover and click events as UIButton. Colours are set
 * once on Awake from the shared palette. Pointer events raise EventBus hover and click only while
 * the toggle is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(Toggle))]
public class UIToggle : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    private Toggle toggle;

    private void Awake()
    {
        toggle = GetComponent<Toggle>();

        ApplyColorsFromPalette();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (toggle.interactable)
        {
            EventBus.TriggerButtonHover();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (toggle.interactable)
        {
            // Only the event is raised here; the Toggle flips its own value.
            EventBus.TriggerButtonClick();
        }
    }

    private void ApplyColorsFromPalette()
    {
        ColorPaletteManager colorManager = ServiceLocator.Get<ColorPaletteManager>();
        if (colorManager == null)
        {
            // With no palette manager, the editor colours remain.
            Debug.LogWarning("ColorPaletteManager not available, using default colors");
            return;
        }

        var colors = toggle.colors;
        colors.normalColor = colorManager.GetColor(UIColorKey.ButtonNormal);
        colors.highlightedColor = colorManager.GetColor(UIColorKey.ButtonHover);
        colors.pressedColor = colorManager.GetColor(UIColorKey.ButtonClick);
        colors.disabledColor = colorManager.GetColor(UIColorKey.ButtonDisabled);
        // Selected reuses the hover colour, as in UIButton.
        colors.selectedColor = colorManager.GetColor(UIColorKey.ButtonHover);
        toggle.colors = colors;
    }
}
