/*
 * Lists the upgrade kinds and a serializable upgrade entry whose cost grows by costStep per call
 * to UpCost and which can be cloned.
 */
using UnityEngine;

namespace Client.Content
{
    public enum UpgradeType
    {
        Timer,
        EnemyShootsAmount,
        GirlRadius,
        IterCost,
        FearProgress
    }

    [System.Serializable]
    public class RuntimeUpgradeData
    {
        public UpgradeType type;
        public float value;
        public int cost;
        /// <summary>
        /// Added to cost each time the upgrade is bought.
        /// </summary>
        public int costStep;
        public Sprite icon;
        public string descriptionKey;

        public void UpCost()
        {
            cost += costStep;
        }

        public RuntimeUpgradeData Clone()
        {
            // MemberwiseClone copies the fields shallowly, so a clone shares the icon sprite and
            // description string but holds its own cost.
            return (RuntimeUpgradeData)MemberwiseClone();
        }
    }
}
