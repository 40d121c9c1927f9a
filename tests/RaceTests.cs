using Host;
using UnityEngine;
using Xunit;

/// <summary>Into a race the way a player goes (menu, garage, play), and objects put in the car's path the way
/// the level creator places them.</summary>
static class Play
{
	/// <summary>An endless race with the first-run panels already seen, run until the car is at full speed
	/// (120 m along, where the level creator has put no obstacles yet).</summary>
	public static WheelCar Endless()
	{
		PlayerPrefs.SetInt("first time endless", 1);
		Game.Command("click MainMenuCentral PlayEndlessGame 1");
		Game.Command("click CarSelectNew PlayGame");
		Engine.RunSeconds(10);
		return Object.FindObjectOfType<WheelCar>();
	}

	/// <summary>A mission from the level select (the main menu's missions button first), its briefing confirmed,
	/// run until the countdown is over.</summary>
	public static WheelCar Mission(int level)
	{
		PlayerPrefs.SetInt("first time mission", 1);
		if (Application.loadedLevel == 1) Game.Command("click MainMenuCentral PlayMissionGame 1");
		PlayerPrefs.SetInt("Level", level); // what the level's button keeps
		Game.Command("click SelectLevel LoadMission");
		Game.Command("click CarSelectNew PlayGame");
		Game.Command("click UIManager OnIntroOk");
		Engine.RunSeconds(5.1f);
		return Object.FindObjectOfType<WheelCar>();
	}

	/// <summary>One of RndLevelCreator's object prefabs, ahead of the car and to its right by side.</summary>
	public static GameObject Place(int prefab, float ahead, float side = 0)
	{
		Transform car = GameManager.gameMananger.myCar.transform;
		return (GameObject)Object.Instantiate(RndLevelCreator.rnd.m_objectPrefabs[prefab], car.position + car.forward * ahead + car.right * side, car.rotation);
	}

	public static bool Shown(RectTransform panel) { return panel.anchoredPosition3D == Vector3.zero; }
}

/// <summary>Job 11, the endless race, and the physics it rests on.</summary>
public class RaceTests : GameTest
{
	static int Meters(UnityEngine.UI.Text label) { return int.Parse(label.text.Replace(" mts", "")); }

	GameManager.allGameStates State { get { return GameManager.gameMananger.currentGameState; } }

	[Fact]
	public void AnEndlessRunCountsDownDrivesAndEndsOnTheScoreScreen()
	{
		Do("click MainMenuCentral PlayEndlessGame 1");
		Do("click CarSelectNew PlayGame");
		Do("click UIManager OnFirstControlsOK");
		Do("click UIManager OnFirstTutorialsOK");
		Assert.Equal(1, PlayerPrefs.GetInt("first time endless"));
		Assert.Contains("countDownText: text \"3\"", Screen());
		Wait(4.5f);
		Assert.Contains("countDownText: text \"Go!\"", Screen());
		Assert.Equal(Vector3.zero, Find<WheelCar>().rigidbody.velocity);
		Wait(12);
		Assert.Equal(GameManager.allGameStates.InGame, State);
		Assert.True(int.Parse(UIManager.ui.distanceTravelledLabel.text) > 200);
		// the track: twelve pieces, built ahead of the car and removed behind it
		float z = Find<WheelCar>().transform.position.z;
		Assert.Equal(12, Engine.Live().FindAll(g => g.transform.parent == null && g.transform.Find("next") != null).Count);
		Assert.True(RndLevelCreator.rnd.m_level[0].transform.position.z > z + 300);
		Assert.True(RndLevelCreator.rnd.m_level[11].transform.position.z < z);

		// with seed 1 an obstacle on the road ends the run at about 840 m
		for (int i = 0; i < 60 && State == GameManager.allGameStates.InGame; i++) Wait(1);
		Assert.True(Play.Shown(UIManager.ui.revivePanel));
		Assert.Contains("reviveCostLabel: text \"100\"\n", Screen());
		Do("click UIManager DontRevive");
		string s = Screen();
		Assert.Contains("gameOverHeader: text \"Game Over\"\n", s);
		Assert.Contains("newHighScoreText: text \"NEW HIGH SCORE\"", s);
		int distance = Meters(UIManager.ui.gameOverDistance);
		int score = distance + 30 * int.Parse(UIManager.ui.gameOverNearMiss.text);
		Assert.True(distance > 500);
		Assert.Contains("gameOverScoreBoard: text \"" + score + "\"", s);
		Assert.Equal(score, PlayerPrefs.GetInt("High Score"));

		Do("click UIManager GotoMainMenu");
		Assert.Contains("endlessBest: text \"BEST DISTANCE - " + distance + " MTRS.\"", Screen());
	}

