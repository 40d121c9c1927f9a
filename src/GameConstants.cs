/*
 * Keeps the game's persistent numbers on one object that survives scene loads: the first
 * GameConstants to wake becomes the static constants, and any later copy destroys itself. On that
 * first Awake, the saved per-mission settings and endless revive values are read over the
 * inspector values, and the achievement counters, camera choice and best distance are read from
 * PlayerPrefs into static fields. Other scripts change these and write them back by calling
 * SaveAchievements or updateLevelDynamicsPlayerPrefx. The ad pacing statics are never loaded or
 * saved here.
 */
using UnityEngine;
using System;

/// <summary>
/// Per-mission settings the promo config may replace.
/// </summary>
[System.Serializable]
public class LevelDynamics
{
	public int levelNumber;
	public int moneyOnWin;
	public float timeForLevel;
	public int revivePerLevel;
	public int coinsPerRevive;
}

/// <summary>
/// Persistent counters and settings: achievement stats, ad pacing, level dynamics and purchases.
/// </summary>
public class GameConstants : MonoBehaviour {
	
	public static GameConstants constants;
	
	//Achievement counters, kept by SaveAchievements
	public static int totalFuelColleted;
	public static int totalNitroCollected;
	public static int totalImmunityCollected;
	public static int totalAutosUnlocked;
	public static int totalCollisions;
	public static int totalNearMisses;
	public static int totalMoneyCollected;
	public static int totalMissionsLeft;
	public static float totalDistanceCovered;
	public static float totalDriftDistance;
	
	public static int BestDistanceCovered;
	public static int currentCamSetting;		//0 chase, 1 far chase, 2 cockpit
	
	//Ads: the promo config refreshes every InterstitFreq games; an interstitial at most every interstitialTimer seconds
	public static int InterstitFreq = 3;
	public static int interstitialTimer = 60;
	public static float interstitialTimeCount;
	public static int gamesPlayed;
	
	public static int MissionUnlockCoin = 500;
	public static bool isAndroidPhone;
	public static DateTime adViewTime;
	
	public LevelDynamics[] levelDynamics;
	public int EndlessReviveCount = 2;
	public int EndlessReviveCoin = 100;
	public bool ShowNextAuto;
	public int reviveCount;
	public string WatchAVideoType;
	// The products EnergySystem grants: unlimited energy, all autos, auto 6 (StoreManager relies on this order).
	public string[] purhcaseInquiry = {"com.ralnovan.unlimitedenergy", "com.ralnovan.unlockallautos", "com.ralnovan.unlockauto6"};
	
	void Awake()
	{
		if(constants == null)
		{
			// Reloading a scene that holds this object brings in a fresh copy, which finds
			// constants already set and is destroyed in the branch below, so saved values load
			// only once per launch.
			DontDestroyOnLoad(gameObject);
			constants = this;
			LoadLevelDynamics();
			LoadAchievements();
		}
		else if(constants != this)
		{
			Destroy(gameObject);
		}
	}
	
	public static bool IsAndroidPhone()
	{
		return DeviceCheckScript.isAndroidPhone();
	}
	
	//Saved values replace the inspector ones
	void LoadLevelDynamics()
	{
		// Keys carry the array index, not levelNumber, so element 2 reads moneyOnWin2. A null
		// array skips straight to the endless values.
		for(int i = 0; levelDynamics != null && i < levelDynamics.Length; i++)
		{
			LevelDynamics l = levelDynamics[i];
			// A key exists only after updateLevelDynamicsPlayerPrefx has run, so until then the
			// inspector value is kept. Once 250 is written for moneyOnWin0, every later launch
			// loads 250 over it.
			l.levelNumber = LoadInt("levelNumber" + i, l.levelNumber);
			l.moneyOnWin = LoadInt("moneyOnWin" + i, l.moneyOnWin);
			l.timeForLevel = LoadFloat("timeForLevel" + i, l.timeForLevel);
			l.revivePerLevel = LoadInt("revivePerLevel" + i, l.revivePerLevel);
			l.coinsPerRevive = LoadInt("coinsPerRevive" + i, l.coinsPerRevive);
		}
		EndlessReviveCount = LoadInt("EndlessReviveCount", EndlessReviveCount);
		EndlessReviveCoin = LoadInt("EndlessReviveCoin", EndlessReviveCoin);
	}
	
