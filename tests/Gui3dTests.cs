/*
 * Drives the 3D-button build through scripted input and checks what it draws, logs and saves: the
 * menu's records, swipe pages, sound switch and links, the police chase with its braking, crashes
 * and track loss, the end screen's record keeping and ranking, and the classic garage. Each test
 * runs against a server that the constructor starts and Dispose stops. Helpers turn a button's
 * world position into screen pixels, replay a held drag, and play a chase until the drone ends it.
 * LastScreen captures the final GUI frame that a scene load would otherwise hide.
 */
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Keeps the last screen drawn while its object lives (the frame a scene load leaves).</summary>
public class LastScreen : MonoBehaviour
{
	/// <summary>
	/// Static so the capture outlives the component, which is destroyed along with the scene it was
	/// added to.
	/// </summary>
	public static string Seen;
	/// <summary>
	/// Overwritten on every GUI pass, so it ends up holding the last frame drawn before the object
	/// went away.
	/// </summary>
	void OnGUI() { Seen = Game.Show(); }
}

/// <summary>Jobs 19-23: the 3D-button build (menu, police chase, end and track-lost screens, classic garage).</summary>
public class Gui3dTests : GameTest
{
	/// <summary>
	/// The server is started while the base-constructor argument is evaluated, so it is up before
	/// the base setup runs. Dispose stops it before the base teardown, in the reverse order.
	/// </summary>
	public Gui3dTests() : base(TestServer.Start(true, true)) { }

	public override void Dispose()
	{
		TestServer.Stop();
		base.Dispose();
	}

	/// <summary>
	/// The menu's horizontal position tells which page the swipe shows: 0 for the first page, -20
	/// once it has been swiped one page to the left.
	/// </summary>
	float MenuX { get { return Find<MenuGUI>().transform.position.x; } }

	/// <summary>A drag low on the screen, below the buttons; held until the next mouse up.</summary>
	void Drag(int from, int to)
	{
		// Releasing first ends the hold an earlier Drag left behind, so this press starts a new
		// gesture.
		Do("mouse up " + from + " 100");
		Do("mouse down " + from + " 100");
		Do("mouse drag " + to + " 100");
		// One second lets the menu finish sliding before the caller reads MenuX.
		Wait(1);
	}

	/// <summary>Where a 3D button is on the screen, as "X Y", for a held mouse button.</summary>
	string At(string button)
	{
		// Projects the button's world position through the GUI camera, which gives the pixel to
		// press it at.
		Vector3 p = Find<GUI3dMaster>().m_camera.WorldToScreenPoint(GameObject.Find(button).transform.position);
		return p.x + " " + p.y;
	}

	/// <summary>The chase from its start, braking at 8 s; the drone gives up on the standing car at 40 s.
	/// Returns the screen while driving.</summary>
	string ChaseUntilStopped()
	{
		Do("load 1");
		Wait(8);
		string driving = Screen();
		Do("click UIManager NormalBrakeOn");
		// Braking at 8 s and waiting 30 more reaches 38 s, still under the drone's 40 s limit, so
		// there is no end screen yet. The next 3 s cross the limit.
		Wait(30);
		Assert.Null(Find<EndGUI>());
		Wait(3);
		return driving;
	}

	[Fact]
	public void MenuShowsSavedRecordsAndPlayLoadsTheChaseBehindTheLoadingScreen()
	{
		// Saved before the menu loads so that it reads them. 123.456 m is shown as 123.45, cut and
		// not rounded, and a speed of 25 is shown as 90 kmh, that is 25 times 3.6.
		PlayerPrefs.SetFloat("highscoreDist", 123.456f);
		PlayerPrefs.SetFloat("highscoreSpeed", 25);
		Do("load 0");
		string s = Screen();
		Assert.Contains("HighscoreDistance: text \"Highscore\\nDistance:\\n\\n123.45 m\"", s);
		Assert.Contains("HighscoreSpeed: text \"Highscore\\nSpeed:\\n\\n90 kmh\"", s);
		Assert.Contains("CreditsText: text \"COPYRIGHT 2013 SELTAZA, ALEX SAMPLE\"", s);
		Assert.DoesNotContain("LoadingGUI", s);

		// Cleared so that a value from an earlier test cannot satisfy the check below.
		LastScreen.Seen = null;
		Find<MenuGUI>().gameObject.AddComponent<LastScreen>();
		Do("tap btn_play");
		// The loading label appears only in the frame captured before the switch; the next Screen
		// already shows the chase.
		Assert.Contains("LoadingGUI/Label", LastScreen.Seen);
		Assert.StartsWith("scene 1 Chase", Screen());
	}