	[Fact]
	public void TheCarGathersSpeedToItsMaxAndObjectsInItsPathAnswer()
	{
		WheelCar car = Play.Endless();
		for (int i = 0; i < 5; i++, Wait(0.5f))
			Assert.InRange(car.rigidbody.velocity.magnitude, car.maxSpeed - 1, car.maxSpeed + 0.5f);
		Assert.InRange(int.Parse(car.m_speedText.Text.Replace(" kmh", "")), 86, 92);
		// the engine is louder with speed, short of full volume at 90 km/h
		Assert.InRange(car.GetComponent<CarSounds>().m_engineAS.volume, 0.6f, 0.65f);

		// a knocked cone pays 10 and is no crash
		GameObject cone = Play.Place(2, 20);
		Wait(1.5f);
		Assert.Equal("10", UIManager.ui.moneyInThisLevelText.text);
		Assert.Equal(1, GameConstants.totalCollisions);
		Assert.Equal(GameManager.allGameStates.InGame, State);
		Wait(3);
		Assert.True(cone == null);

		float fuel = car.currentFuel;
		GameObject pickup = Play.Place(15, 20);
		Wait(1.5f);
		Assert.True(pickup == null);
		Assert.InRange(car.currentFuel, fuel + 5, car.maxFuel);
		Assert.Equal(1, GameConstants.totalFuelColleted);

		Play.Place(0, 20);
		Wait(1.5f);
		Assert.Equal(GameManager.allGameStates.Revive, State);
		Assert.True(Play.Shown(UIManager.ui.revivePanel));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(20, GameManager.gameMananger.money);
	}

	[Fact]
	public void NitroPickupsArmABoostPastMaxSpeedAndImmunityTakesTheCarThroughAnObstacle()
	{
		WheelCar car = Play.Endless();
		for (int i = 0; i < 5; i++) Play.Place(3, 20 + 8 * i);
		Wait(3);
		Assert.Contains("nitroButtonsPanel/nitroButton: button interactable", Screen());
		Do("click UIManager UseNitro");
		Wait(1.5f);
		Assert.True(car.rigidbody.velocity.magnitude > car.maxSpeed + 5);
		Assert.DoesNotContain("nitroButton", Screen());

		Play.Place(6, 30);
		Wait(1.5f);
		Assert.True(car.bHasImmunity);
		Play.Place(0, 30);
		Wait(1.5f);
		Assert.Equal(GameManager.allGameStates.InGame, State);
		Assert.Equal(1, GameConstants.totalImmunityCollected);
	}

	[Fact]
	public void FuelSpentEndsTheRunWithDriftAndNearMissesInTheScore()
	{
		PlayerPrefs.SetInt("High Score", 99999);
		PlayerPrefs.SetInt("best distance covered", 5);
		WheelCar car = Play.Endless();
		Play.Place(8, 30, 3);
		Wait(2);
		Assert.Equal("1", UIManager.ui.nearMissLabel.text);
		Do("click UIManager SteerRight");
		Do("click UIManager HandbrakeOn");
		Wait(0.6f);
		Do("click UIManager HandbrakeOff");
		Do("click UIManager ResetSteering");
		Assert.True(car.skidingDistace > 1);
		// the drift turned the car off the road: nothing more in its way until the tank is empty
		Wait(40);
		Assert.True(car.currentFuel <= 0);
		string s = Screen();
		Assert.Contains("gameOverHeader: text \"Game Over\"\n", s);
		Assert.Contains("gameOverNearMiss: text \"1\"", s);
		// score = distance + drift * 2 + near misses * 30, of the unrounded values
		int distance = Meters(UIManager.ui.gameOverDistance), drift = Meters(UIManager.ui.gameOverDrift);
		Assert.True(drift > 0);
		Assert.InRange(int.Parse(UIManager.ui.gameOverScoreBoard.text), distance + drift * 2 + 30, distance + drift * 2 + 32);
		// a lower score keeps the high score; any distance at least the best is the new best
		Assert.Contains("highScoreText: text \"99999\"", s);
		Assert.Contains("newHighScoreText: text \"\"", s);
		Assert.Equal(distance, PlayerPrefs.GetInt("best distance covered"));
	}