	public void updateLevelDynamicsPlayerPrefx()
	{
		for(int i = 0; i < levelDynamics.Length; i++)
		{
			LevelDynamics l = levelDynamics[i];
			// Writes the same keys LoadLevelDynamics reads, so these values replace the inspector
			// ones from the next launch on. The Save call flushes them at once.
			PlayerPrefs.SetInt("levelNumber" + i, l.levelNumber);
			PlayerPrefs.SetInt("moneyOnWin" + i, l.moneyOnWin);
			PlayerPrefs.SetFloat("timeForLevel" + i, l.timeForLevel);
			PlayerPrefs.SetInt("revivePerLevel" + i, l.revivePerLevel);
			PlayerPrefs.SetInt("coinsPerRevive" + i, l.coinsPerRevive);
		}
		PlayerPrefs.SetInt("EndlessReviveCount", EndlessReviveCount);
		PlayerPrefs.SetInt("EndlessReviveCoin", EndlessReviveCoin);
		PlayerPrefs.Save();
	}
	
	void LoadAchievements()
	{
		// A missing key gives 0, so a first launch starts every counter at zero.
		totalFuelColleted = PlayerPrefs.GetInt("totalFuelColleted");
		totalNitroCollected = PlayerPrefs.GetInt("totalNitroCollected");
		totalImmunityCollected = PlayerPrefs.GetInt("totalImmunityCollected");
		totalAutosUnlocked = PlayerPrefs.GetInt("totalAutosUnlocked");
		totalCollisions = PlayerPrefs.GetInt("totalCollisions");
		totalNearMisses = PlayerPrefs.GetInt("totalNearMisses");
		totalMoneyCollected = PlayerPrefs.GetInt("totalMoneyCollected");
		totalDistanceCovered = PlayerPrefs.GetFloat("totalDistanceCovered");
		totalDriftDistance = PlayerPrefs.GetFloat("totalDriftDistance");
		//Keys UIManager writes
		currentCamSetting = PlayerPrefs.GetInt("currentUserCam");
		BestDistanceCovered = PlayerPrefs.GetInt("best distance covered");
	}
	
	public void SaveAchievements()
	{
		// Only the counters are written here. The camera choice and best distance are read at
		// start but kept under UIManager's own keys.
		PlayerPrefs.SetInt("totalFuelColleted", totalFuelColleted);
		PlayerPrefs.SetInt("totalNitroCollected", totalNitroCollected);
		PlayerPrefs.SetInt("totalImmunityCollected", totalImmunityCollected);
		PlayerPrefs.SetInt("totalAutosUnlocked", totalAutosUnlocked);
		PlayerPrefs.SetInt("totalCollisions", totalCollisions);
		PlayerPrefs.SetInt("totalNearMisses", totalNearMisses);
		PlayerPrefs.SetInt("totalMoneyCollected", totalMoneyCollected);
		PlayerPrefs.SetFloat("totalDistanceCovered", totalDistanceCovered);
		PlayerPrefs.SetFloat("totalDriftDistance", totalDriftDistance);
		PlayerPrefs.Save();
	}
	
	public void UnlockAchievements(string name)
	{
		// While signed out the unlock is skipped, and nothing here keeps it for a later sign-in.
		if(Prime31.PlayGameServices.isSignedIn())
			Prime31.PlayGameServices.unlockAchievement(name);
	}
	
	static int LoadInt(string key, int value)
	{
		// HasKey, not the stored value, decides, so a saved 0 still wins:
		// LoadInt("EndlessReviveCoin", 100) gives 100 with nothing saved and 0 once 0 was saved.
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : value;
	}
	
	static float LoadFloat(string key, float value)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : value;
	}
}
