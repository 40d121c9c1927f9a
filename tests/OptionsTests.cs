/*
 * Drives the options screen from the main menu, the garage and the race, and checks what it saves
 * and applies. This covers the control scheme kept separately for endless and mission play, tilt
 * sensitivity, volume with its sound button, and the tutorial pages. It also covers the online
 * buttons, which toast when offline and sign in to Play Games on first use. Options reads the
 * single OptionsControl instance through its static field.
 */
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Job 10, the options: control scheme per game mode, tilt sensitivity, volume and the sound button,
/// the tutorial pages, Play Game Services and sharing.</summary>
public class OptionsTests : GameTest
{
	OptionsControl Options { get { return OptionsControl.options; } }

	[Fact]
	public void TiltAndItsSensitivityChosenInTheOptionsSteerTheCarInTheRace()
	{
		PlayerPrefs.SetInt("first time endless", 1);
		Do("click MainMenuCentral PlayEndlessGame 1");
		Do("click OptionsControl ShowOptions");
		Do("click OptionsControl SelectTiltControls");
		// A non-interactable selector marks the chosen scheme.
		Assert.Contains("tiltPanel/accSelector: button not interactable", Screen());
		Do("slide sensitivitySlider 0.8");
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("accSensitivity"));
		Do("click EnergySystem BackButtonControl");
		Assert.DoesNotContain("OptionsControl/", Screen());
		// With a default of 1, this passes only if tilt, 0, was written for endless.
		Assert.Equal(0, PlayerPrefs.GetInt("EndlessController", 1));

