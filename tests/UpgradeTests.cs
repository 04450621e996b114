/*
 * Checks the upgrade scene. OpenUpgrades saves a coin count, restarts and opens the scene. The
 * tests match each generated toggle to its upgrade by icon sprite, then buy or restart, and check
 * coins and costs across another restart.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Client.SceneManagment;

public class UpgradeTests : GameTest
{
    private void OpenUpgrades(int coins)
    {
        PlayerPrefs.SetInt("Upgrade_coins", coins);
        PlayerPrefs.Save();
        Restart();
        SceneLoader.OpenUpgradeScene();
        Run("frames 2");
    }

    [Fact]
    public void AffordableUpgradesAreOfferedTheFirstSelectedAndApplyBuysItSavesAndStartsANewGame()
    {
        OpenUpgrades(4);
        var toggles = Host.FindAll("UpgradeToggle(Clone)").Select(t => t.GetComponent<Toggle>()).ToList();
        Assert.Equal(3, toggles.Count);
        var offered = toggles.Select(t => Service<ProgressManager>().upgradeListConfig.Upgrades
            .First(u => u.icon == t.transform.Find("Icon").GetComponent<Image>().sprite)).ToList();
        // A toggle is interactable exactly when its upgrade costs no more than the 4 coins held.
        for (int i = 0; i < 3; i++) Assert.Equal(offered[i].cost <= 4, toggles[i].interactable);
        // The first affordable toggle starts selected and is the only one on; while something is
        // affordable, no restart button exists.
        int first = toggles.FindIndex(t => t.interactable);
        Assert.True(toggles[first].isOn);
        Assert.Single(toggles, t => t.isOn);
        Assert.Null(Find("RestartButton"));

        RuntimeUpgradeData bought = offered[first];
        // The cost is read before buying, because applying raises it by costStep on the same
        // object.
        int cost = bought.cost;
        Run("click ApplyButton", "frames 1");
        Assert.Equal("Game", Host.ActiveScene);
        Assert.Equal(4 - cost, Service<ProgressManager>().gameConfig.coins);
        Assert.Equal(cost + bought.costStep, bought.cost);

        // Coins and the raised cost survive a restart, and the data no longer counts as new.
        Restart();
        Assert.Equal(4 - cost, Service<ProgressManager>().gameConfig.coins);
        Assert.False(Service<ProgressManager>().IsNewGameData());
        Assert.Equal(bought.cost, Service<ProgressManager>().upgradeListConfig.Upgrades.First(u => u.type == bought.type).cost);
    }

    [Fact]
    public void WithNothingAffordableRestartIsShownInstead()
    {
        OpenUpgrades(0);
        // With no coins, Apply cannot be pressed; the restart button appears instead and leads
        // back to the game.
        Assert.False(Find("ApplyButton").GetComponent<Button>().interactable);
        Run("click RestartButton", "frames 1");
        Assert.Equal("Game", Host.ActiveScene);
    }
}
