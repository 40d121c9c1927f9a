/*
 * Drives the race scene's on-screen display and overlay screens: control layout, briefing,
 * countdown, pause, revive, and the win and lose result screens. It also turns button presses into
 * steering, braking and nitro on the player's car. Awake stores the instance in the static ui
 * field, and the class reads and writes the shared GameManager state, RndLevelCreator mode,
 * GameConstants and EnergySystem objects. Controller choice, camera, sensitivity, level progress,
 * money and high score are kept in PlayerPrefs. Pausing works by setting Time.timeScale to 0, and
 * screens are shown or hidden by moving their anchored positions on or off screen, while the
 * current game state decides which screens and timers respond.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class UIManager : MonoBehaviour 
{
	/// <summary>
	/// Static handle set in Awake; methods in this class also reach their own panels through it, as
	/// in DontRevive and the Select*Controls methods.
	/// </summary>
	public static UIManager ui;
	
	/// <summary>
	/// Leaderboard identifier used both when submitting the stored high score and when opening the
	/// leaderboard view.
	/// </summary>
	const string highScoreLeaderBoardID = "YOUR_LEADERBOARD_ID";
	
	public BirdCam cam;
	/// <summary>
	/// Its maximum and starting value come from the "Durability" preference in Start;
	/// UpdateFuelMeter then mirrors the car's current fuel into it.
	/// </summary>
	public Slider fuelMeter;
	public Slider NitroMeter;
	public Text distanceTravelledLabel;
	public Text skidingDistanceLabel;
	public Slider healthMeter;
	public Text nearMissLabel;
	public Transform distanceBlock;
	
	
	//Main Panels
	public RectTransform onScreenControllerPanel;
	public RectTransform accelerometerControllerPanel;
	
	/// <summary>
	/// Endless-mode result panel; ShowGameLoseScreen brings it into view by setting its anchored
	/// position to zero.
	/// </summary>
	public RectTransform gameOverPanel;
	public Text gameOverDistance;
	public Text gameOverDrift;
	public Text gameOverNearMiss;
	public Text gameOverScoreBoard;
	public Text countDownText;
	public Text highScoreText;
	public RectTransform pauseMenu;
	public Text timerLabel;
	public Text gameOverHeader;
	public GameObject introPanel;
	public RectTransform newHighScoreImage;
	public Text timeToFinishBriefingLabel;
	public Text missionLabel;
	
	public GameObject driftPopup;
	public GameObject nearMissPopup;
	
	public RectTransform revivePanel;
	public Text moneyInThisLevelText;
	/// <summary>
	/// Nitro charge on a 0 to 100 scale written by other code; Update shows the nitro buttons only
	/// above 99, and UseNitro resets it to 0.
	/// </summary>
	public float currentNitro;
	public Button nitroButton;
	public Slider nitroSlider;
	public Transform nitroMask;
	
	/// <summary>
	/// Mission result panel, brought into view by ShowGameOverScreen after the reward totals are
	/// filled in.
	/// </summary>
	public RectTransform gameCompleteScreen;
	public Text challangeRewardsText;
	public Text bonusEarnedText;
	public Text totalCoinsEarnedText;
	
	/// <summary>
	/// Decides which branch ShowGameOverScreen takes for a GameWin state: true pays the win reward
	/// and records the level as cleared, false pays the fallback reward. It is reset to false after
	/// each result screen.
	/// </summary>
	public bool bMissionCompleted;
	public Button nextButton;
	public Image gameCompleteImage;
	public Sprite gameFailedSprite;
	public Sprite crashedSprite;
	public Sprite outOfFuelSprite;
	public Sprite timeOutSprite;
	
	
	
	public RectTransform doYouReallyWantToQuitPanel;
	public RectTransform onScreenRightController;
	public RectTransform nitroButtonsPanel;
	
	//Endless mode credits
	public Text creditsTextMission ;
	public Text creditsTextEndless ;
	
	public bool readyToWin;
	
	
	//Challanges For the level
	public Text challange1;
	public Text challange2;
	/// <summary>
	/// Set when a mission was won; Replay and RestartGame only read it to choose the analytics
	/// source label.
	/// </summary>
	bool bGameWin = false;
	
	/// <summary>
	/// Every entry is deactivated once when either result screen runs, so none of the array entries
	/// may be null.
	/// </summary>
	public GameObject[] objectsToHideAfterGameOver;
	
	/// <summary>
	/// Tilt steering multiplier, loaded from the "accSensitivity" preference with 0.5 as the
	/// default and rewritten by the two sensitivity setters.
	/// </summary>
	float accSensitivity;
	
	public GameObject firstControlSelect;
	public GameObject firstTutorial;
	public GameObject firstTimePanel;
	
	public Button onScreenSelector;
	public Button accSelector;
	public Button onScreenRightSelector;
	
	public GameObject yoyo;
	/// <summary>
	/// alreadyWon guards both result screens so that rewards, saves and interstitial ads run only
	/// once per scene, even if a result method is called again.
	/// </summary>
	[HideInInspector]
	public bool alreadyWon;
	
	public GameObject newAutoAvailablePanel;
	
	public Sprite missionCompletedSprite;
	
	public Text newHighScoreText;
	public Text reviveCostLabel; 
	int reviveUsed =0;
	[HideInInspector]
	public int reviveCost;
	/// <summary>
	/// Start time for the countdown in scaled seconds since level load. It is 0 at first and is set
	/// to the pause moment when the app is paused while Waiting, so Countdown replays from 3 after
	/// the resume.
	/// </summary>
	float reviveTime;
	
	public GameObject feedbackPanel;
	public GameObject gameWinFeedBackButton;
	
	bool havePressedOK = false;
	
	public RectTransform upgradeButton;
	
	/// <summary>
	/// True while the revive panel is visible; it keeps HidePauseMenu from resuming time under the
	/// panel and keeps the revive cost label from being reset on repeated show calls.
	/// </summary>
	bool isShowingRevive = false;
	/// <summary>
	/// Set by the first Revive when the shared revive count is 0; ShowReviveScreen clears it and
	/// resets the count once two revives have been counted.
	/// </summary>
	bool haveRequestedAd = false;
	
	public GameObject tiltPanel;
	public GameObject leftPanel;
	public GameObject rightPanel;
	public Slider tiltSlider;
	
	public int missionReviveUsed=0;
	public int endlessReviveUsed=0;
	
	void Awake () 
	{
		// Assigned in Awake so the handle exists before any Start method runs; predefined levels
		// also enter Briefing here so early reads see that state.
		ui = this;
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
			GameManager.gameMananger.currentGameState = GameManager.allGameStates.Briefing;
	}
	
	// Use this for initialization
	void Start ()
	{
		bMissionCompleted = false;
		// Falls back to 0.5 when no sensitivity has been saved yet.
		accSensitivity = PlayerPrefs.GetFloat("accSensitivity",0.5f);
		// HidePauseMenu also settles the time scale for the current state, so this call leaves a
		// Briefing scene paused at 0.
		HidePauseMenu();
		// Durability is used as both the maximum and the starting value, so the fuel meter begins
		// full.
		fuelMeter.GetComponent<Slider>().maxValue = PlayerPrefs.GetInt("Durability");
		fuelMeter.value = PlayerPrefs.GetInt("Durability");
		
		// Game Mode 0 reads the mission controller key and any other value reads the endless one.
		// Both keys default to 1, the left on-screen layout, and 0 selects tilt. Any other stored
		// value selects the right-hand layout.
		if(PlayerPrefs.GetInt("Game Mode") == 0)                            
		{
			if(PlayerPrefs.GetInt("MissionController", 1) == 0)
			{
				// Unused controller panels are pushed 3000 units off screen rather than
				// deactivated, so they stay enabled but out of view.
				accelerometerControllerPanel.anchoredPosition = new Vector2(0,0);
				onScreenControllerPanel.anchoredPosition = new Vector2(3000,0);
				onScreenRightController.anchoredPosition = new Vector2(3000,0);
				GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ACCELEROMETER;
				nitroButtonsPanel.anchoredPosition = Vector2.zero;
				// The selector of the active scheme is made non-interactable, which marks it as
				// the current choice; the other two stay clickable.
				accSelector.interactable = false;
				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = true;
			}
			else if(PlayerPrefs.GetInt("MissionController", 1) == 1)
			{
				accelerometerControllerPanel.anchoredPosition = new Vector2(3000,0);
				onScreenControllerPanel.anchoredPosition = new Vector2(0,0);
				onScreenRightController.anchoredPosition = new Vector2(3000,0);
				GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ONSCREEN;
				nitroButtonsPanel.anchoredPosition = Vector2.zero;
				onScreenSelector.interactable = false;
				accSelector.interactable = true;
				onScreenRightSelector.interactable = true;
			}
			
			else
			{
				accelerometerControllerPanel.anchoredPosition = new Vector2(3000,0);
				onScreenControllerPanel.anchoredPosition = new Vector2(3000,0);
				onScreenRightController.anchoredPosition = new Vector2(0,0);
				GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ONSCREENRIGHT;
				// With the right-hand on-screen layout the nitro buttons move to this offset;
				// every other layout keeps them at the origin.
				nitroButtonsPanel.anchoredPosition = new Vector2(-809,16);
				onScreenRightSelector.interactable = false;
				accSelector.interactable = true;
				onScreenSelector.interactable = true;
				
			}
		}
		else
			
		{
			if(PlayerPrefs.GetInt("EndlessController", 1) == 0)
			{
				accelerometerControllerPanel.anchoredPosition = new Vector2(0,0);
				onScreenControllerPanel.anchoredPosition = new Vector2(3000,0);
				onScreenRightController.anchoredPosition = new Vector2(3000,0);
				GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ACCELEROMETER;
				nitroButtonsPanel.anchoredPosition = Vector2.zero;
				accSelector.interactable = false;
				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = true;
			}
			else if(PlayerPrefs.GetInt("EndlessController", 1) == 1)
			{
				accelerometerControllerPanel.anchoredPosition = new Vector2(3000,0);
				onScreenControllerPanel.anchoredPosition = new Vector2(0,0);
				onScreenRightController.anchoredPosition = new Vector2(3000,0);
				GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ONSCREEN;
				nitroButtonsPanel.anchoredPosition = Vector2.zero;
				onScreenSelector.interactable = false;
				accSelector.interactable = true;
				onScreenRightSelector.interactable = true;
			}
			
			
			else
			{
				accelerometerControllerPanel.anchoredPosition = new Vector2(3000,0);
				onScreenControllerPanel.anchoredPosition = new Vector2(3000,0);
				onScreenRightController.anchoredPosition = new Vector2(0,0);
				GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ONSCREENRIGHT;
				nitroButtonsPanel.anchoredPosition = new Vector2(-809,16);
				onScreenRightSelector.interactable = false;
				accSelector.interactable = true;
				onScreenSelector.interactable = true;
				
			}
		}
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
		{	GameManager.gameMananger.currentGameState = GameManager.allGameStates.Briefing;
			// The stored "Level" value is a zero-based index into levelDynamics, and the same
			// index is used for the time limit and the mission number.
			timeToFinishBriefingLabel.text = "REACH IN " + GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].timeForLevel.ToString() + " SECONDS";
			missionLabel.text = "MISSION " + GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].levelNumber;             
			
			// Challenge targets are read straight from the MaxNearMiss and MaxDrift preferences,
			// not from the level data.
			challange1.text = "Near Miss X " + PlayerPrefs.GetInt("MaxNearMiss") ;
			challange2.text = "Drift Distance X" + PlayerPrefs.GetInt("MaxDrift") ;
		}
		
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
		{
			ShowTimer(true);
			// Integer form of the remaining time: the time limit minus seconds since load, less
			// the five-second countdown. At load this shows the full limit plus up to 5, for
			// example 65 for a 60-second level.
			timerLabel.text = (GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].timeForLevel - (int)(Time.timeSinceLevelLoad - 5)).ToString();
		}
		
		Debug.Log("GameConstants.currentCamSetting - " + GameConstants.currentCamSetting);
		
		// Only settings 0, 1 and 2 map to a camera; any other value leaves the camera's own
		// setting in place.
		if(GameConstants.currentCamSetting==0 )
			cam.currentCam = BirdCam.allCamTypes.CHASE ;
		else if(GameConstants.currentCamSetting==1 )
			cam.currentCam = BirdCam.allCamTypes.FAR_CHASE;
		else if(GameConstants.currentCamSetting==2 )
			cam.currentCam = BirdCam.allCamTypes.COCKPIT;
		
		// Predefined levels stop time until the intro panel's OK button calls OnIntroOk; random
		// levels skip the briefing by calling it directly and moving the panel off screen.
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
		{
			introPanel.SetActive(true);
			Time.timeScale = 0;
		}
		else
		{
			OnIntroOk();
			havePressedOK=true;
			introPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(3000,0,0);
			Time.timeScale = 1;
		}
		
		// The distance block is only shown for random (endless) levels.
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
			distanceBlock.gameObject.SetActive(false);
		else
			distanceBlock.gameObject.SetActive(true);
		
		
		
		Debug.Log("first time mission = " + PlayerPrefs.GetInt("first time mission"));
		Debug.Log("first time endless = " + PlayerPrefs.GetInt("first time endless"));
		
		
		// Shows the first-time control selection once per mode, until OnFirstTutorialsOK stores
		// the mode's "first time" flag as 1. Time is frozen while it is open.
		if(PlayerPrefs.GetInt("Game Mode")  == 0)
		{
			Debug.Log("into mission mode");
			if(PlayerPrefs.GetInt("first time mission") != 1)
			{
				
				firstTimePanel.SetActive(true);
				firstControlSelect.SetActive(true);
			
				// The tilt sensitivity panel is shown only when Game Mode is 1, and then the left
				// and right panels shift down to make room; otherwise they take the upper
				// positions.
				if(PlayerPrefs.GetInt("Game Mode") == 1)
				{
					tiltPanel.SetActive(true);
					tiltPanel.transform.localPosition = new Vector3( tiltPanel.transform.localPosition.x, -156, tiltPanel.transform.localPosition.z);
					leftPanel.transform.localPosition = new Vector3( leftPanel.transform.localPosition.x, 114, leftPanel.transform.localPosition.z);
					rightPanel.transform.localPosition = new Vector3( rightPanel.transform.localPosition.x, -380, rightPanel.transform.localPosition.z);
				}
				else
				{
					tiltPanel.SetActive(false);
					leftPanel.transform.localPosition = new Vector3( leftPanel.transform.localPosition.x, 265, leftPanel.transform.localPosition.z);
					rightPanel.transform.localPosition = new Vector3( rightPanel.transform.localPosition.x, -260, rightPanel.transform.localPosition.z);
				}
				Time.timeScale = 0;
			}
			else
			{
				firstTimePanel.SetActive(false);
				firstControlSelect.SetActive(false);
			}
		}
		
		if(PlayerPrefs.GetInt("Game Mode")  == 1)
		{
			Debug.Log("into endless mode");
			if(PlayerPrefs.GetInt("first time endless") != 1)
			{
				firstTimePanel.SetActive(true);
				firstControlSelect.SetActive(true);
				if(PlayerPrefs.GetInt("Game Mode") == 1)
				{
					tiltPanel.SetActive(true);
					tiltPanel.transform.localPosition = new Vector3( tiltPanel.transform.localPosition.x, -156, tiltPanel.transform.localPosition.z);
					leftPanel.transform.localPosition = new Vector3( leftPanel.transform.localPosition.x, 114, leftPanel.transform.localPosition.z);
					rightPanel.transform.localPosition = new Vector3( rightPanel.transform.localPosition.x, -380, rightPanel.transform.localPosition.z);
				}
				else
				{
					tiltPanel.SetActive(false);
					leftPanel.transform.localPosition = new Vector3( leftPanel.transform.localPosition.x, 265, leftPanel.transform.localPosition.z);
					rightPanel.transform.localPosition = new Vector3( rightPanel.transform.localPosition.x, -260, rightPanel.transform.localPosition.z);
				}
				Time.timeScale = 0;
			}
			else
			{
				firstTimePanel.SetActive(false);
				firstControlSelect.SetActive(false);
			}
		}
		
		
	}
	
	void OnApplicationPause(bool pause)
	{
		// Pausing the app during a race or the pre-start countdown opens the pause menu; other
		// states ignore it, and nothing happens on resume.
		if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
		{
			if(pause)
			{
				ShowPauseMenu();
				EnergySystem.energy.pop = EnergySystem.currentPopUp.paused;
				
			}
		}
		
		else if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.Waiting)
		{
			if(pause)
			{
				ShowPauseMenu();
				EnergySystem.energy.pop = EnergySystem.currentPopUp.paused;
				// Recording the pause moment restarts the 3-2-1 countdown after the player
				// resumes, because Countdown measures from reviveTime.
				reviveTime = Time.timeSinceLevelLoad;
				
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Editor-only shortcut: pressing T wipes every saved preference.
		if(Application.isEditor && Input.GetKeyDown(KeyCode.T))
			PlayerPrefs.DeleteAll();
		// The button panel appears only once nitro reaches 100; values above 99 and below 100
		// still show the mask partly filled.
		if(currentNitro > 99)
		{
			nitroButton.interactable = true;
			nitroButtonsPanel.gameObject.SetActive(true);
		}
		else
		{
			nitroButtonsPanel.gameObject.SetActive(false);
			nitroButton.interactable = false;
		}
		
		nitroSlider.value =currentNitro;
		if(currentNitro < 100)
		{
			// The mask shrinks as nitro fills: 40 gives an x scale of 0.6, and at 100 or more the
			// scale is clamped to 0.
			nitroMask.localScale = new Vector3(1 - (currentNitro/100), 1f, 1f);
		}
		else
		{
			nitroMask.localScale = new Vector3(0f, 1f, 1f);
		}
		
		if(GameManager.gameMananger.myCar.currentCarControl == WheelCar.allCarControls.ACCELEROMETER )	
		{
			// Tilt steering scales the sideways acceleration by the sensitivity and a factor of 6,
			// so x = 0.2 with sensitivity 0.5 gives 0.6. The value is not clamped here.
			GameManager.gameMananger.myCar.steering = Input.acceleration.x * accSensitivity*6;
		}
		if(Input.GetKeyDown(KeyCode.C))
			SwitchCam();
	}
	
	
	public void SetAccelerationSensitivity(float sesitivity)
	{
		// Saves straight away so the chosen sensitivity survives a scene reload or restart.
		accSensitivity = sesitivity;
		PlayerPrefs.SetFloat("accSensitivity" , accSensitivity);
		PlayerPrefs.Save();
		
		Debug.Log("accSensitivity - " + accSensitivity);
	}
	
	public void SetAccelerationFirstTimePanel()
	{
		// Takes the value from the first-time panel's tilt slider instead of from an argument.
		accSensitivity = tiltSlider.value;
		PlayerPrefs.SetFloat("accSensitivity" , accSensitivity);
		PlayerPrefs.Save();
		
		Debug.Log("accSensitivity - " + accSensitivity);
		
	}
	
	
	//Pause Game
	public void ShowPauseMenu()
	{
		// Logs which mode the pause happened in before showing the menu.
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
		{
			FlurryAndroid.logEvent("Challenge - Pause Screen");
		}
		else
		{
			FlurryAndroid.logEvent("Endless - Pause Screen");
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.paused;
		// Unlike the focus-loss path, this opens the banner ad along with the pause menu.
		AdsCustom.ads.ShowBannerAd();
		pauseMenu.anchoredPosition3D = Vector3.zero;
		// Freezing time also stops Countdown and the timer, which use scaled time since level
		// load.
		Time.timeScale = 0;
		GameManager.gameMananger.bGamePaused = true;
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		// Losing focus only pauses during an active race. It logs, marks the popup, hides the
		// banner and freezes time the same way as ShowPauseMenu.
		if(!focusStatus && GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
		{
			
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
			{
				FlurryAndroid.logEvent("Challenge - Pause Screen");
			}
			else
			{
				FlurryAndroid.logEvent("Endless - Pause Screen");
			}
			EnergySystem.energy.pop = EnergySystem.currentPopUp.paused;
			AdsCustom.ads.HideBannerAd();
			pauseMenu.anchoredPosition3D = Vector3.zero;
			Time.timeScale = 0;
			GameManager.gameMananger.bGamePaused = true;
		}
		
	}
	
	//Hide Pause Game during onPause and on Replay
	public void HidePauseMenu()
	{
		
		
		// Also runs from Start, so this object and the energy system must be set up before the
		// first frame.
		yoyo.SetActive(false);

		// The banner returns only when resuming an active race.
		if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
		{
			AdsCustom.ads.ShowBannerAd();
		}
				
		
		
		if(EnergySystem.energy != null)
			EnergySystem.energy.HideEnergyBar(); 
		
		// The popup marker goes back to other, which OnApplicationPause and ShowPauseMenu switch
		// to paused.
		EnergySystem.energy.pop = EnergySystem.currentPopUp.other;
		Time.timeScale = 1;
		pauseMenu.anchoredPosition3D = new Vector3(-2000, 0, 0);
		GameManager.gameMananger.bGamePaused = false;
		
		// Order matters here: time is first resumed, then Briefing stays frozen, Waiting runs
		// again so the countdown can continue, and an open revive screen freezes everything again.
		if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.Briefing || GameManager.gameMananger.currentGameState == GameManager.allGameStates.Waiting)
		{
			Time.timeScale = 0;
		}
		
		if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.Waiting)
		{
			Time.timeScale = 1;
		}
		
		if(isShowingRevive)
		{
			Time.timeScale = 0;
		}
	}
	
	//Show the Timer if in Challange mode
	public void ShowTimer(bool show)
	{
		// The label shows the remaining time rounded to two decimals. For example, a 60-second
		// limit at 20 seconds since load gives 60 - 15 = 45.
		float t = 0;
		if(show)
		{
			// The fuel meter is pushed off screen in timed levels, since time replaces fuel there.
			fuelMeter.transform.position = new Vector3(-5000,0,0);
			t = GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].timeForLevel - (Time.timeSinceLevelLoad - 5);
			timerLabel.text = System.Math.Round(t, 2).ToString();
			// Running out of time sets GameWin. The outcome screen then depends on
			// bMissionCompleted, which stays false unless other code sets it.
			if(t <= 0)
			{
				GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameWin;
			}
		}
		else
		{
			
			// Hiding clears the text and moves the label off screen.
			timerLabel.text = string.Empty;
			timerLabel.transform.position = new Vector3(-5000,0,0);
		}
	}
	
	//Show the Drift points
	public void DriftPopUP(bool show)
	{
		if(show)
		{
			// Showing plays the popup's position tween forward and hiding plays it in reverse, so
			// calls should alternate to stay in step.
			driftPopup.GetComponent<TweenPosition>().PlayForward();
		}
		else
		{
			driftPopup.GetComponent<TweenPosition>().PlayReverse();
		}
	}
	
	//Show the Near miss points
	public void NearMissPopUP(bool show)
	{
		if(show)
		{
			nearMissPopup.GetComponent<TweenPosition>().PlayForward();
		}
		else
		{
			nearMissPopup.GetComponent<TweenPosition>().PlayReverse();
		}
	}
	
	//Show the countdown timer when starting the game
	public void Countdown()
	{
		// Called with time measured from reviveTime. Before +2 s it shows 3 and locks the car in
		// place, before +3 it shows 2, before +4 it shows 1, and before +5 it shows Go!. After
		// that the car is released and Waiting becomes InGame.
		float sec = Time.timeSinceLevelLoad;
		timerLabel.text = GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].timeForLevel.ToString();
		// The timer label keeps the full level time during the countdown; ShowTimer replaces it
		// once racing.
		if(sec < (reviveTime + 2))
		{
			
			GameManager.gameMananger.myCar.enabled = false;
			countDownText.gameObject.SetActive(true);
			countDownText.text = "3";
			// Resetting pitch and roll while keeping the heading puts a tilted or flipped car back
			// upright for the restart.
			GameManager.gameMananger.myCar.transform.eulerAngles = new Vector3(0,GameManager.gameMananger.myCar.transform.eulerAngles.y, 0);
			
			GameManager.gameMananger.myCar.acceleration =0;
			GameManager.gameMananger.myCar.usingNormalBrake=true;
			// High drag, no acceleration, the brake and frozen constraints together keep the car
			// from moving during 3.
			GameManager.gameMananger.myCar.rigidbody.drag = 100;
			GameManager.gameMananger.myCar.rigidbody.constraints =  RigidbodyConstraints.FreezeAll;
			
			
		}
		
		else if(sec < (reviveTime + 3))
		{
			countDownText.text = "2";
			GameManager.gameMananger.myCar.enabled = false;
			
		}
		
		else if(sec < 4 + reviveTime)
		{
			countDownText.text = "1";
			GameManager.gameMananger.myCar.enabled = false;
		}
		
		else if(sec < 5 + reviveTime)
		{
			countDownText.text = "Go!";
			GameManager.gameMananger.myCar.enabled = false;
			// Constraints are released on Go! but the car component stays disabled until the final
			// branch.
			GameManager.gameMananger.myCar.rigidbody.constraints =  RigidbodyConstraints.None;
		}
		
		else
		{
			
			
			
			countDownText.text = string.Empty;
			GameManager.gameMananger.myCar.enabled = true;
			countDownText.gameObject.SetActive(false);
			// Only a Waiting state is promoted, so a call made in any other state leaves the state
			// as it is.
			if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.Waiting)
				GameManager.gameMananger.currentGameState = GameManager.allGameStates.InGame;
			
			// Restores the values the first branch overrode: full throttle, no brake and zero
			// drag.
			GameManager.gameMananger.myCar.acceleration =1;
			GameManager.gameMananger.myCar.usingNormalBrake=false;
			GameManager.gameMananger.myCar.rigidbody.drag = 0;
		}
	}
	
	//Reviving Game when car is stuck or destroyed
	public void ShowReviveScreen(bool show)
	{
		if(show)
		{
			
			// The banner is hidden while the revive offer is on screen.
			AdsCustom.ads.HideBannerAd();
			revivePanel.anchoredPosition3D  = Vector3.zero;
			EnergySystem.energy.pop = EnergySystem.currentPopUp.revive;
			
			// After two counted revives that began with an ad request, the request flag and the
			// shared revive count both reset to zero, starting a new cycle.
			if(GameConstants.constants.reviveCount ==2 && haveRequestedAd)
			{
				haveRequestedAd = false;
				print("showing");
				GameConstants.constants.reviveCount =0;
			}
			
			// The cost label and analytics are filled only when the panel first appears, not on
			// repeat show calls. Missions use the level's coinsPerRevive and endless uses one
			// shared price.
			if(!isShowingRevive)
			{
				if(PlayerPrefs.GetInt("Game Mode") == 0)
				{
					FlurryAndroid.logEvent("Challenge Revive " + (PlayerPrefs.GetInt("Level") + 1).ToString());
					Debug.Log("level no - " + PlayerPrefs.GetInt("Level"));
					reviveCostLabel.text = ""+GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].coinsPerRevive;
					
				}
				else
				{	FlurryAndroid.logEvent("Endless Revive");
					reviveCostLabel.text = ""+GameConstants.constants.EndlessReviveCoin;
					
				}
			}
			
			// Set after the cost setup so only the first show call takes that branch.
			isShowingRevive = true;
			
		}
		else
		{
			// Hiding moves the panel off screen and clears the flag, so HidePauseMenu may resume
			// time again.
			revivePanel.anchoredPosition3D  = new Vector3(5000,0,0);
			isShowingRevive = false;
		}
	}
	
	
	//Dont Revive Auto
	public void DontRevive()
	{
		// Declining a revive freezes time and then ends the run according to mode.
		GameManager.gameMananger.bRevive = true;
		EnergySystem.energy.pop = EnergySystem.currentPopUp.other;
		Time.timeScale = 0;
		// Random (endless) levels end as GameLose, which leads to ShowGameLoseScreen, while
		// predefined missions end as GameWin with the crashed image.
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.random)
		{
			Dictionary<string,string> propsList = new Dictionary<string, string>();
			propsList.Add("Prop - " , "Cancel"  );
			FlurryAndroid.logEvent("Endless Revive Used " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
			
			GameManager.gameMananger.currentGameState  = GameManager.allGameStates.GameLose; 
		}
		else
		{
			Dictionary<string,string> propsList = new Dictionary<string, string>();
			propsList.Add("Prop - " , "Cancel"  );
			FlurryAndroid.logEvent("Challenge Revive Used " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
			
			// Set through the static handle, so the crash image lands on the registered instance's
			// result screen.
			ui.gameCompleteImage.sprite = ui.crashedSprite; 
			GameManager.gameMananger.currentGameState  = GameManager.allGameStates.GameWin; 
		}
		
		ShowReviveScreen(false);
		
	}
	
	
	
	//Show Gameover Screen for both Game Win and Game Lose
	public void ShowGameOverScreen()
	{
		AdsCustom.ads.HideBannerAd();
		
		// Runs once per scene; the GameWin branch fills and shows the mission result, and the
		// shared tail saves achievements, plays an interstitial and hides game objects.
		if(!alreadyWon)
		{
			
			if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.GameWin)
			{
				
				yoyo.SetActive(true);
				FlurryAndroid.logEvent("End Screen - Challenge");
				FlurryAndroid.logEvent("End Screen");
				if(bMissionCompleted)
				{
					// The completion flag for a level is stored under the level index turned into
					// a string, such as "3", with 1 meaning cleared. A first clear pays
					// moneyOnWin.
					if(PlayerPrefs.GetInt(PlayerPrefs.GetInt("Level").ToString()) ==0)
						challangeRewardsText.text = GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].moneyOnWin.ToString();
					else
						challangeRewardsText.text = RndLevelCreator.rnd.allLevels[PlayerPrefs.GetInt("Level")].moneyOnLose.ToString();
					
					upgradeButton.anchoredPosition = new Vector2(4000,0);
					bGameWin = true;
					
					gameWinFeedBackButton.SetActive(true);
					
					// Five seconds are taken off for the countdown, so the duration counts racing
					// time only.
					int timeTaken = (int) (Time.timeSinceLevelLoad - 5f);
					Debug.Log(timeTaken);
					
					Dictionary<string,string> propsList = new Dictionary<string, string>();
					propsList.Add("Coins " , GameManager.gameMananger.money.ToString() );
					propsList.Add("Auto used " ,  (PlayerPrefs.GetInt("Current Car") + 1).ToString());
					propsList.Add("Duration " ,  timeTaken.ToString());
					print("Auto used " +  (PlayerPrefs.GetInt("Current Car") + 1).ToString());
					FlurryAndroid.logEvent("Challenge - Win Level " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
					
					// Marks this level index as cleared under its own numeric key before the
					// achievement and last-level checks below read such keys.
					PlayerPrefs.SetInt(PlayerPrefs.GetInt("Level").ToString(),1);
					PlayerPrefs.Save(); 
					
					// Once index 19 has been cleared, the "Licensed" achievement is unlocked and
					// saved.
					if(PlayerPrefs.GetInt(19.ToString()) == 1)
					{
						GameConstants.constants.UnlockAchievements("Licensed");
						GameConstants.constants.SaveAchievements();
						
					}
					// After index 49 is cleared, Next is disabled on the win screen.
					if(PlayerPrefs.GetInt(49.ToString()) == 1)
					{
						nextButton.interactable = false;
					}
					
					
					
					gameCompleteImage.sprite = missionCompletedSprite;
					print("added here");
				}
				else
				{
					
					
					// A failed mission pays moneyOnLose, and Next stays disabled unless the level
					// was cleared in an earlier run.
					challangeRewardsText.text = RndLevelCreator.rnd.allLevels[PlayerPrefs.GetInt("Level")].moneyOnLose.ToString();
					
					if(PlayerPrefs.GetInt(PlayerPrefs.GetInt("Level").ToString()) == 0)
						nextButton.interactable = false;
				}
				
				
				bonusEarnedText.text = GameManager.gameMananger.money.ToString();
				
				
				// The total is parsed back from the two label texts, so both labels must hold
				// plain integers; a win reward of 200 and a bonus of 35 give 235, which is added
				// to wallet and lifetime money.
				totalCoinsEarnedText.text = (System.Convert.ToInt32(challangeRewardsText.text)+ System.Convert.ToInt32(bonusEarnedText.text)).ToString();
				EnergySystem.energy.totalMoney += System.Convert.ToInt32(challangeRewardsText.text) +  System.Convert.ToInt32(bonusEarnedText.text);
				GameConstants.totalMoneyCollected += System.Convert.ToInt32(challangeRewardsText.text) + System.Convert.ToInt32(bonusEarnedText.text);
				
				
				gameCompleteScreen.anchoredPosition3D  = Vector3.zero;
				
				EnergySystem.energy.moneyLabel.text = EnergySystem.energy.totalMoney.ToString();
				// Money is written to PlayerPrefs here, but the save happens in a later Save call,
				// such as the one in ShowGameLoseScreen or elsewhere.
				PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
				
				bMissionCompleted = false;
				
				// Setting Other stops the timer and lets GotoMainMenu leave without asking for
				// confirmation.
				GameManager.gameMananger.currentGameState = GameManager.allGameStates.Other; 
				ShowAutoAvailable();
				
				
				// Time runs again so the result screen's tweens and buttons respond.
				Time.timeScale = 1;
			}
			
			GameConstants.constants.SaveAchievements();
			AdsCustom.ads.HideBannerAd();
			AdsCustom.ads.ShowInterstitialAD();
			// Runs even when the state was not GameWin, so the first call always hides these
			// objects and plays the interstitial.
			for(int i =0; i < objectsToHideAfterGameOver.Length; i++)
			{
				objectsToHideAfterGameOver[i].SetActive(false);
			}
			GameManager.gameMananger.currentGameState = GameManager.allGameStates.Other; 
			bMissionCompleted = false;
			// From here on, neither result method will run again in this scene.
			alreadyWon = true;
			
			
		}
		
		
	}
	
	//Show GameOver Screen when you loose the game
	public void ShowGameLoseScreen()
	{
		AdsCustom.ads.HideBannerAd();
		// This object is switched on even when the guard below skips the rest of the method.
		yoyo.SetActive(true);
		if(!alreadyWon)
		{
			
			if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.GameLose)
			{
				string distance = string.Empty;
				// Buckets the distance for analytics: the upper bound of each range is inclusive,
				// and runs shorter than 50 m leave the bucket as an empty string.
				if(GameManager.gameMananger.myCar.GetDistanceDriven() >= 50 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 100 )
				{
					distance = "50 -100";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 100 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 200 )
				{
					distance = "101 - 200";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 200 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 300 )
				{
					distance = "201 - 300";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 300 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 400 )
				{
					distance = "301 - 400";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 400 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 500 )
				{
					distance = "401 - 500";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 500 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 1000 )
				{
					distance = "501 - 1000";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 1000 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 1500 )
				{
					distance = "1001 - 1500";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 1500 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 2000 )
				{
					distance = "1501 - 2000";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 2000 && GameManager.gameMananger.myCar.GetDistanceDriven() <= 3000 )
				{
					distance = "2001 - 3000";
				}
				else if(GameManager.gameMananger.myCar.GetDistanceDriven() > 3000 )
				{
					distance = "3000+";
				}
				
				Dictionary<string,string> propsList = new Dictionary<string, string>();
				propsList.Add("Distance " , distance);
				propsList.Add("Coins " , moneyInThisLevelText.text );
				
				propsList.Add("Auto used " ,  (PlayerPrefs.GetInt("Current Car") + 1).ToString());
				FlurryAndroid.logEvent("End Screen - Endless ",propsList);
				FlurryAndroid.logEvent("End Screen");
				gameOverDistance.text = ((int)GameManager.gameMananger.myCar.GetDistanceDriven()).ToString() + " mts" ;
				gameOverDrift.text = ((int)GameManager.gameMananger.myCar.skidingDistace).ToString() + " mts" ;
				gameOverNearMiss.text = GameManager.gameMananger.myCar.nearMissCount.ToString();
				// Score is distance plus twice the drift plus 30 per near miss. For example, 800 m
				// with 50 m of drift and 3 near misses gives 800 + 100 + 90 = 990.
				GameManager.gameMananger.highScore = (int)(GameManager.gameMananger.myCar.GetDistanceDriven() + GameManager.gameMananger.myCar.skidingDistace*2 + GameManager.gameMananger.myCar.nearMissCount*30);
				
				// The best distance is saved even on a tie, so equal runs rewrite the same value.
				if((int)GameManager.gameMananger.myCar.GetDistanceDriven() >= GameConstants.BestDistanceCovered)
				{
					GameConstants.BestDistanceCovered = (int)GameManager.gameMananger.myCar.GetDistanceDriven();
					PlayerPrefs.SetInt("best distance covered", GameConstants.BestDistanceCovered);
					PlayerPrefs.Save();
					Debug.Log("Best distance - " + PlayerPrefs.GetInt("best distance covered").ToString());
				}
				
				
				
				
				gameOverScoreBoard.text = GameManager.gameMananger.highScore.ToString();
				// Only a strictly higher score replaces the stored high score and shows the
				// new-high-score text.
				if(GameManager.gameMananger.highScore > PlayerPrefs.GetInt("High Score"))
				{
					newHighScoreText.text = "NEW HIGH SCORE";
					PlayerPrefs.SetInt("High Score",GameManager.gameMananger.highScore);
					PlayerPrefs.Save();
				}
				
				creditsTextEndless.text = moneyInThisLevelText.text;
				
				
				// Coins earned are parsed from the in-race money label, so UpdateMoneyLabel must
				// have written a numeric value before this runs.
				GameConstants.totalMoneyCollected += System.Convert.ToInt32(moneyInThisLevelText.text);
				EnergySystem.energy.totalMoney += System.Convert.ToInt32(moneyInThisLevelText.text);
				EnergySystem.energy.moneyLabel.text = EnergySystem.energy.totalMoney.ToString();
				PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
				
				highScoreText.text = PlayerPrefs.GetInt("High Score").ToString();
				gameOverPanel.anchoredPosition3D = Vector3.zero;
				
				gameOverHeader.text = "Game Over";
				
				PlayerPrefs.Save();
				
				
				
				
				// The stored high score, not this run's score, is submitted, and only when the
				// player is already signed in; nothing prompts for sign-in here.
				if(Prime31.PlayGameServices.isSignedIn())
				{
					Prime31.PlayGameServices.submitScore(highScoreLeaderBoardID,PlayerPrefs.GetInt("High Score",0));
				}
				GameManager.gameMananger.currentGameState = GameManager.allGameStates.Other; 
				ShowAutoAvailable();
				
				
				Time.timeScale = 1;
			}
			GameConstants.constants.SaveAchievements();
			AdsCustom.ads.HideBannerAd();
			AdsCustom.ads.ShowInterstitialAD();
			GameManager.gameMananger.currentGameState = GameManager.allGameStates.Other;
			for(int i =0; i < objectsToHideAfterGameOver.Length; i++)
			{
				objectsToHideAfterGameOver[i].SetActive(false);
			}
			
			alreadyWon = true;
		}
	}
	
	/// <summary>
	/// Shows the new-vehicle panel if the wallet covers any still-locked vehicle: 700 for 2, 1140
	/// for 3, 1700 for 4 and 2500 for 5. The keys join with no space, as in "auto 2Is Unlocked",
	/// and the panel is never hidden here.
	/// </summary>
	void ShowAutoAvailable()
	{
		if(EnergySystem.energy.totalMoney  >= 700 && PlayerPrefs.GetInt("auto 2"+ "Is Unlocked") == 0)
		{
			newAutoAvailablePanel.SetActive(true);
		}
		if(EnergySystem.energy.totalMoney >= 1140 && PlayerPrefs.GetInt("auto 3"+ "Is Unlocked") == 0)
		{
			newAutoAvailablePanel.SetActive(true);
		}
		if(EnergySystem.energy.totalMoney >= 1700 && PlayerPrefs.GetInt("auto 4"+ "Is Unlocked") == 0)
		{
			newAutoAvailablePanel.SetActive(true);
		}
		if(EnergySystem.energy.totalMoney >= 2500 && PlayerPrefs.GetInt("auto 5"+ "Is Unlocked") == 0)
		{
			newAutoAvailablePanel.SetActive(true);
		}
		
	}
	
	
	
	//Applications buttons
	public void Replay()
	{
		
		// A frozen time scale is taken to mean the call came from the pause menu; otherwise it
		// came from a result screen.
		if(Time.timeScale == 0)
		{
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
				FlurryAndroid.logEvent("Challenge - Replay (From Pause Screen)");
			else
				FlurryAndroid.logEvent("Endless - Replay (From Pause Screen)");
		}
		else
		{
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
			{
				if(bGameWin)
				{
					Dictionary<string,string>  propsList = new Dictionary<string, string>();
					propsList.Add("Source - " , "Win Screen"  );
					FlurryAndroid.logEvent("Challenge - Replay " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
				}
				else
				{
					Dictionary<string,string>  propsList = new Dictionary<string, string>();
					propsList.Add("Source - " , "Lose Screen"  );
					FlurryAndroid.logEvent("Challenge - Replay " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
				}
			}	
			else
			{
				Dictionary<string,string>  propsList = new Dictionary<string, string>();
				propsList.Add("Auto used " , (PlayerPrefs.GetInt("Current Car")).ToString()  );
				
				FlurryAndroid.logEvent("Endless - Replay Level",propsList);
			}
		}
		
		// Replaying costs one energy unit; the scene reloads only if it was spent, otherwise the
		// not-enough-health prompt opens and the popup becomes recharge.
		if(EnergySystem.energy.UseEnergy(1))
			Application.LoadLevel(Application.loadedLevel);
		else
		{
			NotEnoughHealth.health.ShowNotEnoughHealth();
			EnergySystem.energy.pop = EnergySystem.currentPopUp.recharge;
		}
		
		
	}
	
	//For the Intro Screen 
	public void OnIntroOk()
	{
		// Only a predefined level in Briefing moves on to Waiting, which starts the countdown;
		// random levels reach here from Start and keep their state.
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
		{
			if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.Briefing)
			{
				GameManager.gameMananger.currentGameState = GameManager.allGameStates.Waiting;
			}
		}
		// The panel is moved away and deactivated, and time resumes so the countdown can run.
		introPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(3000,3000);
		Time.timeScale = 1;
		
		introPanel.SetActive(false);
		havePressedOK =true;
		
	}
	
	
	//Switch Camera (Cockpit , Chase , Far Chase)
	public void SwitchCam() 
	{   
		// Cycles 0 → 1 → 2 → 0 and saves the choice under "currentUserCam" at once.
		GameConstants.currentCamSetting++;
		if(GameConstants.currentCamSetting > 2)
			GameConstants.currentCamSetting = 0;
		
		PlayerPrefs.SetInt("currentUserCam",GameConstants.currentCamSetting);
		PlayerPrefs.Save();
		if (GameConstants.currentCamSetting == 0) 
		{
			
			cam.currentCam = BirdCam.allCamTypes.CHASE ;
		}
		else if (GameConstants.currentCamSetting== 1) 
		{
			cam.currentCam = BirdCam.allCamTypes.FAR_CHASE;;
		}
		else if (GameConstants.currentCamSetting == 2) 
		{
			cam.currentCam = BirdCam.allCamTypes.COCKPIT;
		}
	}
	
	//Apply the selected controller
	public void ChangeController()
	{
		// Does nothing until the car exists. It applies the stored controller for the current mode
		// to both panel layout and car control.
		if(GameManager.gameMananger.myCar !=null)
		{
			// Unlike Start, these keys are read without a default, so a missing key gives 0 and
			// selects tilt. Value 2 gives the right-hand layout and 1 the left on-screen layout.
			if(PlayerPrefs.GetInt("Game Mode") == 0)    //Mission Mode
			{
				if(PlayerPrefs.GetInt("MissionController") == 2)         // on Screen Right
				{
					accelerometerControllerPanel.anchoredPosition = new Vector2(3000,0);
					onScreenControllerPanel.anchoredPosition = new Vector2(3000,0);
					onScreenRightController.anchoredPosition = new Vector2(0,0);
					GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ONSCREENRIGHT;
					nitroButtonsPanel.anchoredPosition = new Vector2(-809,16);
				}
				
				else if(PlayerPrefs.GetInt("MissionController") == 1)                 //On Scree Left 
				{
					accelerometerControllerPanel.anchoredPosition = new Vector2(3000,0);
					onScreenControllerPanel.anchoredPosition = new Vector2(0,0);
					onScreenRightController.anchoredPosition = new Vector2(3000,0);
					GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ONSCREEN;
					nitroButtonsPanel.anchoredPosition = Vector2.zero;
				}
				
				else
				{
					// Any value other than 1 or 2 falls back to tilt controls.
					accelerometerControllerPanel.anchoredPosition = new Vector2(0,0);
					onScreenControllerPanel.anchoredPosition = new Vector2(3000,0);
					onScreenRightController.anchoredPosition = new Vector2(3000,0);
					GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ACCELEROMETER;
					nitroButtonsPanel.anchoredPosition = Vector2.zero;
				}
			}
			else                //Endless mode
			{
				if(PlayerPrefs.GetInt("EndlessController") == 2)    // onscreenright
				{
					accelerometerControllerPanel.anchoredPosition = new Vector2(3000,0);
					onScreenControllerPanel.anchoredPosition = new Vector2(3000,0);
					onScreenRightController.anchoredPosition = new Vector2(0,0);
					GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ONSCREENRIGHT;
					nitroButtonsPanel.anchoredPosition = new Vector2(-809,16);
				}
				
				else if(PlayerPrefs.GetInt("EndlessController") == 1)        // onscreenleft
				{
					accelerometerControllerPanel.anchoredPosition = new Vector2(3000,0);
					onScreenControllerPanel.anchoredPosition = new Vector2(0,0);
					onScreenRightController.anchoredPosition = new Vector2(3000,0);
					GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ONSCREEN;
					nitroButtonsPanel.anchoredPosition = Vector2.zero;
				}
				
				else
				{
					accelerometerControllerPanel.anchoredPosition = new Vector2(0,0);
					onScreenControllerPanel.anchoredPosition = new Vector2(3000,0);
					onScreenRightController.anchoredPosition = new Vector2(3000,0);
					GameManager.gameMananger.myCar.currentCarControl = WheelCar.allCarControls.ACCELEROMETER;
					nitroButtonsPanel.anchoredPosition = Vector2.zero;
				}
			}
		}
	}
	
	
	
	void OnEnable()
	{
		
	}
	
	
	//Update the Fuel Meter
	public void UpdateFuelMeter()
	{
		
		// Assumes fuel uses the same scale as the meter maximum taken from "Durability" in Start.
		fuelMeter.value =  GameManager.gameMananger.myCar.currentFuel ;
		
	}
	
	//Update Nitro Meter
	public void UpdateNitroMeter()
	{
		
		NitroMeter.value =  GameManager.gameMananger.myCar.currentNitro;	
		
	}
	
	//Update the Health Meter	
	public void UpdateHealthMeter()
	{
		healthMeter.value = GameManager.gameMananger.myCar.m_health;
	}
	
	//Uodate the Mone Label
	public void UpdateMoneyLabel()
	{
		moneyInThisLevelText.text = GameManager.gameMananger.money.ToString();
	}
	
	
	//Update the Distance Travelled Label
	public void UpdateDistanceTravelled()
	{
		if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
		{
			// Distances are truncated to whole numbers and only refreshed while racing, so the
			// labels freeze during countdown and after the race ends.
			distanceTravelledLabel.text = ((int)GameManager.gameMananger.distance).ToString();
			skidingDistanceLabel.text = ((int)GameManager.gameMananger.driftDistance).ToString();
			
		}
	}
	
	//Use Nitro 
	public void UseNitro()
	{
		// Nitro cannot be fired during the countdown. Otherwise the car burns it and the local
		// charge drops to 0, which hides the button on the next Update.
		if(GameManager.gameMananger.currentGameState != GameManager.allGameStates.Waiting)
		{
			GameManager.gameMananger.myCar.ConsumeNitro();
			currentNitro = 0;
			print("Nitro");
		}
	}
	
	//Use Immunity
	public void UseImmunity()
	{
		GameManager.gameMananger.myCar.UseImmunity();
	}
	
	//Steering Function
	public void SteerLeft()
	{
		print("Here");
		// Button steering uses full lock values: -1 for left, 1 for right, and 0 from
		// ResetSteering.
		GameManager.gameMananger.myCar.steering = -1;
	}
	
	//Steering Function
	public void SteerRight()
	{
		GameManager.gameMananger.myCar.steering = 1;
	}
	
	//Stop Steering Function
	public void ResetSteering()
	{
		GameManager.gameMananger.myCar.steering = 0;
	}
	
	//Finally Revive
	public void Revive()
	{
		Revive(false);
	}
	
	// A watched video revives free (UnityAdsHelper._handleFinished).
	public void Revive(bool free)
	{
		// Starts an ad-request cycle on the first revive of a round; ShowReviveScreen ends the
		// cycle after the count reaches 2.
		if(GameConstants.constants.reviveCount == 0 && !haveRequestedAd)
		{
			print("Requesting");
			haveRequestedAd = true;
		}
		GameConstants.constants.reviveCount++;
		countDownText.gameObject.SetActive(true);
		AdsCustom.ads.ShowBannerAd();
		// The level creator performs the actual revive, and free is passed through so it can
		// charge or skip the cost.
		RndLevelCreator.rnd.Revive(free);
		if(PlayerPrefs.GetInt("Game Mode") == 0)
		{
			Dictionary<string,string> propsList = new Dictionary<string, string>();
			propsList.Add("Prop - " , "Coin"  );
			FlurryAndroid.logEvent("Challenge Revive Used " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
			// Refreshes the cost label so the next revive offer shows the current price.
			reviveCostLabel.text = ""+GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].coinsPerRevive;
			
		}
		else
		{
			Dictionary<string,string> propsList = new Dictionary<string, string>();
			propsList.Add("Prop - " , "Coin"  );
			FlurryAndroid.logEvent("Endless Revive Used " ,propsList);
			reviveCostLabel.text = ""+GameConstants.constants.EndlessReviveCoin;
			
		}
	}
	
	public void ShowWatchAVideo()
	{
		// The shared video type is set to "revive" before the ad is shown.
		GameConstants.constants.WatchAVideoType = "revive";
		// The reward video plays only if the ad placement is ready; otherwise a toast asks the
		// player to try later. The analytics event below is logged either way.
		if(Advertisement.isReady("480X320CrazyAutoRacerAndroidVideoReward")) 
		{
			UnityAdsHelper.ShowAd("480X320CrazyAutoRacerAndroidVideoReward", UnityAdsHelper._handleFinished);
			
		}
		else
		{
			EtceteraAndroid.showToast("Video not available. Please try later.", true);
		}
		if(PlayerPrefs.GetInt("Game Mode") == 0)
		{
			Dictionary<string,string> propsList = new Dictionary<string, string>();
			propsList.Add("Prop - " , "WatchAVideo"  );
			FlurryAndroid.logEvent("Challenge Revive Used " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
		}
		else
		{
			Dictionary<string,string> propsList = new Dictionary<string, string>();
			propsList.Add("Prop - " , "WatchAVideo"  );
			FlurryAndroid.logEvent("Endless Revive Used ",propsList);
		}
		
	}
	
	//Handbrake
	public void HandbrakeOn()
	{
		// Zero friction on both axles plus the normal brake makes the car slide.
		GameManager.gameMananger.myCar.m_frontFriction = 0;
		GameManager.gameMananger.myCar.m_rearFriction = 0;
		GameManager.gameMananger.myCar.usingHandbrake = true;
		NormalBrakeOn();
	}
	
	public void HandbrakeOff()
	{
		GameManager.gameMananger.myCar.usingHandbrake = false;
		GameManager.gameMananger.myCar.acceleration = 1;
		// Friction goes back to 1.5 on both axles when the handbrake is released.
		GameManager.gameMananger.myCar.m_frontFriction = 1.5f;
		GameManager.gameMananger.myCar.m_rearFriction = 1.5f;
		GameManager.gameMananger.myCar.usingNormalBrake = false;
		
		NormalBrakeOff();
		
		// Invoke runs on scaled time, so StopSkid fires one game second later and is delayed while
		// time is frozen.
		Invoke("StopSkid",1);
	}
	
	void StopSkid()
	{
		// Clears the handbrake again and restores throttle after the delay, in case it was set
		// meanwhile.
		GameManager.gameMananger.myCar.usingHandbrake = false;
		GameManager.gameMananger.myCar.acceleration = 1;
	}
	
	
	public void NormalBrakeOn()
	{
		// Braking is applied as negative throttle together with the brake flag; NormalBrakeOff
		// puts throttle back to full.
		GameManager.gameMananger.myCar.acceleration = -1;
		GameManager.gameMananger.myCar.usingNormalBrake = true;
	}
	
	public void NormalBrakeOff()
	{
		GameManager.gameMananger.myCar.usingNormalBrake = false;
		GameManager.gameMananger.myCar.acceleration = 1;
	}
	
	public void RestartGame()
	{
		
		// From the pause menu this always logs a challenge replay event first, then a
		// mode-specific pause replay event.
		if(Time.timeScale == 0)
		{
			Dictionary<string,string>  propsList = new Dictionary<string, string>();
			propsList.Add("Source - " , "Pause Screen"  );
			propsList.Add("Properties" , PlayerPrefs.GetInt("Current Car").ToString() );
			FlurryAndroid.logEvent("Challenge - Replay " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
			
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
				FlurryAndroid.logEvent("Challenge - Replay (From Pause Screen)");
			else
				FlurryAndroid.logEvent("Endless - Replay (From Pause Screen)");
		}
		else
		{
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
			{
				if(bGameWin)
				{
					Dictionary<string,string>  propsList = new Dictionary<string, string>();
					propsList.Add("Source - " , "Win Screen"  );
					FlurryAndroid.logEvent("Challenge - Replay " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
				}
				else
				{
					Dictionary<string,string>  propsList = new Dictionary<string, string>();
					propsList.Add("Source - " , "Lose Screen"  );
					FlurryAndroid.logEvent("Challenge - Replay " + (PlayerPrefs.GetInt("Level") + 1).ToString(),propsList);
				}
			}	
			else if(bGameWin)
				FlurryAndroid.logEvent("Endless - Replay Level");
		}
		
		// Same energy gate as Replay, but a failed attempt leaves the popup marker as it is.
		if(EnergySystem.energy.UseEnergy(1))
			Application.LoadLevel(Application.loadedLevel);
		else
		{
			NotEnoughHealth.health.ShowNotEnoughHealth();
			
		}
	}
	
	//Go to main Mainmenu Screen
	public void GotoMainMenu()
	{
		// After a result screen (state Other) the player leaves at once: predefined levels go to
		// level select and random ones to the main menu. During play a confirmation panel appears
		// instead.
		if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.Other)
		{
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
				Application.LoadLevel("Level Select");
			else
			{
				print("From Here");
				Application.LoadLevel("Main Menu");
			}
		}
		else
		{
			doYouReallyWantToQuitPanel.anchoredPosition = Vector2.zero;
			EnergySystem.energy.pop = EnergySystem.currentPopUp.areYouSure;
			// The endless analytics label is also used when a predefined level is still in
			// Briefing.
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined && GameManager.gameMananger.currentGameState != GameManager.allGameStates.Briefing)
			{
				FlurryAndroid.logEvent("Challenge - Mode Select Screen (From Pause Screen)");
			}
			else
			{
				FlurryAndroid.logEvent("Endless - Mode Select Screen (From Pause Screen)");
			}
		}
	}
	
	public void GoToMainMenuYes()
	{
		AdsCustom.ads.HideBannerAd();
		// Scene loading runs before the interstitial call, and the load takes effect at the end of
		// the frame.
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
		{
			Application.LoadLevel("Level Select");
			AdsCustom.ads.ShowInterstitialAD();
		}
		else
		{ 
			Application.LoadLevel("Main Menu");
			AdsCustom.ads.ShowInterstitialAD();
		}
		
	}
	
	public void GoToMainMenuNo()
	{
		// Declining moves the confirmation panel below the screen; the popup marker set in
		// GotoMainMenu is left unchanged.
		doYouReallyWantToQuitPanel.anchoredPosition = new Vector2(0,-3000);
	}
	
	public void ShowOptionsMenu()
	{
		
		OptionsControl.options.ShowOptions();
		EnergySystem.energy.ShowEneryBar();
	}
	
	public void OnLeaderboards()
	{
		FlurryAndroid.logEvent("Open Leaderboards"); 
		// Without a network connection a toast is shown and nothing else happens.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.", true);
			return;
		}
		
		// When signed out, this tap only starts sign-in; the leaderboard opens on a later tap once
		// signed in.
		if(!Prime31.PlayGameServices.isSignedIn())
		{
			Prime31.PlayGameServices.authenticate();
		}
		else
		{
			if(Prime31.PlayGameServices.isSignedIn())
			{
				Prime31.PlayGameServices.submitScore(highScoreLeaderBoardID,PlayerPrefs.GetInt("High Score",0));
			}
			
			
			// A purchase inventory query is also sent before the leaderboard opens.
			GoogleIAB.queryInventory (GameConstants.constants.purhcaseInquiry);
			Prime31.PlayGameServices.showLeaderboard(highScoreLeaderBoardID);
		}
	}
	
	public void FacebookLogin()
	{
		
	}
	public void GoToGarage()
	{
		Dictionary<string,string> propsList = new Dictionary<string, string>();
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
		{	
			propsList.Add(" Source " , "Challenge mode -  Level" +  PlayerPrefs.GetInt("Level") );
		}
		else
			propsList.Add("Source " , "Endless mode "  );
		
		FlurryAndroid.logEvent("Open Garage (End Screen)",propsList);
		
		// These flags are set before loading scene index 2 so that scene can tell it was entered
		// from a result screen.
		EnergySystem.energy.comingFromGameOverScreen = true;
		
		AdsCustom.ads.HideBannerAd();
		GameConstants.constants.ShowNextAuto = true;
		Application.LoadLevel(2);
	}
	
	public void ShowOptions()
	{
		// A frozen time scale counts as the pause screen for analytics; otherwise the mode decides
		// which end screen is reported.
		if(Time.timeScale == 0)
		{
			Dictionary<string,string>  propsList = new Dictionary<string, string>();
			propsList.Add("Source" , "From pause screen");
			FlurryAndroid.logEvent("Open Settings ",propsList);
		}
		else
		{
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
			{
				Dictionary<string,string>  propsList = new Dictionary<string, string>();
				propsList.Add("Source" , "From challenge mode end screen");
				FlurryAndroid.logEvent("Open Settings ",propsList);
			}
			else
			{
				Dictionary<string,string>  propsList = new Dictionary<string, string>();
				propsList.Add("Source" , "From endless mode end screen");
				FlurryAndroid.logEvent("Open Settings ",propsList);
			}
		}
		OptionsControl.options.ShowOptions();
	}
	public void ShowTutorials()
	{
		// Uses the same source test as ShowOptions, then opens the tutorial panels.
		if(Time.timeScale == 0)
		{
			Dictionary<string,string>  propsList = new Dictionary<string, string>();
			propsList.Add("Source" , "From pause screen");
			FlurryAndroid.logEvent("Open Tutorial ",propsList);
		}
		else
		{
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
			{
				Dictionary<string,string>  propsList = new Dictionary<string, string>();
				propsList.Add("Source" , "From challenge mode end screen");
				FlurryAndroid.logEvent("Open Tutorial ",propsList);
			}
			else
			{
				Dictionary<string,string>  propsList = new Dictionary<string, string>();
				propsList.Add("Source" , "From endless mode end screen");
				FlurryAndroid.logEvent("Open Tutorial ",propsList);
			}
		}
		OptionsControl.options.ShowTutorialPanels();
	}
	
	public void ShowAchievements()
	{
		FlurryAndroid.logEvent("Open Achievements");
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.", true);
			return;
		}
		
		if(Prime31.PlayGameServices.isSignedIn())
		{
			Prime31.PlayGameServices.showAchievements();
			GoogleIAB.queryInventory (GameConstants.constants.purhcaseInquiry);
		}
		else 
		{
			Prime31.PlayGameServices.authenticate();
		}
	}
	
	public void Next()
	{
		// Moves the stored level index on by one before loading, so the next scene reads the new
		// level.
		int curr = PlayerPrefs.GetInt("Level");
		print(RndLevelCreator.rnd.levelNumber);
		curr++;
		PlayerPrefs.SetInt("Level",curr);
		
		// Decided by the level creator's level number, not the stored index: 49 loads scene 1, and
		// any other value loads scene 4.
		if(RndLevelCreator.rnd.levelNumber == 49)
		{
			Application.LoadLevel(1);
		}
		else
		{
			Application.LoadLevel(4);
		}
		
	}
	
	public void OnFirstControlsOK()
	{
		firstControlSelect.SetActive(false);
		firstTutorial.SetActive(true);
		
		
		// Saves the scheme now on the car as the mode's controller preference, using the same
		// codes Start reads: 2 right, 1 left, 0 tilt.
		if(PlayerPrefs.GetInt("Game Mode") == 0)
		{
			if(GameManager.gameMananger.myCar.currentCarControl == WheelCar.allCarControls.ONSCREENRIGHT)
			{
				PlayerPrefs.SetInt("MissionController",2);
			}
			else if(GameManager.gameMananger.myCar.currentCarControl == WheelCar.allCarControls.ONSCREEN)
			{
				PlayerPrefs.SetInt("MissionController",1);
			}
			else if(GameManager.gameMananger.myCar.currentCarControl == WheelCar.allCarControls.ACCELEROMETER)
			{
				PlayerPrefs.SetInt("MissionController",0);
			}
		}
		else
		{
			if(GameManager.gameMananger.myCar.currentCarControl == WheelCar.allCarControls.ONSCREENRIGHT)
			{
				PlayerPrefs.SetInt("EndlessController",2);
			}
			else if(GameManager.gameMananger.myCar.currentCarControl == WheelCar.allCarControls.ONSCREEN)
			{
				PlayerPrefs.SetInt("EndlessController",1);
			}
			else if(GameManager.gameMananger.myCar.currentCarControl == WheelCar.allCarControls.ACCELEROMETER)
			{
				PlayerPrefs.SetInt("EndlessController",0);
			}
		}
		PlayerPrefs.Save();
	}
	
	public void OnFirstTutorialsOK()
	{
		firstTimePanel.SetActive(false);
		firstTutorial.SetActive(false);
		
		// Only random levels resume time here; predefined levels stay frozen until the intro
		// panel's OnIntroOk.
		if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.random)
			Time.timeScale = 1;
		
		// Saves the general flag and the per-mode flag Start checks, so the first-time panels stop
		// appearing for this mode.
		PlayerPrefs.SetInt("first time",1);
		
		if(PlayerPrefs.GetInt("Game Mode")  == 0)
		{
			PlayerPrefs.SetInt("first time mission",1);
		}
		else
			PlayerPrefs.SetInt("first time endless",1);
		
		PlayerPrefs.Save();
	}
	
	public void SelectOnScreenControls()
	{
		if(PlayerPrefs.GetInt("Game Mode") == 0)
		{
			// Each selector saves its code for the current mode, logs the choice, marks its own
			// button as current and applies the layout through ChangeController.
			PlayerPrefs.SetInt("MissionController",1);
		}
		else
		{
			PlayerPrefs.SetInt("EndlessController",1); 
		}
		PlayerPrefs.Save();
		
		FlurryAndroid.logEvent("Controls Selected - Touch - LHD ( 1st time game play)");
		
		onScreenSelector.interactable = false;
		accSelector.interactable = true;
		onScreenRightSelector.interactable = true;
		// ChangeController goes through the static handle, and OptionsControl is told of the same
		// choice so it stays in step.
		if(ui!= null)
			ui.ChangeController();
		OptionsControl.options.SelectOnScreenControls();
	}
	
	public void SelectOnScreenRightControls()
	{
		if(PlayerPrefs.GetInt("Game Mode") == 0)
		{
			PlayerPrefs.SetInt("MissionController",2);
		}
		else
			{
			PlayerPrefs.SetInt("EndlessController",2);
		}
		PlayerPrefs.Save();
		FlurryAndroid.logEvent("Controls Selected - Touch - RHD ( 1st time game play )");
		
		
		onScreenSelector.interactable = true;
		onScreenRightSelector.interactable = false;
		accSelector.interactable = true;
		
		if(ui!= null)
			ui.ChangeController();
		OptionsControl.options.SelectOnScreenRightControls();
	}
	
	public void SelectTiltControls()
	{
		FlurryAndroid.logEvent("Controls Selected - Tilt (1st time game play)");
		
		if(PlayerPrefs.GetInt("Game Mode") == 0)
		{
			PlayerPrefs.SetInt("MissionController",0);
		}
		else
			PlayerPrefs.SetInt("EndlessController",0);
		
		
		PlayerPrefs.Save();
		onScreenSelector.interactable = true;
		onScreenRightSelector.interactable = true;
		accSelector.interactable = false;
		if(ui!= null)
			ui.ChangeController();
		OptionsControl.options.SelectTiltControls();
	}
	
	public void ShowFeedbackPanel()
	{
		
		// With no network connection a toast is shown and the feedback panel stays closed.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.", true);
			return;
		}
		feedbackPanel.SetActive(true);
		FlurryAndroid.logEvent("Feedback - Open");
		EnergySystem.energy.HideEnergyBar();
		EnergySystem.energy.pop =  EnergySystem.currentPopUp.feedback;
	}
	
	
}