	[Fact]
	public void MenuSwipesOnePagePerDragWithinItsPages()
	{
		Drag(900, 600);
		// A 300-pixel drag to the left turns one page.
		Assert.Equal(-20, MenuX, 0);
		// Dragging further without releasing does not turn a second page.
		Do("mouse drag 1200 100");
		Wait(1);
		Assert.Equal(-20, MenuX, 0);
		// There is no page beyond the second, so another leftward drag keeps -20.
		Drag(900, 100);
		Assert.Equal(-20, MenuX, 0);
		Drag(300, 500);
		Assert.Equal(0, MenuX, 0);
		// Before the first page nothing moves either.
		Drag(300, 1200);
		Assert.Equal(0, MenuX, 0);
		// A 100-pixel drag leaves the menu on its page.
		Drag(600, 500);
		Assert.Equal(0, MenuX, 0);
	}

	[Fact]
	public void MenuSoundSwitchIsSavedAndLinksOpen()
	{
		// Switching off is saved under the sound key and mutes the listener; reloading the menu
		// keeps it muted.
		Do("tap btn_sound");
		Assert.Equal(0, PlayerPrefs.GetInt("sound"));
		Assert.Equal(0, AudioListener.volume);
		Do("load 0");
		Assert.Equal(0, AudioListener.volume);
		Do("tap btn_sound");
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.Equal(1, AudioListener.volume);

		// Each of the three link buttons logs one opened address, in tap order.
		Do("tap btn_twitter");
		Do("tap btn_facebook");
		Do("tap btn_seltaza");
		Assert.Contains("[OpenURL] http://www.twitter.com/seltaza\n[OpenURL] http://www.facebook.com/seltaza\n[OpenURL] http://www.seltaza.example", Out.ToString());

		// held for half a second, a button still acts once
		Do("mouse down " + At("btn_seltaza"));
		Wait(0.5f);
		// The button is released away from itself at 0 0. The hold still counts as a single press,
		// so that link has now been opened twice in all.
		Do("mouse up 0 0");
		Assert.Equal(2, Regex.Matches(Out.ToString(), @"\[OpenURL\] http://www\.seltaza").Count);
	}

	[Fact]
	public void ChaseEndsWhenTheCarStaysTooSlowAndTheDroneTrackedItsSpeed()
	{
		// Captures the whole kilometres per hour shown while driving.
		string speed = Regex.Match(ChaseUntilStopped(), "m_speedText: text \"(\\d+) kmh\"").Groups[1].Value;
		string s = Screen();
		Assert.NotEqual("0", speed);
		// The end screen shows the same speed with a decimal part, so only the integer and the
		// point are matched.
		Assert.Contains("EndGUI/m_speedText: text \"" + speed + ".", s);
		Assert.DoesNotContain("TrackLostGUI", s);
	}

	[Fact]
	public void CrashesInTheChaseCostSpeedAndHealthUntilTheDroneEndsTheRun()
	{
		Do("load 1");
		Wait(8);
		WheelCar car = Find<WheelCar>();
		// A crash at 8 s stops the car dead and takes about half its health, but the run goes on.
		Play.Place(0, 20);
		Wait(1.5f);
		Assert.Equal(0, car.rigidbody.velocity.magnitude);
		Assert.InRange(car.m_health, 40, 60);
		Assert.Equal(GameManager.allGameStates.InGame, GameManager.gameMananger.currentGameState);
		// Up to two more crashes, eight seconds apart, stopping early once health runs out.
		for (int i = 0; i < 2 && car.m_health > 0; i++)
		{
			Wait(8);
			Play.Place(0, 20);
			Wait(1.5f);
		}
		Assert.Equal(0, car.m_health);
		Assert.NotNull(Find<EndGUI>());
		// The chase ends at zero health with no revive offer.
		Assert.False(Play.Shown(UIManager.ui.revivePanel));
	}

	[Fact]
	public void TheBrakeButtonSlowsTheCarAndSteeringOffTheRoadShowsTheTrackLostScreen()
	{
		Do("load 1");
		Wait(8);
		WheelCar car = Find<WheelCar>();
		Do("mouse down " + At("btn_brake"));
		// Holding the on-screen brake for two seconds brings the speed below 10; releasing it ends
		// braking at once.
		Wait(2);
		Assert.True(car.IsNormalBraking());
		Assert.True(car.rigidbody.velocity.magnitude < 10);
		Do("mouse up 0 0");
		Assert.False(car.IsNormalBraking());

		// One second of right steering takes the car off the road; five seconds later the
		// track-lost screen is up, not the end screen.
		Do("mouse down " + At("btn_right"));
		Wait(1);
		Do("mouse up 0 0");
		Wait(5);
		string s = Screen();
		Assert.Contains("TrackLostGUI/Caption: text \"You Lost The Track!\"", s);
		Assert.DoesNotContain("EndGUI", s);
		Do("tap btn_retry_lost");
		s = Screen();
		Assert.StartsWith("scene 1 Chase, 0.0", s);
		Assert.DoesNotContain("TrackLostGUI", s);
	}

