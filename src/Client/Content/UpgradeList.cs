/*
 * Asset holding the configured upgrades. Initialize builds runtime clones whose costs are read
 * from PlayerPrefs, SaveToPrefs writes those costs back, and ResetToOrigin restores the configured
 * costs and saves them. Initialize must run first, because the other two read Upgrades.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Client.Content
{
    [CreateAssetMenu(fileName = "UpgradeList", menuName = "Content/UpgradeList")]
    public class UpgradeList : ScriptableObject
    {
        [SerializeField] private List<RuntimeUpgradeData> upgrades = new List<RuntimeUpgradeData>();
        /// <summary>
        /// Runtime copies of the configured upgrades, so buying never changes the asset.
        /// </summary>
        [System.NonSerialized] public List<RuntimeUpgradeData> Upgrades;

        public void Initialize()
        {
            Upgrades = new List<RuntimeUpgradeData>();
            foreach (var upgrade in upgrades)
            {
                var copy = upgrade.Clone();
                // The key depends only on the type, so two entries of the same type read and write
                // one shared saved cost.
                copy.cost = PlayerPrefs.GetInt(CostKey(copy.type), upgrade.cost);
                Upgrades.Add(copy);
            }
        }

        public void SaveToPrefs()
        {
            foreach (var upgrade in Upgrades)
            {
                PlayerPrefs.SetInt(CostKey(upgrade.type), upgrade.cost);
            }
            PlayerPrefs.Save();
        }

        public void ResetToOrigin()
        {
            for (int i = 0; i < Upgrades.Count; i++)
            {
                // Relies on Upgrades matching upgrades index for index, which holds because
                // Initialize adds one clone per entry in order.
                Upgrades[i].cost = upgrades[i].cost;
            }
            SaveToPrefs();
        }

        /// <summary>
        /// For UpgradeType.Timer this gives "UpgradeCost_Timer".
        /// </summary>
        private static string CostKey(UpgradeType type) => "UpgradeCost_" + type;
    }
}
