/*
 * Drives the garage through host commands (clicks, arrow keys, mouse drags) and checks the printed
 * screen, PlayerPrefs and CarSelectNew's objects. Each test first opens the garage with a chosen
 * coin balance. Progress is kept under per-car keys such as "auto 1Engine Level", so a test can
 * read a car's level or unlock state straight from PlayerPrefs.
 */
using UnityEngine;
using Xunit;

/// <summary>The garage: browse, unlock, upgrade, saved progress, play (job 4).</summary>
public class GarageTests : GameTest
{
	/// <summary>
	/// The balance is written to PlayerPrefs and then pushed into EnergySystem with updateCoins, so
	/// the money label and the garage's cost checks use it. The two-second wait lets the garage
	/// scene finish opening before the test clicks.
	/// </summary>
	void OpenGarage(int money)
	{
		PlayerPrefs.SetInt("Money", money);
		Wait(0.05f);
		EnergySystem.energy.updateCoins();
		Do("click MainMenuCentral ShowGarage");
		Wait(2);
	}

	/// <summary>
	/// On the first car the sliders read durability 60 and engine 35 of 160, the next engine level
	/// costs 100, and the left arrow is inert. The right arrow moves to the second car, which costs
	/// 700 to unlock, and carsContainer ends at x = 100.
	/// </summary>
	[Fact]
	public void GarageShowsTheCarsStatsAndPlaysWithOneEnergy()
	{
		OpenGarage(100);
		string screen = Screen();
		Assert.Contains("CarSelectNew/durabilitySlider: slider 60/160", screen);
		Assert.Contains("CarSelectNew/upgradedEngineSlider: slider 35/160", screen);
		Assert.Contains("CarSelectNew/engineCostLabel: text \"100\"", screen);
		Assert.Contains("CarSelectNew/leftArrow: button not interactable", screen);

		Do("key RightArrow");
		Wait(2);
		Assert.Contains("CarSelectNew/unlockCostLabel: text \"700\"", Screen());
		Assert.Equal(100, Find<CarSelectNew>().carsContainer.position.x, 0);
		// This returns to the first car, so PlayGame saves car index 0 and its durability of 60.
		Do("click CarSelectNew LeftCar");

		Do("click CarSelectNew PlayGame");
		// Starting a game loads scene 4 and spends one energy, leaving 9 in CurrentEnergy.
		Assert.StartsWith("scene 4 New Game", Screen());
		Assert.Equal(9, PlayerPrefs.GetInt("CurrentEnergy"));
		Assert.Equal(0, PlayerPrefs.GetInt("Current Car"));
		Assert.Equal(60, PlayerPrefs.GetInt("Durability"));
	}

