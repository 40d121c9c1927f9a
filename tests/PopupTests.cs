/*
 * Drives the menus through text commands and checks energy, coins and the popup windows against
 * the screen dump, the logged output and saved PlayerPrefs. Garage seeds the coins, refreshes the
 * coin label and opens the garage. OutOfEnergy builds on Garage by playing one race and zeroing
 * the energy. Billing products are granted through GoogleIAB.TestGrant, and their effect is read
 * back from PlayerPrefs and the Billing lines in Out.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Energy and coins, the out-of-energy, refill-energy and not-enough-money windows, the store (jobs 5-9).
/// A spent energy comes back one a minute; until the first tutorial is seen the main menu fills it up.</summary>
public class PopupTests : GameTest
{
	/// <summary>
	/// Writes the coins straight to PlayerPrefs, so updateCoins is needed before the label shows
	/// the seeded amount. The short waits let the scene settle before and after opening the garage.
	/// </summary>
	void Garage(int money)
	{
		PlayerPrefs.SetInt("Money", money);
		Wait(0.05f);
		EnergySystem.energy.updateCoins();
		Do("click MainMenuCentral ShowGarage");
		Wait(0.1f);
	}

	[Fact]
	public void EnergyAndCoinsShowOnTheMenusAndHideInTheRace()
	{
		Garage(250);
		string screen = Screen();
		Assert.Contains("EnergySystem/currentEnergyLabel: text \"10\"", screen);
		Assert.Contains("EnergySystem/moneyLabel: text \"250\"", screen);
		Assert.All(EnergySystem.energy.energyBars, b => Assert.True(b.activeInHierarchy));

		// A race spends one energy, so the saved count goes from 10 to 9, and the race scene shows
		// no money label.
		Do("click CarSelectNew PlayGame");
		Assert.StartsWith("scene 4", Screen());
		Assert.DoesNotContain("EnergySystem/moneyLabel", Screen());
		Assert.Equal(9, PlayerPrefs.GetInt("CurrentEnergy"));
		// Back on the main menu, the saved 9 is shown as 10 again, which is the main-menu refill.
		Do("load 1");
		Assert.Contains("EnergySystem/currentEnergyLabel: text \"10\"", Screen());
	}

	[Fact]
	public void RestoringPurchasesGrantsWhatTheBillingInventoryOwns()
	{
		// Grants go only into the billing stub's inventory and are applied once a restore queries
		// it.
		GoogleIAB.TestGrant("com.ralnovan.unlimitedenergy");
		GoogleIAB.TestGrant("com.ralnovan.unlockauto6");
		Wait(0.05f);
		Do("click MainMenuCentral ShowOptions");
		Do("click OptionsControl ShowAchievements");
		// After the first ShowAchievements click nothing is applied yet; the second click queries
		// the inventory.
		Assert.Equal(0, PlayerPrefs.GetInt("UnlimitedEnergy"));
		Do("click OptionsControl ShowAchievements");
		Wait(0.05f);
		Assert.Contains("[Billing] query inventory", Out.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("UnlimitedEnergy"));
		Assert.Equal(1, PlayerPrefs.GetInt("auto 6Is Unlocked"));
		// Only granted products are applied, so car 6 is unlocked and car 2 stays locked.
		Assert.Equal(0, PlayerPrefs.GetInt("auto 2Is Unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("ShowAds"));

		// unlimited energy: playing keeps the saved count full
		Do("click EnergySystem BackButtonControl");
		Do("click MainMenuCentral ShowGarage");
		Do("click CarSelectNew PlayGame");
		Assert.StartsWith("scene 4", Screen());
		// With UnlimitedEnergy set, starting a race leaves the saved energy at 10 instead of 9.
		Assert.Equal(10, PlayerPrefs.GetInt("CurrentEnergy"));
	}

	[Fact]
	public void BackButtonClosesTheTopPopupFirstThenGoesBackAScene()
	{
		Wait(0.05f);
		Do("click MainMenuCentral PlayEndlessGame 1");
		// Zero energy makes PlayGame open the not-enough-energy window and keep scene 2, so the
		// refill window can be stacked on it.
		EnergySystem.energy.currentEnergy = 0;
		Do("click CarSelectNew PlayGame");
		Do("click NotEnoughHealth ShowRefillEnergy");
		Assert.Contains("RefillEnergyC/Window", Screen());
		// Each Back closes only the top window: the first closes the refill window, the next
		// closes the window under it.
		Do("click EnergySystem BackButtonControl");
		Assert.DoesNotContain("RefillEnergyC/Window", Screen());
		Do("click EnergySystem BackButtonControl");
		Do("click EnergySystem ShowStoreMenu");
		Do("click EnergySystem BackButtonControl");
		Assert.DoesNotContain("StoreManager/Window", Screen());
		Do("click CarSelectNew RightCar");
		Do("click CarSelectNew UnlockAuto");
		Do("click EnergySystem BackButtonControl");
		Assert.DoesNotContain("NotEnoughMoney/Window", Screen());
		Assert.StartsWith("scene 2", Screen());

		// With no popup open, Back leaves the scene: garage to menu, and a garage reached from the
		// level select back to scene 3.
		Do("click EnergySystem BackButtonControl");
		Assert.StartsWith("scene 1", Screen());
		Do("click MainMenuCentral PlayMissionGame 1");
		Do("click SelectLevel LoadMission");
		Do("click EnergySystem BackButtonControl");
		Assert.StartsWith("scene 3", Screen());
		Do("click EnergySystem BackButtonControl");
		Assert.StartsWith("scene 1", Screen());
	}

	[Fact]
	public void PauseClosesTheEnergyWindowsButKeepsTheStore()
	{
		Garage(100);
		Do("click NotEnoughHealth ShowRefillEnergy");
		// Pause closes the refill window, while the store window below survives a pause and
		// resume.
		Do("pause");
		Assert.DoesNotContain("RefillEnergyC/Window", Screen());
		Do("resume");

		Do("click EnergySystem ShowStoreMenu");
		Do("pause");
		Do("resume");
		Assert.Contains("StoreManager/Window", Screen());
		Do("click EnergySystem BackButtonControl");
		Assert.DoesNotContain("StoreManager/Window", Screen());
		Assert.StartsWith("scene 2", Screen());
	}

	[Fact]
	public void RateUsOpensTheStorePageOnlyOnline()
	{
		Wait(0.05f);
		// Offline, OnRateUs only logs a toast; online, it opens the store page.
		Do("offline");
		Do("click EnergySystem OnRateUs");
		Assert.Contains("[Toast] You are not connected to internet.", Out.ToString());
		Assert.DoesNotContain("[OpenURL]", Out.ToString());
		Do("online");
		Do("click EnergySystem OnRateUs");
		Assert.Contains("[OpenURL] market://details?id=com.ralnovan.drivingreckless", Out.ToString());
	}

	/// <summary>The garage with one race played, which starts the refill clock, and the energy then spent.</summary>
	void OutOfEnergy(int money)
	{
		Garage(money);
		Do("click CarSelectNew PlayGame");
		Do("load 2");
		// Energy is zeroed after the race, so the refill clock started by that race is running.
		EnergySystem.energy.currentEnergy = 0;
	}

	[Fact]
	public void OutOfEnergyKeepsThePlayerInTheGarageAndClosesOnceEnergyIsBack()
	{
		OutOfEnergy(100);
		Do("click CarSelectNew PlayGame");
		Wait(1);
		Assert.StartsWith("scene 2", Screen());
		Assert.Contains("NotEnoughHealth/Window", Screen());
		// The pattern accepts 50 to 59 seconds left, because one second of the one-minute refill
		// has passed.
		Assert.Matches("^00:00:5\\d$", NotEnoughHealth.health.nextHealthInTimeText.text);
		// Regaining one energy closes the window by itself and clears the static flag.
		EnergySystem.energy.RefillEnergy(1);
		Wait(0.05f);
		Assert.DoesNotContain("NotEnoughHealth/Window", Screen());
		Assert.False(NotEnoughHealth.showingNotEnoughHealth);
	}

	[Fact]
	public void InstantRepairNeedsAThousandCoins()
	{
		// 999 coins is one short of the cost, so the click changes neither coins nor energy. With
		// exactly 1000, the repair spends all of them for one energy.
		OutOfEnergy(999);
		Do("click NotEnoughHealth InstantRepair");
		Wait(0.05f);
		Assert.Contains("EnergySystem/moneyLabel: text \"999\"", Screen());
		Assert.Equal(0, EnergySystem.energy.currentEnergy);

		PlayerPrefs.SetInt("Money", 1000);
		EnergySystem.energy.updateCoins();
		Do("click NotEnoughHealth InstantRepair");
		Assert.Equal(0, PlayerPrefs.GetInt("Money"));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentEnergy"));
		Assert.Equal(0, EnergySystem.energy.totalMoney);
	}

	[Fact]
	public void ASecondLaunchReadsTheEnergyKeptByTheFirst()
	{
		// The second launch runs with "first time" saved. It must log no engine errors and show
		// the kept 10.
		Restart();
		PlayerPrefs.SetInt("first time", 1);
		PlayerPrefs.Save();
		Restart();
		Assert.Empty(Engine.Errors);
		Assert.Equal("10", EnergySystem.energy.currentEnergyLabel.text);
	}

	[Fact]
	public void RefillWindowShowsSellsUnlimitedEnergyAndHides()
	{
		Garage(100);
		Do("click NotEnoughHealth ShowRefillEnergy");
		Assert.Contains("RefillEnergyC/Window/videoButton: button interactable", Screen());
		Do("click RefillEnergyC PurchaseUnlimitedEnergy");
		Wait(0.05f);
		// The billing stub answers unpaid, so nothing is granted.
		Assert.Contains("[Billing] purchase com.ralnovan.unlimitedenergy -> unpaid", Out.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("UnlimitedEnergy"));
		Do("click RefillEnergyC HideRefillEnergyMenu");
		Assert.DoesNotContain("RefillEnergyC/Window", Screen());
	}

	/// <summary>
	/// Backdates the last ad view and disables the button, so the refill window has to set the
	/// button from the elapsed time after the menu reloads.
	/// </summary>
	void VideoViewed(double minutesAgo)
	{
		GameConstants.adViewTime = DateTime.UtcNow.AddMinutes(-minutesAgo);
		RefillEnergyC.refill.videoButton.interactable = false;
		Do("load 1");
		Do("click NotEnoughHealth ShowRefillEnergy");
	}

	[Fact]
	public void VideoButtonComesBackOnlyTenMinutesAfterAView()
	{
		// After 5 minutes the button stays disabled, and after 11 it is enabled, so the threshold
		// lies between the two.
		VideoViewed(5);
		Assert.Contains("RefillEnergyC/Window/videoButton: button not interactable", Screen());
		VideoViewed(11);
		Assert.Contains("RefillEnergyC/Window/videoButton: button interactable", Screen());
	}

	[Fact]
	public void NotEnoughMoneyWindowLeadsToTheStore()
	{
		Garage(50);
		// 50 coins cannot pay for the upgrade, so NotEnoughMoney opens. Its button swaps it for
		// the store.
		Do("click CarSelectNew UpgradeAllStats");
		Assert.Contains("NotEnoughMoney/Window", Screen());
		Do("click NotEnoughMoney ShowStoreWindow");
		Assert.DoesNotContain("NotEnoughMoney/Window", Screen());
		Assert.Contains("StoreManager/Window", Screen());
	}

	[Fact]
	public void StoreShowsItsThreePurchasesUnpaidByDefaultAndHides()
	{
		Wait(0.05f);
		Do("click EnergySystem ShowStoreMenu");
		Assert.Contains("StoreManager/Window", Screen());
		Do("click StoreManager PurchaseUnlimitedEnergy");
		Do("click StoreManager PurchaseAllAutos");
		Do("click StoreManager PurchaseAuto6");
		Wait(0.05f);
		// Each of the three store buttons logs an unpaid purchase and grants nothing.
		foreach (string id in new[] { "unlimitedenergy", "unlockallautos", "unlockauto6" })
			Assert.Contains("[Billing] purchase com.ralnovan." + id + " -> unpaid", Out.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("UnlimitedEnergy"));
		Assert.Equal(0, PlayerPrefs.GetInt("auto 6Is Unlocked"));
		Do("click StoreManager HideStore");
		Assert.DoesNotContain("StoreManager/Window", Screen());
	}
}
