/*
 * Builds the main menu from saved progress. Start makes sure a PlayerPrefs key "0" to "49" exists
 * for each of 50 missions, counts the keys set to 1, and shows how many missions remain and the
 * best endless distance. The button handlers store the chosen game mode, show the loading overlay
 * and load the next scene. PlayMissionGame can instead spend coins held by EnergySystem to clear
 * the mission lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuCentral : MonoBehaviour
{
	public static MainMenuCentral main;

	public GameObject LockMissionButton;


	 public Text missionsLeft;

	public Text endlessBest;
	void Awake()
	{
		main = this;

	}
	// Use this for initialization
	void Start ()
	{
		GameConstants.constants.ShowNextAuto = false;
		int missionCompleted = 0;

		// A missing key "0" is taken as a first run, and the mission lock flag is set then.
		if(PlayerPrefs.HasKey ("0") == false)
		{
			PlayerPrefs.SetInt ("LockMission",1);
			PlayerPrefs.Save();
		}
		// i runs from 1 to 50 but every key uses i - 1. For example, if keys 0 to 2 hold 1,
		// missionCompleted ends at 3 and 47 missions remain.
		for(int i = 1; i <= 50; i++)
		{
			if(PlayerPrefs.HasKey ((i - 1).ToString ()) == false)
			{
				Debug.Log ("setting level key");
				PlayerPrefs.SetInt ((i-1).ToString (),0);
				PlayerPrefs.Save ();
			}
			if(PlayerPrefs.GetInt ((i-1).ToString ()) == 1)
			{
				missionCompleted += 1;
			}
		}




		Debug.Log ("Missions left - " + missionCompleted);
		PlayerPrefs.SetInt ("totalMissionsLeft",50 - missionCompleted); //Number of missions
		GameConstants.totalMissionsLeft = PlayerPrefs.GetInt ("totalMissionsLeft");
		Debug.Log ("Missions left - " + PlayerPrefs.GetInt ("totalMissionsLeft"));
		// 50 left means nothing is done yet, so the label is hidden. 0 shows COMPLETED, and
		// anything between shows the count.
		if( GameConstants.totalMissionsLeft == 50)
		{
			missionsLeft.gameObject.SetActive (false);
		}
		else if( GameConstants.totalMissionsLeft == 0)
		{
			missionsLeft.gameObject.SetActive (true);
			missionsLeft.text = "COMPLETED";
		}
		else if(GameConstants.totalMissionsLeft >= 1 && GameConstants.totalMissionsLeft < 50)
		{
			missionsLeft.gameObject.SetActive (true);
			missionsLeft.text = PlayerPrefs.GetInt ("totalMissionsLeft").ToString ()+ " MISSIONS LEFT";
		}
		// The distance is read with a default of 0, so the label appears only once a positive
		// distance has been saved.
		if(PlayerPrefs.GetInt ("best distance covered", 0) > 0)
		{
			endlessBest.text = "BEST DISTANCE - " + PlayerPrefs.GetInt ("best distance covered") + " MTRS.";
			endlessBest.gameObject.SetActive (true);
		}
		else
		{
			endlessBest.gameObject.SetActive (false);
		}
		PlayerPrefs.SetInt ("LockMission",0);
		if(PlayerPrefs.GetInt ("LockMission") == 1)
		{
			LockMissionButton.gameObject.SetActive (true);
		}
		else
		{
			LockMissionButton.gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void PlayEndlessGame(int energy)
	{
		energy = 1;

		FlurryAndroid.logEvent ("Select Endless");
		// Game Mode 1 marks endless play, and PlayMissionGame stores 0.
		PlayerPrefs.SetInt ("Game Mode",1);
		// The overlay is shown before LoadLevel so that LoadingCentral can hide it once the next
		// scene has loaded.
		LoadingCentral.load.ShowLoadingTip();	
		Application.LoadLevel("Car Select Menu");
	}

	public void PlayMissionGame(int energy)
	{
		// There are three outcomes. An unlocked state goes to level select. A locked state with
		// enough coins pays MissionUnlockCoin and clears the lock. Otherwise the not-enough-money
		// window opens.
		if( PlayerPrefs.GetInt("LockMission") != 1)
		{
			energy = 1;
			
			FlurryAndroid.logEvent ("Select Challenge");
			PlayerPrefs.SetInt ("Game Mode",0);
			LoadingCentral.load.ShowLoadingTip();	
			Application.LoadLevel("Level Select");
		}
		else if( EnergySystem.energy.totalMoney >= GameConstants.MissionUnlockCoin)
		{
			EnergySystem.energy.totalMoney -= GameConstants.MissionUnlockCoin;
			// The reduced total is saved under Money, and updateCoins is called, so the stored
			// value and the coin display both follow the deduction.
			PlayerPrefs.SetInt ("Money",EnergySystem.energy.totalMoney);
			PlayerPrefs.SetInt ("LockMission",0);
			PlayerPrefs.Save ();
			EnergySystem.energy.updateCoins();
			if(PlayerPrefs.GetInt ("LockMission") == 1)
			{
				LockMissionButton.gameObject.SetActive (true);
			}
			else
			{
				LockMissionButton.gameObject.SetActive (false);
			}
		}
		else
		{
			NotEnoughMoney.money.ShowNotEnoughMoneyWindow();
			// Records on EnergySystem which popup is currently open.
			EnergySystem.energy.pop = EnergySystem.currentPopUp.notEnoughMoney;
		}

	}

	public void ShowOptions()
	{
		FlurryAndroid.logEvent ("Open Settings");
		OptionsControl.options.ShowOptions ();
	}

	public void ShowGarage()
	{
		LoadingCentral.load.ShowLoadingTip();	
		Application.LoadLevel("Car Select Menu");
	}
}
