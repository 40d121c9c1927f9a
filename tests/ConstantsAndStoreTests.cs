/*
 * Checks that the level settings, revive coin, near-miss count, camera choice and best distance
 * survive a restart through saved PlayerPrefs. It also checks that an achievement reaches Play
 * Games only after sign-in, and that a store purchase unlocks cars only once billing grants its
 * product.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>GameConstants' saved settings and counters, and the store's purchases (issue: the game's own classes).</summary>
public class ConstantsAndStoreTests : GameTest
{
	/// <summary>
	/// The first Restart starts a world that saves to a temporary file, where the changes are saved
	/// through updateLevelDynamicsPlayerPrefx and SaveAchievements; the second Restart reads them
	/// back. Level 1 is never changed and must still read 110.
	/// </summary>
	[Fact]
	public void SavedLevelDynamicsAndCountersReplaceTheSceneValuesAtStart()
	{
		Restart();
		GameConstants c = GameConstants.constants;
		c.levelDynamics[2].moneyOnWin = 4321;
		c.levelDynamics[2].timeForLevel = 77.5f;
		c.EndlessReviveCoin = 9;
		c.updateLevelDynamicsPlayerPrefx();
		GameConstants.totalNearMisses = 42;
		PlayerPrefs.SetInt("currentUserCam", 2);
		PlayerPrefs.SetInt("best distance covered", 800);
		c.SaveAchievements();

		Restart();
		c = GameConstants.constants;
		Assert.Equal(4321, c.levelDynamics[2].moneyOnWin);
		Assert.Equal(77.5f, c.levelDynamics[2].timeForLevel);
		Assert.Equal(110, c.levelDynamics[1].moneyOnWin);
		Assert.Equal(9, c.EndlessReviveCoin);
		Assert.Equal(42, GameConstants.totalNearMisses);
		Assert.Equal(2, GameConstants.currentCamSetting);
		Assert.Equal(800, GameConstants.BestDistanceCovered);
	}

	/// <summary>
	/// Out holds everything printed since the test began, so "Novice" must be absent after the
	/// unsigned unlock and present once authenticate has run.
	/// </summary>
	[Fact]
	public void AchievementsReachPlayGamesOnlyWhenSignedIn()
	{
		GameConstants.constants.UnlockAchievements("Novice");
		Assert.DoesNotContain("Novice", Out.ToString());
		Prime31.PlayGameServices.authenticate();
		GameConstants.constants.UnlockAchievements("Novice");
		Assert.Contains("Novice", Out.ToString());
	}

	/// <summary>
	/// GameTest's constructor resets GoogleIAB, so the first purchase goes unanswered and unlocks
	/// nothing. Granting the all-autos product then unlocks cars 2 and 6 but leaves UnlimitedEnergy
	/// at 0.
	/// </summary>
	[Fact]
	public void APurchaseIsGrantedOnlyWhenBillingAnswersPaid()
	{
		StoreManager.store.PurchaseAllAutos();
		Engine.Run(3);
		Assert.Equal(0, PlayerPrefs.GetInt("auto 2Is Unlocked"));

		GoogleIAB.TestGrant("com.ralnovan.unlockallautos");
		StoreManager.store.PurchaseAllAutos();
		Engine.Run(3);
		Assert.Equal(1, PlayerPrefs.GetInt("auto 2Is Unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("auto 6Is Unlocked"));
		Assert.Equal(0, PlayerPrefs.GetInt("UnlimitedEnergy"));
	}
}
