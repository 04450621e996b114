/*
 * Holds the player's persistent upgrade state. A runtime copy of the GameData asset is edited and
 * written to player prefs under the "Upgrade_" prefix, while the asset itself stays the baseline
 * for reset and comparison. Initialize has to run first, because the other methods read the fields
 * it sets.
 */
using UnityEngine;

namespace Client
{
    public class ProgressManager : MonoBehaviour
    {
        [System.NonSerialized] public RuntimeGameData gameConfig; // Stores runtime copy
        private GameData originalConfig; // Keep reference to original
        [System.NonSerialized] public UpgradeList upgradeListConfig;
        public int coins;

        /// <summary>
        /// Reads the asset, not the runtime copy, so upgrades applied to gameConfig do not change
        /// this value.
        /// </summary>
        public float GetIterationTime => originalConfig.iterationTime;

        public void Initialize(GameData data, UpgradeList upList)
        {
            originalConfig = data;

            // Create runtime copy
            if (originalConfig != null)
            {
                // Edits go to the copy, so the asset keeps the baseline that ResetProgress and
                // IsNewGameData compare against.
                gameConfig = originalConfig.CreateRuntimeCopy();
            }
            else
            {
                Debug.LogError("[ProgressManager] OriginalConfig is null!");
            }

            // Load saved progress onto runtime copy
            gameConfig.LoadFromPrefs(originalConfig, "Upgrade_");

            upgradeListConfig = upList;
            upgradeListConfig.Initialize();
        }

        public bool IsNewGameData()
        {
            return gameConfig.IsOriginal(originalConfig);
        }

        public void ResetProgress()
        {
            // Reset runtime copy to original values
            gameConfig.ResetToOrigin(originalConfig);
            gameConfig.SaveToPrefs("Upgrade_");

            // Reset upgrades
            upgradeListConfig.ResetToOrigin();
        }

        public void SaveProgress()
        {
            // Save runtime copy state
            gameConfig.SaveToPrefs("Upgrade_");
            upgradeListConfig.SaveToPrefs();
        }

        public void OnGameOver(int score)
        {
            // The score earned this run becomes coins, and the save follows at once.
            gameConfig.coins += score;
            SaveProgress();
        }

        public void ApplyUpgrade(RuntimeUpgradeData upgrade)
        {
            if (gameConfig == null)
            {
                return;
            }

            switch (upgrade.type)
            {
                case UpgradeType.Timer:
                    gameConfig.timerMultiplier += upgrade.value;
                    break;
                case UpgradeType.EnemyShootsAmount:
                    // The integer stats cast the float value, which truncates toward zero, so an
                    // upgrade value of 1.9 adds 1.
                    gameConfig.enemyShootCharges += (int)upgrade.value;
                    break;
                case UpgradeType.GirlRadius:
                    gameConfig.girlRadius += upgrade.value;
                    break;
                case UpgradeType.IterCost:
                    gameConfig.iterCost += (int)upgrade.value;
                    break;
                case UpgradeType.FearProgress:
                    gameConfig.fearProgress += (int)upgrade.value;
                    break;
            }

            // The cost is taken before UpCost runs, so the player pays the price as it stood
            // before the increase.
            gameConfig.coins -= upgrade.cost;
            upgrade.UpCost();

            SaveProgress();
        }
    }
}