	[Fact]
	public void ARevivePaysCoinsUpToEndlessReviveCountThenTheCrashEndsTheRun()
	{
		PlayerPrefs.SetInt("Money", 150);
		EnergySystem.energy.updateCoins();
		GameConstants.constants.EndlessReviveCount = 1;
		WheelCar car = Play.Endless();
		// deadly both by its tag and as a street object: still one crash, one revive
		Play.Place(0, 15).tag = "Death";
		Wait(1);
		Assert.True(Play.Shown(UIManager.ui.revivePanel));
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
		Do("click UIManager Revive");
		Assert.Equal("50", EnergySystem.energy.moneyLabel.text);
		Assert.Equal(50, PlayerPrefs.GetInt("Money"));
		Assert.False(Play.Shown(UIManager.ui.revivePanel));
		float at = car.GetDistanceDriven();
		Wait(11);
		Assert.Equal(GameManager.allGameStates.InGame, State);
		Assert.True(car.GetDistanceDriven() > at + 100);
		// the crash stopped the car, which cost health
		Assert.InRange(car.m_health, 1, 99);

		Play.Place(0, 15);
		Wait(1);
		Assert.False(Play.Shown(UIManager.ui.revivePanel));
		Assert.Contains("gameOverHeader: text \"Game Over\"\n", Screen());
	}

	[Fact]
	public void WithoutCoinsForTheReviveTheStoreOpensAndDontReviveEndsTheRun()
	{
		PlayerPrefs.SetInt("Money", 40);
		EnergySystem.energy.updateCoins();
		Play.Endless();
		Play.Place(0, 15);
		Wait(1);
		Do("click UIManager Revive");
		Assert.Contains("StoreManager/Window/Title", Screen());
		Assert.Equal(GameManager.allGameStates.Revive, State);
		Assert.Equal(40, PlayerPrefs.GetInt("Money"));
		Do("click EnergySystem BackButtonControl");
		Assert.DoesNotContain("StoreManager/Window/Title", Screen());
		Do("click UIManager DontRevive");
		Assert.Contains("gameOverHeader: text \"Game Over\"\n", Screen());
	}

	[Fact]
	public void ReleasingTheBrakeLetsTheCarGatherSpeedAgain()
	{
		WheelCar car = Play.Endless();
		Do("click UIManager NormalBrakeOn");
		Wait(3);
		float braked = car.rigidbody.velocity.magnitude;
		Do("click UIManager NormalBrakeOff");
		Wait(3);
		Assert.True(car.rigidbody.velocity.magnitude > braked + 5);
	}

	[Fact]
	public void EndlessCreditsAndMissionRewardsAreAddedToTheCoinsAndKeptAfterARestart()
	{
		Restart();
		Play.Endless();
		Play.Place(2, 20);
		Wait(1.5f);
		Play.Place(0, 20);
		Wait(1.5f);
		Do("click UIManager DontRevive");
		Assert.Contains("creditsTextEndless: text \"10\"", Screen());
		Assert.Equal("110", EnergySystem.energy.moneyLabel.text);
		Do("click UIManager GotoMainMenu");
		Play.Mission(0);
		Wait(12);
		Assert.Equal("210", EnergySystem.energy.moneyLabel.text);

		Restart();
		Assert.Equal("210", EnergySystem.energy.moneyLabel.text);
	}
}
