/*
 * Runs the upgrade shop. On Start it reads the upgrade list and coin count from ProgressManager,
 * shows up to three randomly picked upgrades as toggles, and preselects the first affordable one.
 * Picking a toggle records its upgrade, and the apply button hands that upgrade to ProgressManager
 * and starts the game. When nothing shown is affordable, apply is disabled and the restart button
 * is shown instead.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Transform buttonContainer;
    [SerializeField] private GameObject upgradePrefab;
    private UpgradeList upList;
    private List<RuntimeUpgradeData> availableUpgrades;

    [SerializeField] private Button applyButton;
    [SerializeField] private Button restartButton;
    [SerializeField] private TMP_Text coinsText;

    private ProgressManager progressManager;
    private RuntimeUpgradeData selectedUpgrade;
    /// <summary>
    /// Holds the current offer's toggles in the same order as the upgrades array given to
    /// ShowUpgrades. The preselection relies on that order.
    /// </summary>
    private List<Toggle> currentToggles = new List<Toggle>();
    private int coins;
    /// <summary>
    /// Set by ShowUpgrades when any shown upgrade is affordable. Start reads it right after, so
    /// ShowRandomUpgrades must run first.
    /// </summary>
    bool canBuy = false;


    private void Start()
    {
        progressManager = ServiceLocator.Get<ProgressManager>();

        availableUpgrades = progressManager.upgradeListConfig.Upgrades;

        if (applyButton != null)
            applyButton.onClick.AddListener(ApplySelectedUpgrade);
        if (restartButton != null)
            restartButton.onClick.AddListener(SceneLoader.StartGame);
        SubscribeDependencies();

        // Coins must be read before ShowRandomUpgrades, since each toggle's cost is checked
        // against this value.
        coins = progressManager.gameConfig.coins;
        coinsText.text = coins.ToString();
        ShowRandomUpgrades();
        if (canBuy)
        {
            applyButton.interactable = true;
            restartButton.gameObject.SetActive(false);
        }
        else
        {
            applyButton.interactable = false;
            restartButton.gameObject.SetActive(true);
        }


    }

    private void SubscribeDependencies()
    {
    }

    private void UnsubscribeDependencies()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        
        // After a click on the panel, re-selects the toggle that is on, so it stays the focused
        // one.
        if (currentToggles.Count > 0)
        {
            foreach (var toggle in currentToggles)
            {
                if (toggle.isOn)
                {
                    toggle.Select();
                    break;
                }
            }
        }
    }

    private void ShowRandomUpgrades()
    {
        var randomUpgrades = GetRandomUpgrades(3);
        ShowUpgrades(randomUpgrades);
    }

    private RuntimeUpgradeData[] GetRandomUpgrades(int count)
    {
        // Shuffles a copy, so the configured list keeps its order.
        var shuffled = new List<RuntimeUpgradeData>(availableUpgrades);

        // Fisher–Yates shuffle: slot i swaps with a random slot from i to the end, since Range
        // with ints excludes the max. With 5 upgrades, slot 0 draws from 0 to 4 and slot 4 only
        // from 4.
        for (int i = 0; i < shuffled.Count; i++)
        {
            RuntimeUpgradeData temp = shuffled[i];
            int randomIndex = Random.Range(i, shuffled.Count);
            shuffled[i] = shuffled[randomIndex];
            shuffled[randomIndex] = temp;
        }

        // If fewer upgrades exist than asked for, all are returned: 2 available with count 3 gives
        // 2.
        var count_result = Mathf.Min(count, shuffled.Count);
        return shuffled.GetRange(0, count_result).ToArray();
    }

    public void ShowUpgrades(RuntimeUpgradeData[] upgrades)
    {
        if (buttonContainer == null)
        {
            Debug.LogError("[UpgradePanel] Button container is not assigned!");
            return;
        }
        if (upgradePrefab == null)
        {
            Debug.LogError("[UpgradePanel] upgradePrefab is not assigned!");
            return;
        }

        // Returning here keeps any earlier toggles and leaves canBuy unchanged.
        if (upgrades == null || upgrades.Length == 0)
        {
            Debug.LogWarning("[UpgradePanel] No upgrades to show!");
            return;
        }


        // Removes a previous offer's toggles. Destroy takes effect at the end of the frame.
        foreach (var toggle in currentToggles)
        {
            Destroy(toggle.gameObject);
        }
        currentToggles.Clear();

        selectedUpgrade = null;

        // Null if the container has no ToggleGroup, and then the toggles are not grouped.
        var toggleGroup = buttonContainer.GetComponent<ToggleGroup>();
        foreach (var upgrade in upgrades)
        {
            var icon = Instantiate(upgradePrefab, buttonContainer);
            var upgradeToggle = icon.GetComponent<UpgradeToggle>();

            upgradeToggle.SetToggleGroup(toggleGroup);
            upgradeToggle.SetContent(upgrade);
            // Disables the toggles the player can't afford.
            upgradeToggle.CheckCost(coins, upgrade.cost);

            // Each listener holds its own upgrade, since upgrade is a fresh variable on each pass.
            upgradeToggle.toggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    OnUpgradeSelected(upgrade);
                }
            });

            currentToggles.Add(upgradeToggle.toggle);
            if (coins >= upgrade.cost) canBuy = true;
        }

        if (currentToggles.Count > 0)
        {
            // Clearing every toggle first means none starts on. The listeners see false and ignore
            // it.
            currentToggles.ForEach(t => t.isOn = false);

            var firstInteractable = currentToggles.Find(t => t.interactable);
            if (firstInteractable != null)
            {
                firstInteractable.isOn = true;
                firstInteractable.Select();
                // A toggle's index matches its upgrade's index, because both were filled in the
                // same loop.
                selectedUpgrade = upgrades[currentToggles.IndexOf(firstInteractable)];
            }
            else
            {
                    selectedUpgrade = null;
            }
        }

        gameObject.SetActive(true);

    }

    private void OnUpgradeSelected(RuntimeUpgradeData upgrade)
    {
        selectedUpgrade = upgrade;
    }

    /// <summary>
    /// A selection comes only from the preselection or OnUpgradeSelected. Turning a toggle off does
    /// not clear it.
    /// </summary>
    private void ApplySelectedUpgrade()
    {
        if (selectedUpgrade != null)
        {
            progressManager.ApplyUpgrade(selectedUpgrade);
            ClosePanel();
            SceneLoader.StartGame();
        }
        else
        {
            Debug.LogWarning("[UpgradePanel] No upgrade selected!");
        }
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