	[Fact]
	public void EndScreenShowsTheRunSavesTheRecordAndItsRank()
	{
		// Low saved records that the run will beat, so the run becomes the new record and is
		// submitted.
		PlayerPrefs.SetFloat("highscoreDist", 10);
		PlayerPrefs.SetFloat("highscoreSpeed", 5);
		PlayerPrefs.SetInt("prefSubmitOldHighscore", 1);
		Prime31.PlayGameServices.authenticate();
		ChaseUntilStopped();
		string s = Screen();
		float dist = PlayerPrefs.GetFloat("highscoreDist");
		Assert.Contains("EndGUI/m_distanceText: text \"" + Global.ShortenComma(dist) + " m\"", s);
		// The score is submitted in thousandths of a metre: a distance of 12.5 goes in as 12500.
		Assert.Contains("[PlayGames] submit score drdistboard " + (long)(dist * 1000), Out.ToString());
		Assert.Contains("m_rankText: text \"You are rank 1 of 1\"", s);
		// The badge object appears only when the run sets a new distance record.
		Assert.NotNull(GameObject.Find("m_badgeDist"));
		Do("tap btn_review");
		Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.seltaza.drivingreckless", Out.ToString());
		Do("tap btn_retry");
		Assert.StartsWith("scene 1 Chase, 0.0", Screen());
		Assert.Null(Find<EndGUI>());
	}

	[Fact]
	public void EndScreenKeepsAHigherRecordAndSubmitsAnOldOneOnlyOnce()
	{
		// Records the run cannot beat: 5000 m, and a speed of 100 shown as 360 kmh.
		PlayerPrefs.SetFloat("highscoreDist", 5000);
		PlayerPrefs.SetFloat("highscoreSpeed", 100);
		Prime31.PlayGameServices.authenticate();
		ChaseUntilStopped();
		string s = Screen();
		Assert.Contains("m_distanceHighscoreText: text \"Highscore:\\n5000\"", s);
		Assert.Contains("m_speedHighscoreText: text \"Highscore:\\n360\"", s);
		Assert.Contains("You are rank 1 of 1", s);
		// With no new record nothing is submitted and the badge stays hidden.
		Assert.DoesNotContain("[PlayGames] submit", Out.ToString());
		Assert.Null(GameObject.Find("m_badgeDist"));
		Assert.Equal(5000, PlayerPrefs.GetFloat("highscoreDist"));

		// A second run still ranks 1 of 1.
		ChaseUntilStopped();
		Assert.Contains("You are rank 1 of 1", Screen());
	}

	[Fact]
	public void ClassicGarageBrowsesUpgradesUnlocksAndPlays()
	{
		Do("load 2");
		CarSelect garage = Find<CarSelect>();
		// The left arrow moves to the car whose upgrade costs $100.
		Do("key LeftArrow");
		Assert.Contains("costLabel: text \"$100\"", Screen());
		// Three upgrades take durability to 80 of 100. With no further upgrade the cost is empty
		// and the button is parked off-screen at x -2000.
		for (int i = 0; i < 3; i++) Do("click CarSelect UpgradeAuto");
		Wait(2);
		Assert.Contains("durabilitySlider: slider 80/100", Screen());
		Assert.Contains("costLabel: text \"\"", Screen());
		Assert.Equal(-2000, garage.upgradeButton.anchoredPosition.x);

		Do("key RightArrow");
		Do("click CarSelect RightCar");
		// The next car is locked at $1140, so its play button is off-screen until unlocking brings
		// it back to x -101.
		Assert.Contains("costLabel: text \"$1140\"", Screen());
		Assert.Equal(-2000, garage.playButton.anchoredPosition.x);
		Do("click CarSelect UnlockAuto");
		Assert.Contains("costLabel: text \"$300\"", Screen());
		Assert.Equal(-101, garage.playButton.anchoredPosition.x);

		Do("click CarSelect PlayGame");
		// Playing saves the chosen car and starts the race with a full tank of 80.
		Assert.Equal(2, PlayerPrefs.GetInt("Current Car"));
		Assert.Contains("fuelMeter: slider 80/80", Screen());
	}
}
