/*
 * Holds a mutable copy of six gameplay values taken from a GameData asset and stores them in
 * PlayerPrefs under a prefix the caller gives. Fields are filled by LoadFromPrefs and written back
 * by SaveToPrefs under the same keys. IsOriginal and ResetToOrigin both measure against the
 * GameData passed in.
 */
using UnityEngine;

namespace Client.Content
{
    /// <summary>
    /// Runtime copy of GameData that upgrades change and that is saved to PlayerPrefs.
    /// </summary>
    [System.Serializable]
    public class RuntimeGameData
    {
        public int coins;
        public float timerMultiplier;
        public int enemyShootCharges;
        public float girlRadius;
        public int iterCost;
        public int fearProgress;

        /// <summary>
        /// Keys are prefix plus field name, e.g. "Upgrade_coins"; missing keys keep the original's
        /// value.
        /// </summary>
        public void LoadFromPrefs(GameData original, string prefix)
        {
            // nameof yields the field name as written, so renaming a field changes its key, and
            // existing saves then fall back to the original value.
            coins = PlayerPrefs.GetInt(prefix + nameof(coins), original.coins);
            timerMultiplier = PlayerPrefs.GetFloat(prefix + nameof(timerMultiplier), original.timerMultiplier);
            enemyShootCharges = PlayerPrefs.GetInt(prefix + nameof(enemyShootCharges), original.enemyShootCharges);
            girlRadius = PlayerPrefs.GetFloat(prefix + nameof(girlRadius), original.girlRadius);
            iterCost = PlayerPrefs.GetInt(prefix + nameof(iterCost), original.iterCost);
            fearProgress = PlayerPrefs.GetInt(prefix + nameof(fearProgress), original.fearProgress);
        }

        /// <summary>
        /// Pass the same prefix used for loading, or the next load misses these keys and takes the
        /// original values instead.
        /// </summary>
        public void SaveToPrefs(string prefix)
        {
            PlayerPrefs.SetInt(prefix + nameof(coins), coins);
            PlayerPrefs.SetFloat(prefix + nameof(timerMultiplier), timerMultiplier);
            PlayerPrefs.SetInt(prefix + nameof(enemyShootCharges), enemyShootCharges);
            PlayerPrefs.SetFloat(prefix + nameof(girlRadius), girlRadius);
            PlayerPrefs.SetInt(prefix + nameof(iterCost), iterCost);
            PlayerPrefs.SetInt(prefix + nameof(fearProgress), fearProgress);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Floats are compared with exact equality, so any difference in timerMultiplier or
        /// girlRadius, however small, makes this false.
        /// </summary>
        public bool IsOriginal(GameData original)
        {
            return coins == original.coins &&
                   timerMultiplier == original.timerMultiplier &&
                   enemyShootCharges == original.enemyShootCharges &&
                   girlRadius == original.girlRadius &&
                   iterCost == original.iterCost &&
                   fearProgress == original.fearProgress;
        }

        /// <summary>
        /// Changes memory only; call SaveToPrefs afterwards to make the reset outlast a restart.
        /// </summary>
        public void ResetToOrigin(GameData original)
        {
            coins = original.coins;
            timerMultiplier = original.timerMultiplier;
            enemyShootCharges = original.enemyShootCharges;
            girlRadius = original.girlRadius;
            iterCost = original.iterCost;
            fearProgress = original.fearProgress;
        }
    }
}
