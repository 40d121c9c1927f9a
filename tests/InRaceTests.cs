/*
 * Checks the endless race's surroundings through input commands and the log in Out. This covers
 * pausing with the back button and on leaving the app, the quit confirmation, how interstitials
 * are paced and re-requested, and loading tips. It also covers counters and the camera choice kept
 * across restarts, texts by system language, the banner, and reviving by video. Count tallies
 * exact log lines, and Quit walks the two-step exit to the main menu.
 */
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Jobs 13 (pause and in-race menus), 14 (ads), 16 (loading tips), 17 (achievements and stats) and
/// 18 (texts by system language).</summary>
public class InRaceTests : GameTest
{
	/// <summary>
	/// Escapes the line so that brackets and dots match literally; the count covers the whole log
	/// so far.
	/// </summary>
	int Count(string line) { return Regex.Matches(Out.ToString(), Regex.Escape(line)).Count; }

	void Quit()
	{
		// Opens the confirmation panel; the second click confirms it.
		Do("click UIManager GotoMainMenu");
		Do("click UIManager GoToMainMenuYes");
	}

	[Fact]
	public void TheBackButtonPausesAndResumesAndQuittingAsksFirst()
	{
		Play.Endless();
		// T wipes the saved progress only in the editor
		Do("key T");
		// Outside the editor the key leaves the saved flag alone.
		Assert.Equal(1, PlayerPrefs.GetInt("first time endless"));
		Do("click EnergySystem BackButtonControl");
		Assert.True(Play.Shown(UIManager.ui.pauseMenu));
		string at = UIManager.ui.distanceTravelledLabel.text;
		// A paused race does not advance the distance label.
		Wait(1);
		Assert.Equal(at, UIManager.ui.distanceTravelledLabel.text);

		Do("click UIManager ShowTutorials");
		Assert.Contains("tutorialsPanel/nextButton", Screen());
		// With the tutorials open, back closes them and returns to the pause menu; a second back
		// resumes the race.
		Do("click EnergySystem BackButtonControl");
		Assert.DoesNotContain("tutorialsPanel", Screen());
		Assert.True(Play.Shown(UIManager.ui.pauseMenu));
		Do("click EnergySystem BackButtonControl");
		Assert.False(Play.Shown(UIManager.ui.pauseMenu));
		Wait(1);
		// Once the race runs again, one second adds more than 20 to the distance.
		Assert.True(int.Parse(UIManager.ui.distanceTravelledLabel.text) > int.Parse(at) + 20);

		// leaving the app pauses the race until the pause menu's resume
		Do("pause");
		Do("resume");
		// Returning to the app shows the pause menu with time stopped, until HidePauseMenu sets
		// the scale back to 1.
		Assert.True(Play.Shown(UIManager.ui.pauseMenu));
		Assert.Equal(0, Time.timeScale);
		Do("click UIManager HidePauseMenu");
		Assert.Equal(1, Time.timeScale);

		Do("click EnergySystem BackButtonControl");
		Do("click UIManager GotoMainMenu");
		// The panel is shown at the origin; No parks it at y -3000 and the race scene stays.
		Assert.Equal(Vector2.zero, UIManager.ui.doYouReallyWantToQuitPanel.anchoredPosition);
		Do("click UIManager GoToMainMenuNo");
		Assert.Equal(new Vector2(0, -3000), UIManager.ui.doYouReallyWantToQuitPanel.anchoredPosition);
		Assert.StartsWith("scene 4", Screen());
		Quit();
		Assert.StartsWith("scene 1 Main Menu", Screen());
	}

	[Fact]
	public void AnInterstitialShowsOnlyOnceThePacingTimerAllowsAndAnotherIsRequestedAfterIt()
	{
		// One interstitial is requested at start-up.
		Assert.Equal(1, Count("[MoPub] request interstitial"));
		Play.Endless();
		Quit();
		// The first quit comes too soon after start for the pacing timer, so nothing is shown.
		Assert.Equal(0, Count("[MoPub] show interstitial"));

		// Fifty seconds later the timer allows one interstitial; once it is shown, a second one is
		// requested.
		Wait(50);
		Play.Endless();
		Quit();
		Wait(0.1f);
		Assert.Equal(1, Count("[MoPub] show interstitial"));
		Assert.Equal(2, Count("[MoPub] request interstitial"));
		Play.Endless();
		Quit();
		// Quitting again straight away shows no second one.
		Assert.Equal(1, Count("[MoPub] show interstitial"));
	}

	[Fact]
	public void ALoadingTipShowsWhileTheNextSceneLoadsAndIsHiddenAfter()
	{
		string[] tips = Build.Data<string[]>("tips.json");
		Do("click MainMenuCentral PlayEndlessGame 1");
		string tip = LoadingCentral.load.loaderText.text;
		// Tips come from tips.json, and whichever one is shown must be among them.
		Assert.Contains(tip, tips);
		Assert.Contains("LoadingCentral/Window/loaderText: text \"" + tip + "\"", Screen());
		// After 1.1 s the tip is gone, and the garage-to-race load shows none.
		Wait(1.1f);
		Assert.DoesNotContain("loaderText", Screen());
		Do("click CarSelectNew PlayGame");
		Assert.StartsWith("scene 4", Screen());
		Assert.DoesNotContain("loaderText", Screen());
	}

