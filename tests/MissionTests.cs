/*
 * Plays missions from end to end: the briefing that holds time, the countdown, and winning at the
 * finish line. It also covers the lower reward for repeats and losses, losing by time, by fuel, or
 * by a crash with no revives left, paying to revive, and opening the next mission. Mission n
 * counts as finished when PlayerPrefs key n-1 is 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Job 12, missions: briefing, timer, finish line, rewards, losing by time or fuel, next mission.</summary>
public class MissionTests : GameTest
{
	[Fact]
	public void AMissionIsBriefedTimedAndWonAtTheFinishLineThenTheNextOneOpens()
	{
		Do("click MainMenuCentral PlayMissionGame 1");
		Do("click SelectLevel LoadMission");
		Do("click CarSelectNew PlayGame");
		Do("click UIManager OnFirstControlsOK");
		Do("click UIManager OnFirstTutorialsOK");
		string s = Screen();
		Assert.Contains("introPanel/timeToFinishBriefingLabel: text \"REACH IN 30 SECONDS\"", s);
		Assert.Contains("introPanel/missionLabel: text \"MISSION 1\"", s);
		Wait(2);
		// The briefing holds the level clock at zero.
		Assert.Equal(0, Time.timeSinceLevelLoad);

		Do("click UIManager OnIntroOk");
		Assert.DoesNotContain("introPanel", Screen());
		Wait(8);
		float left = float.Parse(UIManager.ui.timerLabel.text);
		// The 30 s limit minus about 8 s driven leaves 26 to 28.
		Assert.InRange(left, 26, 28);
		Wait(10);
		s = Screen();
		Assert.Contains("gameCompleteImage: image missionCompletedSprite\n", s);
		Assert.Contains("challangeRewardsText: text \"100\"\n", s);
		Assert.Contains("totalCoinsEarnedText: text \"100\"", s);
		Assert.Equal("200", EnergySystem.energy.moneyLabel.text);
		// A first win pays 100 and marks key 0 as finished.
		Assert.Equal(1, PlayerPrefs.GetInt("0"));
		// past the finish the car rolls on to the level's last piece: the track stays whole
		Assert.Equal(12, new HashSet<GameObject>(RndLevelCreator.rnd.m_level).Count);
		// No piece has been destroyed either.
		Assert.All(RndLevelCreator.rnd.m_level, piece => Assert.True(piece != null));

		Do("click UIManager Next");
		s = Screen();
		Assert.Contains("missionLabel: text \"MISSION 2\"", s);
		// Mission 2 allows 32 s, two more than the first.
		Assert.Contains("timeToFinishBriefingLabel: text \"REACH IN 32 SECONDS\"", s);
	}

	[Fact]
	public void ARepeatedWinPaysTheLowerRewardAndShowsANewCarWithinReach()
	{
		// Mission 1 is already won, so this win pays 20 instead of 100.
		PlayerPrefs.SetInt("0", 1);
		PlayerPrefs.SetInt("Money", 690);
		EnergySystem.energy.updateCoins();
		Play.Mission(0);
		Wait(12);
		string s = Screen();
		Assert.Contains("gameCompleteImage: image missionCompletedSprite\n", s);
		Assert.Contains("challangeRewardsText: text \"20\"\n", s);
		Assert.Contains("nextButton: button interactable", s);
		// 710 coins reach the second car's price: the new-car panel plays on the end screen, then hides itself
		Assert.NotNull(Find<NewAutoAvailable>());
		// Five seconds later the panel has removed itself.
		Wait(5);
		Assert.Null(Find<NewAutoAvailable>());
	}

	[Fact]
	public void AMissionIsLostByTimeOrByFuelForTheLowerRewardAndStaysOpen()
	{
		Play.Mission(0);
		Do("click UIManager NormalBrakeOn");
		// Standing still, the car is still in the race at 29 s and has timed out by 31 s against
		// the 30 s limit.
		Wait(29);
		Assert.Equal(GameManager.allGameStates.InGame, GameManager.gameMananger.currentGameState);
		Wait(2);
		string s = Screen();
		Assert.Contains("gameCompleteImage: image timeOutSprite\n", s);
		Assert.Contains("challangeRewardsText: text \"20\"\n", s);
		Assert.Contains("nextButton: button not interactable", s);
		// A loss leaves the mission unfinished and the next button disabled.
		Assert.Equal(0, PlayerPrefs.GetInt("0"));

		// level 17 gives 62 s, more than a tank of 60 lasts standing still
		Do("click UIManager GotoMainMenu");
		Assert.StartsWith("scene 3", Screen());
		WheelCar car = Play.Mission(16);
		Do("click UIManager NormalBrakeOn");
		// 61 s outlasts the 60-unit tank but not the 62 s limit, so fuel runs out first; this loss
		// pays 52.
		Wait(61);
		Assert.True(car.currentFuel <= 0);
		s = Screen();
		Assert.Contains("gameCompleteImage: image outOfFuelSprite\n", s);
		Assert.Contains("challangeRewardsText: text \"52\"\n", s);
		Assert.Equal(0, PlayerPrefs.GetInt("16"));
	}

	[Fact]
	public void ACrashCostsTheLevelsRevivePriceAndWithNoRevivesLeftEndsTheMissionAsCrashed()
	{
		Play.Mission(0);
		Wait(3);
		Play.Place(0, 20);
		Wait(1.5f);
		// A crash at 3 s offers revival for 50 coins; paying leaves 50 and the run goes on to a
		// win.
		Assert.True(Play.Shown(UIManager.ui.revivePanel));
		Assert.Contains("reviveCostLabel: text \"50\"\n", Screen());
		Do("click UIManager Revive");
		Assert.Equal("50", EnergySystem.energy.moneyLabel.text);
		Wait(15);
		Assert.Contains("gameCompleteImage: image missionCompletedSprite\n", Screen());

		// With no revives allowed for the level, the next crash ends the mission as crashed and
		// pays 20.
		GameConstants.constants.levelDynamics[0].revivePerLevel = 0;
		Do("click UIManager Replay");
		Do("click UIManager OnIntroOk");
		Wait(8.1f);
		Play.Place(0, 20);
		Wait(1.5f);
		string s = Screen();
		Assert.Contains("gameCompleteImage: image crashedSprite\n", s);
		Assert.Contains("challangeRewardsText: text \"20\"\n", s);
		Assert.False(Play.Shown(UIManager.ui.revivePanel));
	}
}
