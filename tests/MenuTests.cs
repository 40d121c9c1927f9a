/*
 * Tests start-up and the main menu. It covers the saved volume being applied, and the back
 * button's return through the first scene while each manager type stays single and keeps the same
 * instance. It also covers the missions-left and best-distance labels, buying a locked mission,
 * and where the level-select panel opens for a given set of finished missions. Mission progress is
 * stored as PlayerPrefs keys named by mission index, with 1 meaning finished; PanelAfterFinishing
 * clears all prefs, sets such keys and reloads level select.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Start-up, the main menu and level select (jobs 1-3).</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Types that must exist exactly once; a duplicate left by reloading a scene makes
	/// AssertOneOfEachManager fail.
	/// </summary>
	static readonly System.Type[] Managers = { typeof(GameConstants), typeof(EnergySystem), typeof(OptionsControl),
		typeof(AdsCustom), typeof(StoreManager), typeof(LoadingCentral), typeof(NotEnoughMoney), typeof(NotEnoughHealth),
		typeof(RefillEnergyC), typeof(AudioManager), typeof(TheOneAndOnly) };

	void AssertOneOfEachManager()
	{
		foreach (System.Type t in Managers) Assert.Single(Object.FindObjectsOfType(t));
	}

	[Fact]
	public void StartUpAppliesSavedVolumeOpensTheMenuAndKeepsOneOfEachManager()
	{
		Restart();
		// Saved so that the second restart reads it back.
		PlayerPrefs.SetFloat("Volume", 0.25f);
		PlayerPrefs.Save();
		Restart();
		Wait(0.1f);
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.StartsWith("scene 1 Main Menu", Screen());
		Assert.Equal("androidPhone", DeviceCheckScript.androidDevType());
		AssertOneOfEachManager();
		EnergySystem energy = EnergySystem.energy;

		// the back button on the menu goes through scene 0 again
		Do("click MainMenuCentral ShowGarage");
		Do("load 1");
		// Changed before the back button so that the German table is in use after the return.
		Application.systemLanguage = SystemLanguage.German;
		Do("click EnergySystem BackButtonControl");
		Wait(0.1f);
		Assert.StartsWith("scene 1 Main Menu", Screen());
		Assert.Equal("Verhaftet!", LNG.Get("GAMEOVER"));
		AssertOneOfEachManager();
		// The manager kept across the reload is the very same instance.
		Assert.Same(energy, EnergySystem.energy);
	}

	[Fact]
	public void MainMenuShowsMissionsLeftAndBestDistanceAndPlaysEndless()
	{
		// Twelve of the fifty missions finished leaves 38.
		for (int i = 0; i < 12; i++) PlayerPrefs.SetInt(i.ToString(), 1);
		PlayerPrefs.SetInt("best distance covered", 800);
		Wait(0.1f);
		string screen = Screen();
		Assert.Contains("missionsLeft: text \"38 MISSIONS LEFT\"", screen);
		Assert.Contains("endlessBest: text \"BEST DISTANCE - 800 MTRS.\"", screen);

		Do("click MainMenuCentral PlayEndlessGame 1");
		Assert.StartsWith("scene 2 Car Select Menu", Screen());
		Assert.Contains("LoadingCentral/Window/loaderText", Screen());
		Assert.Equal(1, PlayerPrefs.GetInt("Game Mode"));
		Assert.Contains("[Flurry] Select Endless", Out.ToString());
	}

	[Fact]
	public void MissionsLeftLabelCountsOnlyFinishedMissionKeys()
	{
		Wait(0.1f);
		// With nothing saved, both labels are absent.
		Assert.DoesNotContain("missionsLeft", Screen());
		Assert.Equal(0, PlayerPrefs.GetInt("49"));
		Assert.DoesNotContain("endlessBest", Screen());

		for (int i = 0; i < 50; i++) PlayerPrefs.SetInt(i.ToString(), 1);
		Do("load 1");
		Wait(0.1f);
		Assert.Contains("missionsLeft: text \"COMPLETED\"", Screen());

		// Only the value 1 counts as finished: key 3 set to 2 leaves one mission open, and that
		// count is saved.
		PlayerPrefs.SetInt("3", 2);
		Do("load 1");
		Wait(0.1f);
		Assert.Contains("missionsLeft: text \"1 MISSIONS LEFT\"", Screen());
		Assert.Equal(1, PlayerPrefs.GetInt("totalMissionsLeft"));
	}

	[Fact]
	public void LockedMissionsAreBoughtWithCoinsOrShowTheNotEnoughMoneyWindow()
	{
		Wait(0.1f);
		// The lock is set and its button shown by hand, so the menu takes the locked path.
		PlayerPrefs.SetInt("LockMission", 1);
		GameObject lockButton = MainMenuCentral.main.LockMissionButton;
		lockButton.SetActive(true);

		// With no coins the first click opens the not-enough-money window and stays on the menu.
		Do("click MainMenuCentral PlayMissionGame 1");
		Assert.StartsWith("scene 1", Screen());
		Assert.Contains("NotEnoughMoney/Window", Screen());
		Assert.Equal(EnergySystem.currentPopUp.notEnoughMoney, EnergySystem.energy.pop);
		Do("click NotEnoughMoney HideNotEnoughMoneyWindow");

		PlayerPrefs.SetInt("Money", 600);
		EnergySystem.energy.updateCoins();
		// With 600 coins the mission is bought for 500, leaving 100, and the lock and its button
		// are cleared.
		Do("click MainMenuCentral PlayMissionGame 1");
		Assert.StartsWith("scene 1", Screen());
		Assert.Contains("EnergySystem/moneyLabel: text \"100\"", Screen());
		Assert.Equal(100, PlayerPrefs.GetInt("Money"));
		Assert.Equal(0, PlayerPrefs.GetInt("LockMission"));
		Assert.False(lockButton.activeSelf);

		// Once unlocked, the same click goes to level select in mission mode, game mode 0.
		Do("click MainMenuCentral PlayMissionGame 1");
		Assert.StartsWith("scene 3 Level Select", Screen());
		Assert.Equal(0, PlayerPrefs.GetInt("Game Mode"));
	}

	[Fact]
	public void LevelSelectOpensOnTheFirstUnfinishedMissionAndLoadsTheGarage()
	{
		for (int i = 0; i < 7; i++) PlayerPrefs.SetInt(i.ToString(), 1);
		Wait(0.1f);
		Do("click MainMenuCentral PlayMissionGame 1");
		Wait(0.1f);
		// Missions 0 to 6 finished put the panel at x 2622.
		Assert.Equal(new Vector3(2622, -84, 0), Find<SelectLevel>().panel.anchoredPosition3D);

		Do("click SelectLevel LoadMission");
		Assert.StartsWith("scene 2 Car Select Menu", Screen());
	}

	Vector3 PanelAfterFinishing(params int[] finished)
	{
		// Clearing all prefs first means only the listed missions count.
		PlayerPrefs.DeleteAll();
		foreach (int i in finished) PlayerPrefs.SetInt(i.ToString(), 1);
		Do("load 3");
		Wait(0.05f);
		return Find<SelectLevel>().panel.anchoredPosition3D;
	}

	[Fact]
	public void LevelSelectBandsStopAtTheFirstGap()
	{
		Assert.Equal(new Vector3(3323, -84, 0), PanelAfterFinishing());
		// A gap at mission 2 gives the same position as nothing finished, so the finishes after
		// the gap do not count.
		Assert.Equal(new Vector3(3323, -84, 0), PanelAfterFinishing(0, 1, 3, 4, 5, 6, 7, 8, 9, 10, 11));
		Assert.Equal(new Vector3(1899, -84, 0), PanelAfterFinishing(0, 1, 2, 3, 4, 5, 6, 7, 8, 9));
		int[] all = new int[50];
		for (int i = 0; i < 50; i++) all[i] = i;
		// All but the last mission gives x -3406 and y -60; all fifty gives the origin.
		Assert.Equal(new Vector3(-3406, -60, 0), PanelAfterFinishing(System.Array.FindAll(all, i => i < 49)));
		Assert.Equal(Vector3.zero, PanelAfterFinishing(all));
	}
}