	[Fact]
	public void CountersAndTheCameraChoiceAreKeptAcrossRunsAndUnlocksReachPlayGames()
	{
		Restart();
		Do("click MainMenuCentral ShowOptions");
		Do("click OptionsControl ShowAchievements");
		Do("click EnergySystem BackButtonControl");
		WheelCar car = Play.Endless();
		// C switches to the far chase camera; the choice must survive a restart.
		Do("key C");
		Assert.Equal(BirdCam.allCamTypes.FAR_CHASE, BirdCam.cam.currentCam);
		Wait(18);
		Assert.True(car.GetDistanceDriven() > 500);
		Play.Place(15, 20);
		Wait(1);
		// By this point the run is past 500 m and the Novice achievement is reported as unlocked.
		Assert.Contains("[PlayGames] unlock achievement Novice", Out.ToString());
		Play.Place(0, 20);
		Wait(1);
		// A crash followed by declining revival ends the run.
		Do("click UIManager DontRevive");

		Restart();
		// The lifetime totals read back after a restart: one fuel pickup, one collision and over
		// 500 m driven.
		Assert.Equal(1, GameConstants.totalFuelColleted);
		Assert.Equal(1, GameConstants.totalCollisions);
		Assert.True(GameConstants.totalDistanceCovered > 500);
		Play.Endless();
		Assert.Equal(BirdCam.allCamTypes.FAR_CHASE, BirdCam.cam.currentCam);
	}

	[Fact]
	public void TheTextsFollowTheSystemLanguage()
	{
		// The default start gives English.
		Game.Start(true, 1, null);
		Engine.Run(1);
		Assert.Contains("btn_play/Label: text \"Go!\"", Screen());
		string lang = System.Environment.GetEnvironmentVariable("LANG");
		// The finally restores LANG even if the start throws, so later tests keep their language.
		System.Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
		try { Game.Start(true, 1, null); }
		finally { System.Environment.SetEnvironmentVariable("LANG", lang); }
		Engine.Run(1);
		Assert.Contains("MenuGUI/Caption: text \"Menü\"", Screen());
		Assert.Contains("btn_play/Label: text \"Los!\"", Screen());
		// in the editor the debug language, which has no table of its own: English
		Application.isEditor = true;
		Do("load 0");
		Assert.Contains("btn_play/Label: text \"Go!\"", Screen());
	}

	[Fact]
	public void TheBannerShowsInARaceAndHidesOnItsEndScreen()
	{
		Play.Endless();
		// RightToLeft makes Match return the last banner-ad log line, so this checks the most
		// recent banner call.
		Assert.EndsWith("show banner YOUR_ADMOB_BANNER_AD_UNIT_ID_ANDROID", Regex.Match(Out.ToString(), @"\[AdMob\] [^\n]*", RegexOptions.RightToLeft).Value);
		Play.Place(0, 15);
		Wait(1);
		Do("click UIManager DontRevive");
		Assert.Contains("gameOverHeader: text \"Game Over\"", Screen());
		// Once the game-over screen is up, the latest banner call is a hide.
		Assert.StartsWith("[AdMob] hide banner", Regex.Match(Out.ToString(), @"\[AdMob\] [^\n]*", RegexOptions.RightToLeft).Value);
	}

	[Fact]
	public void AWatchedVideoRevivesWithoutCoinsAndOfflineOnlyAToastShows()
	{
		// No coins, refreshed into the label, so the revive cannot be paid for.
		PlayerPrefs.SetInt("Money", 0);
		EnergySystem.energy.updateCoins();
		WheelCar car = Play.Endless();
		Play.Place(0, 15);
		Wait(1);
		Do("offline");
		Do("click UIManager ShowWatchAVideo");
		Wait(0.1f);
		// Offline the video fails with a toast and the revive panel stays open.
		Assert.Contains("[Toast] Video not available. Please try later.", Out.ToString());
		Assert.True(Play.Shown(UIManager.ui.revivePanel));

		Do("online");
		// Online the video revives the car: the panel closes, coins stay at 0, and the car drives
		// another 50 m within 8 s.
		Do("click UIManager ShowWatchAVideo");
		Wait(0.1f);
		Assert.False(Play.Shown(UIManager.ui.revivePanel));
		Assert.Equal("0", EnergySystem.energy.moneyLabel.text);
		float at = car.GetDistanceDriven();
		Wait(8);
		Assert.Equal(GameManager.allGameStates.InGame, GameManager.gameMananger.currentGameState);
		Assert.True(car.GetDistanceDriven() > at + 50);
	}
}