	/// <summary>
	/// With 100 coins against the second car's 700, the unlock opens the not-enough-money window
	/// and writes nothing. With 800 coins the unlock succeeds: 800 − 700 leaves 100 on the label,
	/// totalAutosUnlocked becomes 1, a Flurry event is printed, and the upgrade buttons appear.
	/// </summary>
	[Fact]
	public void UnlockingTakesCoinsOrShowsTheNotEnoughMoneyWindow()
	{
		OpenGarage(100);
		Do("click CarSelectNew RightCar");
		Do("click CarSelectNew UnlockAuto");
		Assert.Contains("NotEnoughMoney/Window", Screen());
		Assert.Equal(0, PlayerPrefs.GetInt("auto 2Is Unlocked"));
		Do("click NotEnoughMoney HideNotEnoughMoneyWindow");

		PlayerPrefs.SetInt("Money", 800);
		EnergySystem.energy.updateCoins();
		Do("click CarSelectNew UnlockAuto");
		Assert.DoesNotContain("NotEnoughMoney/Window", Screen());
		Assert.Contains("EnergySystem/moneyLabel: text \"100\"", Screen());
		Assert.Equal(1, PlayerPrefs.GetInt("auto 2Is Unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("totalAutosUnlocked"));
		Assert.Contains("[Flurry] Unlock Auto 2", Out.ToString());
		Assert.True(Find<CarSelectNew>().upgradeButtonsPanel.activeSelf);
	}

	/// <summary>
	/// Starting from 2000 coins, the first engine upgrade and one upgrade-all each cost 100, and
	/// the next two engine upgrades cost 700 together (1800 → 1100). A further click at engine
	/// level 4 charges nothing.
	/// </summary>
	[Fact]
	public void UpgradesChargeTheLevelsCostStopAtTheTopAndAreSavedPerCar()
	{
		OpenGarage(2000);
		Do("click CarSelectNew UpgradeEngine");
		Assert.Equal(1900, PlayerPrefs.GetInt("Money"));
		Do("click CarSelectNew UpgradeAllStats");
		Assert.Equal(1800, PlayerPrefs.GetInt("Money"));
		Do("click CarSelectNew UpgradeEngine");
		Do("click CarSelectNew UpgradeEngine");
		Assert.Equal(1100, PlayerPrefs.GetInt("Money"));
		Do("click CarSelectNew UpgradeEngine");
		Assert.Equal(1100, PlayerPrefs.GetInt("Money"));
		Assert.Equal(4, PlayerPrefs.GetInt("auto 1Engine Level"));

		// a fresh garage reads each car's levels back
		Do("load 2");
		Wait(2);
		string screen = Screen();
		Assert.Contains("CarSelectNew/engineCostLabel: text \"500\"", screen);
		Assert.Contains("CarSelectNew/brakesCostLabel: text \"200\"", screen);
		Assert.Contains("CarSelectNew/engineSlider: slider 50/160", screen);
		Assert.Contains("EnergySystem/moneyLabel: text \"1100\"", screen);
		// After the reload the engine button is hidden because engine is at the top, while
		// durability still offers its button.
		Assert.False(Find<CarSelectNew>().engineButton.activeSelf);
		Assert.True(Find<CarSelectNew>().durabilityButton.activeSelf);

		// upgrade-all leaves a maxed stat at the top; durability hides its button only at the top
		Do("click CarSelectNew UpgradeAllStats");
		Wait(0.1f);
		Assert.Equal(4, PlayerPrefs.GetInt("auto 1Engine Level"));
		Assert.Equal(2, PlayerPrefs.GetInt("auto 1Brakes Level"));
		Do("click CarSelectNew UpgradeDurability");
		Assert.True(Find<CarSelectNew>().durabilityButton.activeSelf);
		Do("click CarSelectNew UpgradeDurability");
		Assert.Equal(4, PlayerPrefs.GetInt("auto 1Durability Level"));
		Assert.False(Find<CarSelectNew>().durabilityButton.activeSelf);
		// Upgrade-all plus two durability upgrades took 900, from 1100 down to 200.
		Assert.Equal(200, PlayerPrefs.GetInt("Money"));
		Do("click CarSelectNew RightCar");
		Wait(0.1f);
		// The second car reads its own keys, so its engine cost differs from the first car's.
		Assert.Contains("CarSelectNew/engineCostLabel: text \"200\"", Screen());
	}

	/// <summary>
	/// With 50 coins the engine upgrade fails silently: no level, no window, and the label still
	/// shows 50.
	/// </summary>
	[Fact]
	public void AStatUpgradeWithoutCoinsDoesNothingAndAMaxedStatTakesNoMoney()
	{
		OpenGarage(50);
		Do("click CarSelectNew UpgradeEngine");
		Assert.Equal(0, PlayerPrefs.GetInt("auto 1Engine Level"));
		Assert.DoesNotContain("NotEnoughMoney/Window", Screen());
		Assert.Contains("EnergySystem/moneyLabel: text \"50\"", Screen());

		// Durability starts at the top (4) with 1000 coins. Neither the durability click nor
		// upgrade-all may charge anything, and the engine stays at level 0.
		PlayerPrefs.SetInt("auto 1Durability Level", 4);
		PlayerPrefs.SetInt("Money", 1000);
		EnergySystem.energy.updateCoins();
		Do("load 2");
		Wait(0.05f);
		Do("click CarSelectNew UpgradeDurability");
		Do("click CarSelectNew UpgradeAllStats");
		Assert.Equal(1000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(0, PlayerPrefs.GetInt("auto 1Engine Level"));
	}

	/// <summary>
	/// Pressing and dragging 40 pixels left turns only the shown car, allCars[0], by more than 5
	/// degrees and switches off its AutoRotate, while the other car keeps turning by itself.
	/// Releasing the mouse switches the first car's AutoRotate back on.
	/// </summary>
	[Fact]
	public void DraggingTurnsTheShownCarAndReleasingHandsItBackToAutoRotate()
	{
		OpenGarage(100);
		GameObject car = Find<CarSelectNew>().allCars[0];
		float before = car.transform.eulerAngles.y;
		Do("mouse down 600 300");
		Do("mouse drag 580 300");
		Do("mouse drag 560 300");
		Assert.False(car.GetComponent<AutoRotate>().enabled);
		Assert.True(Mathf.Abs(car.transform.eulerAngles.y - before) > 5);
		Assert.True(Find<CarSelectNew>().allCars[1].GetComponent<AutoRotate>().enabled);
		Do("mouse up 560 300");
		Assert.True(car.GetComponent<AutoRotate>().enabled);
	}

	/// <summary>
	/// 800 coins unlock car 2, then ResetData reloads scene 2 with the key deleted, so the car
	/// shows as locked again. Five right-arrow presses from car 1 reach car 6, which is offered
	/// only through the store. Since billing was reset and nothing was granted, both purchases
	/// print "unpaid" and car 6 stays locked.
	/// </summary>
	[Fact]
	public void ResetDataWipesProgressAndTheLastCarIsSoldOnlyThroughTheStore()
	{
		OpenGarage(800);
		Do("click CarSelectNew RightCar");
		Do("click CarSelectNew UnlockAuto");
		Do("click CarSelectNew ResetData");
		Wait(0.1f);
		Assert.StartsWith("scene 2", Screen());
		Assert.False(PlayerPrefs.HasKey("auto 2Is Unlocked"));
		Assert.False(Find<CarSelectNew>().allCars[1].GetComponent<CarPropertiesNew>().isUnlocked);

		for (int i = 0; i < 5; i++) Do("key RightArrow");
		Wait(0.1f);
		CarSelectNew garage = Find<CarSelectNew>();
		Assert.False(garage.unlockButtonsPanel.activeSelf);
		Assert.True(garage.purchaseLastAutoOnly.activeSelf);
		Do("click CarSelectNew PurchaseLastAutoOnly");
		Do("click CarSelectNew UnlockAllAutos");
		Wait(0.1f);
		Assert.Contains("[Billing] purchase com.ralnovan.unlockauto6 -> unpaid", Out.ToString());
		Assert.Contains("[Billing] purchase com.ralnovan.unlockallautos -> unpaid", Out.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("auto 6Is Unlocked"));
	}
}
