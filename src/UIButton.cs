/*
 * Wraps a Button. On Awake it colours the button from the shared palette and points a
 * LocalizedText on its child label at a key chosen from the button's action. Hover and click raise
 * EventBus events only while the button is interactable, and a click then runs the scene or music
 * action set in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(Button))]
public class UIButton : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    [Header("Button Settings")]
    [SerializeField] private ButtonAction action = ButtonAction.None;

    [Header("Localization")]
    [SerializeField] private string customLocalizationKey;

    private Button button;
    private TMP_Text text;

    private void Awake()
    {
        button = GetComponent<Button>();
        // Takes the first TMP_Text on this object or its children. With none found, label setup is
        // skipped.
        text = GetComponentInChildren<TMP_Text>();

        ApplyColorsFromPalette();
        SetupLocalizedText();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (button.interactable)
        {
            EventBus.TriggerButtonHover();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The interactable check keeps a disabled button from raising the event or running its
        // action.
        if (button.interactable)
        {
            EventBus.TriggerButtonClick();
            ExecuteAction();
        }
    }

    private void ExecuteAction()
    {
        // None, and any value not listed, does nothing.
        switch (action)
        {
            case ButtonAction.StartGame:
                SceneLoader.StartGame();
                break;
            case ButtonAction.OpenMainMenu:
                SceneLoader.OpenMenu();
                break;
            case ButtonAction.Quit:
                SceneLoader.Quit();
                break;
            case ButtonAction.NextTrack:
                ServiceLocator.Get<MusicAudioManager>().NextPlaylistTrack(0.5f);
                break;
        }
    }

    private void ApplyColorsFromPalette()
    {
        ColorPaletteManager colorManager = ServiceLocator.Get<ColorPaletteManager>();
        // Without the palette manager, the colours set on the Button in the editor stay.
        if (colorManager == null)
        {
            Debug.LogWarning("ColorPaletteManager not available, using default colors");
            return;
        }

        // ColorBlock is a struct, so a copy is edited and then written back whole.
        var colors = button.colors;
        colors.normalColor = colorManager.GetColor(UIColorKey.ButtonNormal);
        colors.highlightedColor = colorManager.GetColor(UIColorKey.ButtonHover);
        colors.pressedColor = colorManager.GetColor(UIColorKey.ButtonClick);
        colors.disabledColor = colorManager.GetColor(UIColorKey.ButtonDisabled);
        // Selected uses the hover colour, so a button that keeps focus after a click looks
        // hovered.
        colors.selectedColor = colorManager.GetColor(UIColorKey.ButtonHover);
        button.colors = colors;
    }

    /// <summary>
    /// Lets code change the label after Awake. The key only takes effect while action is None,
    /// because any other action picks its own key.
    /// </summary>
    public void SetLocalizationKey(string key)
    {
        customLocalizationKey = key;
        SetupLocalizedText();
    }

    private void SetupLocalizedText()
    {
        if (text == null) return;

        LocalizedText localizedText = text.GetComponent<LocalizedText>();
        if (localizedText == null)
        {
            // Adds the LocalizedText on first use, so the label need not carry one.
            localizedText = text.gameObject.AddComponent<LocalizedText>();
        }

        string localizationKey;

        // A custom key applies only to a button with no action. An action's own key always wins.
        if (action == ButtonAction.None && !string.IsNullOrEmpty(customLocalizationKey))
        {
            localizationKey = customLocalizationKey;
        }
        else
        {
            localizationKey = action switch
            {
                ButtonAction.StartGame => "UI_play",
                ButtonAction.OpenMainMenu => "UI_menu",
                ButtonAction.Quit => "UI_exit",
                ButtonAction.NextTrack => "UI_nexttrack",
                _ => ""
            };
        }

        // An empty key, from None with no custom key, leaves the label's text as it was.
        if (!string.IsNullOrEmpty(localizationKey))
        {
            localizedText.SetKey(localizationKey);
        }
    }
}
