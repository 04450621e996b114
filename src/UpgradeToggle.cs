/*
 * Shows one upgrade offer on a toggle. SetContent fills the icon, localized description, value and
 * cost from the upgrade data. SetToggleGroup and CheckCost set the grouping and whether the toggle
 * can be picked. Each display field is skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeToggle : MonoBehaviour
{
    /// <summary>
    /// Public so the panel can add listeners and read its state. It must be assigned, since the
    /// group and cost methods use it without a check.
    /// </summary>
    public Toggle toggle;
    [SerializeField] private Image iconImage;
    [SerializeField] private TMP_Text valueText;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private TMP_Text descriptionText;
    private LocalizedText localizedDescription;

    public void SetContent(RuntimeUpgradeData config)
    {
        SetIcon(config.icon);
        SetDescriptionTextKey(config.descriptionKey);
        SetValueText(config.value);
        SetCostText(config.cost);
    }

    private void SetIcon(Sprite sprite)
    {
        if (iconImage != null)
            iconImage.sprite = sprite;
    }

    private void SetDescriptionTextKey(string key)
    {
        if (descriptionText == null) return;

        localizedDescription = descriptionText.GetComponent<LocalizedText>();
        if (localizedDescription == null)
        {
            // Adds the LocalizedText on first use, so the description label needs none in the
            // prefab.
            localizedDescription = descriptionText.gameObject.AddComponent<LocalizedText>();
        }

        localizedDescription.SetKey(key);
    }

    private void SetValueText(float value)
    {
        if (valueText != null)
            valueText.text = $"+{value}";
    }
    
    private void SetCostText(int value)
    {
        if (costText != null)
            costText.text = $"{value}";
    }
    public void SetToggleGroup(ToggleGroup toggleGroup)
    {
        toggle.group = toggleGroup;
    }

    public void CheckCost(int coins, int cost)
    {
        // The toggle stays usable when coins equal or exceed the cost: 10 coins against a cost of
        // 10 stays interactable.
        if(coins < cost)
        {
            toggle.interactable = false;
        }
        else
        {
            toggle.interactable = true;
        }
    }
}