		Do("click CarSelectNew PlayGame");
		WheelCar car = Find<WheelCar>();
		Assert.Equal(WheelCar.allCarControls.ACCELEROMETER, car.currentCarControl);
		Assert.True(Play.Shown(UIManager.ui.accelerometerControllerPanel));
		Wait(6);
		Do("tilt 0.2");
		// A tilt of 0.2 at sensitivity 0.8 gives steering of 0.96, and half a second of it turns
		// the car by more than 5 degrees.
		Assert.Equal(0.96f, car.steering, 3);
		float heading = car.transform.eulerAngles.y;
		Wait(0.5f);
		Assert.True(car.transform.eulerAngles.y > heading + 5);
	}

	[Fact]
	public void EachGameModeKeepsItsOwnControlSchemeAndTheRaceAppliesAChangeAtOnce()
	{
		Do("click MainMenuCentral PlayEndlessGame 1");
		Do("click OptionsControl ShowOptions");
		Do("click OptionsControl SelectOnScreenRightControls");
		Do("click EnergySystem BackButtonControl");
		Do("click EnergySystem BackButtonControl");
		Assert.StartsWith("scene 1", Screen());
		// Endless now uses the right-hand touch scheme, 2.
		Assert.Equal(2, PlayerPrefs.GetInt("EndlessController"));

		// missions keep the default, left touch; the race's options have no tilt row for missions
		WheelCar car = Play.Mission(0);
		// Missions keep the left-hand default.
		Assert.Equal(WheelCar.allCarControls.ONSCREEN, car.currentCarControl);
		Do("click UIManager ShowOptionsMenu");
		string s = Screen();
		Assert.Contains("leftPanel/onScreenSelector: button not interactable", s);
		Assert.DoesNotContain("tiltPanel", s);
		Do("click OptionsControl SelectOnScreenRightControls");
		// The change applies to the running car at once, moves the nitro buttons to (-809, 16),
		// and is saved for missions.
		Assert.Equal(WheelCar.allCarControls.ONSCREENRIGHT, car.currentCarControl);
		Assert.True(Play.Shown(UIManager.ui.onScreenRightController));
		Assert.Equal(new Vector2(-809, 16), UIManager.ui.nitroButtonsPanel.anchoredPosition);
		Assert.Equal(2, PlayerPrefs.GetInt("MissionController"));

		// the main menu's options offer tilt for missions too, and keep it
		Do("load 1");
		Do("click OptionsControl ShowOptions");
		// From the main menu, tilt can be chosen for missions and is saved as 0.
		Do("click OptionsControl SelectTiltControls");
		Do("click OptionsControl ShowControlsPanel");
		Assert.Contains("tiltPanel/accSelector: button not interactable", Screen());
		Assert.Equal(0, PlayerPrefs.GetInt("MissionController", 1));
	}

	[Fact]
	public void TheVolumeIsKeptAndTheSoundButtonSwitchesItOffAndOn()
	{
		Restart();
		Do("click MainMenuCentral ShowOptions");
		Do("click OptionsControl ShowAudioPanel");
		// Each ShowAudioPanel click flips the sound, first off and logged, then back on; each
		// state survives a restart.
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("[Flurry] Sounds OFF", Out.ToString());
		Restart();
		Assert.Equal(0, AudioListener.volume);
		Do("click MainMenuCentral ShowOptions");
		Do("click OptionsControl ShowAudioPanel");
		Assert.Equal(1, AudioListener.volume);
		// At volume 1 the button shows volumeOn; moving the slider to 0.6 sets the listener and
		// the button shows volumeOff.
		Assert.Equal("volumeOn", Options.volumeBtn.GetComponent<UnityEngine.UI.Image>().sprite.name);
		Restart();
		Assert.Equal(1, AudioListener.volume);

		Options.volumeController.value = 0.6f;
		Assert.Equal(0.6f, AudioListener.volume);
		Assert.Equal("volumeOff", Options.volumeBtn.GetComponent<UnityEngine.UI.Image>().sprite.name);

		Restart();
		Assert.Equal(0.6f, AudioListener.volume);
		// The slider value and the button sprite are restored after the restart too.
		Assert.Equal(0.6f, Options.volumeController.value);
		Assert.Equal("volumeOff", Options.volumeBtn.GetComponent<UnityEngine.UI.Image>().sprite.name);
	}

	[Fact]
	public void TheTutorialPagesTurnBetweenTheFirstAndTheFourth()
	{
		Do("click MainMenuCentral ShowOptions");
		Do("click OptionsControl ShowTutorials");
		TutorialsManager t = Find<TutorialsManager>();
		Assert.Contains("tutorialsPanel/prevButton: button not interactable", Screen());
		// Page 1 starts on-screen with the previous button disabled.
		Assert.Equal(Vector2.zero, t.image1.anchoredPosition);
		// Four clicks end on page 4, the last, with next disabled, and page 1 slid out to x 2000.
		for (int i = 0; i < 4; i++) Do("click tutorialsPanel ShowNextTutorial");
		Assert.Contains("tutorialsPanel/nextButton: button not interactable", Screen());
		Assert.Equal(Vector2.zero, t.image4.anchoredPosition);
		Assert.Equal(new Vector2(2000, 0), t.image1.anchoredPosition);
		Do("click tutorialsPanel ShowPrevTutorial");
		// Going back one page puts page 3 on-screen and enables previous again.
		Assert.Equal(Vector2.zero, t.image3.anchoredPosition);
		Assert.Contains("tutorialsPanel/prevButton: button interactable", Screen());
	}

	[Fact]
	public void OfflineEveryOnlineButtonToastsAndSignedOutTheFirstTapSignsIn()
	{
		string[] buttons = { "ShowAchievements", "ShowLeaderboards", "ShowEmailComposer", "TwitterShare", "FacebookShare", "WhatsappShare", "MoreGames" };
		Do("click MainMenuCentral ShowOptions");
		Do("offline");
		// Offline, each of the seven buttons logs the not-connected toast, and nothing opens or
		// reaches Play Games.
		foreach (string b in buttons) Do("click OptionsControl " + b);
		Assert.Equal(7, Regex.Matches(Out.ToString(), @"\[Toast\] You are not connected to internet\.").Count);
		Assert.DoesNotContain("[OpenURL]", Out.ToString());
		Assert.DoesNotContain("[PlayGames]", Out.ToString());

		Do("online");
		PlayerPrefs.SetInt("High Score", 321);
		// Signed out, the first leaderboard tap only signs in.
		Do("click OptionsControl ShowLeaderboards");
		Assert.Contains("[PlayGames] authenticate", Out.ToString());
		Assert.DoesNotContain("show leaderboard", Out.ToString());
		Do("click OptionsControl ShowLeaderboards");
		Do("click OptionsControl ShowAchievements");
		// Signed in, the score of 321 is submitted and the leaderboard shown. Of the seven
		// buttons, two go to Play Games and one composes an email, so four address opens are
		// logged, one of them the messaging share.
		foreach (string b in buttons) Do("click OptionsControl " + b);
		string o = Out.ToString();
		Assert.Contains("[PlayGames] submit score LEADERBOARD_ID 321", o);
		Assert.Contains("[PlayGames] show leaderboard", o);
		Assert.Contains("[PlayGames] show achievements", o);
		Assert.Contains("[Email] Take a mad dash rickshaw ride!", o);
		Assert.Equal(4, Regex.Matches(o, @"\[OpenURL\] ").Count);
		Assert.Contains("[OpenURL] whatsapp://send?text=", o);
	}
}
