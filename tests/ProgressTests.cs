/*
 * Checks saving and upgrading of game progress. GameData holds the starting values, and
 * UpgradeList holds five upgrades, each with a cost and a cost step. RuntimeGameData is the
 * changeable copy, saved to and loaded from PlayerPrefs under the "Upgrade_" prefix. Values turns
 * every public field into a double keyed by name so whole states compare at once, and Host.Reset
 * between phases shows what outlives a restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class ProgressTests : Rig
{
    private readonly GameData data = ScriptableObject.CreateInstance<GameData>();
    private readonly UpgradeList list = ScriptableObject.CreateInstance<UpgradeList>();

    /// <summary>
    /// The RuntimeGameData field that each upgrade type raises by its value.
    /// </summary>
    private static readonly Dictionary<UpgradeType, string> Raises = new Dictionary<UpgradeType, string>
    {
        [UpgradeType.Timer] = "timerMultiplier",
        [UpgradeType.EnemyShootsAmount] = "enemyShootCharges",
        [UpgradeType.GirlRadius] = "girlRadius",
        [UpgradeType.IterCost] = "iterCost",
        [UpgradeType.FearProgress] = "fearProgress",
    };

    public ProgressTests()
    {
        // Enough coins to buy all five upgrades once: 3 + 5 + 7 + 11 + 13 = 39, leaving 61.
        data.coins = 100;
        Set(list, "upgrades", new List<RuntimeUpgradeData>
        {
            new RuntimeUpgradeData { type = UpgradeType.Timer, value = 0.5f, cost = 3, costStep = 1 },
            new RuntimeUpgradeData { type = UpgradeType.EnemyShootsAmount, value = 2f, cost = 5, costStep = 2 },
            new RuntimeUpgradeData { type = UpgradeType.GirlRadius, value = 1.5f, cost = 7, costStep = 3 },
            new RuntimeUpgradeData { type = UpgradeType.IterCost, value = 3f, cost = 11, costStep = 4 },
            new RuntimeUpgradeData { type = UpgradeType.FearProgress, value = 4f, cost = 13, costStep = 5 },
        });
    }

    private static Dictionary<string, double> Values(RuntimeGameData d) =>
        typeof(RuntimeGameData).GetFields().ToDictionary(f => f.Name, f => Convert.ToDouble(f.GetValue(d)));

    /// <summary>The progress service as the game starts it, on what is saved.</summary>
    private ProgressManager Progress()
    {
        ProgressManager progress = null;
        Host.Build(() => progress = new GameObject("Progress").AddComponent<ProgressManager>());
        progress.Initialize(data, list);
        return progress;
    }

    private int[] Costs(ProgressManager progress) => progress.upgradeListConfig.Upgrades.Select(u => u.cost).ToArray();

    [Fact]
    public void GameDataIsSavedForALaterRunResetAndOriginalOnlyWhileEveryFieldIs()
    {
        // With nothing saved yet, loading falls back to the GameData values.
        RuntimeGameData copy = data.CreateRuntimeCopy(), loaded = new RuntimeGameData();
        loaded.LoadFromPrefs(data, "Upgrade_");
        Assert.True(loaded.IsOriginal(data));

        foreach (FieldInfo f in typeof(RuntimeGameData).GetFields())
        {
            RuntimeGameData changed = data.CreateRuntimeCopy();
            // Adds 1.5 to one field; Convert.ChangeType rounds integer fields half to even, so 100
            // coins become 102 and no field stays unchanged. IsOriginal turning false for each
            // field on its own shows that it compares every field.
            f.SetValue(changed, Convert.ChangeType(Convert.ToDouble(f.GetValue(changed)) + 1.5, f.FieldType));
            Assert.False(changed.IsOriginal(data), f.Name);
            f.SetValue(copy, f.GetValue(changed));
        }
        // The copy now differs in every field; after Host.Reset the loaded values match it field
        // by field, so all of them were saved.
        copy.SaveToPrefs("Upgrade_");
        Host.Reset();
        loaded = new RuntimeGameData();
        loaded.LoadFromPrefs(data, "Upgrade_");
        Assert.Equal(Values(copy), Values(loaded));

        copy.ResetToOrigin(data);
        Assert.True(copy.IsOriginal(data));
    }

    [Fact]
    public void EachUpgradeRaisesItsFieldChargesItsCostRaisesTheNextCostAndIsKeptUntilReset()
    {
        ProgressManager progress = Progress();
        foreach (RuntimeUpgradeData upgrade in progress.upgradeListConfig.Upgrades)
        {
            // Expected state after the purchase: the upgrade's field up by its value and coins
            // down by its current cost, with every other field unchanged.
            Dictionary<string, double> expected = Values(progress.gameConfig);
            expected[Raises[upgrade.type]] += upgrade.value;
            expected["coins"] -= upgrade.cost;
            int next = upgrade.cost + upgrade.costStep;

            progress.ApplyUpgrade(upgrade);

            Assert.Equal(expected, Values(progress.gameConfig));
            // ApplyUpgrade raises the cost on the same object by costStep.
            Assert.Equal(next, upgrade.cost);
        }
        Dictionary<string, double> bought = Values(progress.gameConfig);

        Host.Reset();
        progress = Progress();
        Assert.Equal(bought, Values(progress.gameConfig));
        // The raised costs are saved too: 3 + 1, 5 + 2, 7 + 3, 11 + 4 and 13 + 5.
        Assert.Equal(new[] { 4, 7, 10, 15, 18 }, Costs(progress));
        Assert.False(progress.IsNewGameData());

        // ResetProgress clears what was saved, so the next start sees new data and the listed
        // costs again.
        progress.ResetProgress();
        Host.Reset();
        progress = Progress();
        Assert.True(progress.IsNewGameData());
        Assert.Equal(new[] { 3, 5, 7, 11, 13 }, Costs(progress));
    }
}
