using UnityEngine;

/// <summary>
/// Race scene state machine. Each frame it drives the UIManager for the current state: the
/// countdown while Waiting, the meters while InGame, the revive screen and the result screens.
/// </summary>
public class GameManager : MonoBehaviour {
	
	public static GameManager gameMananger;
	
	// InGame must stay first: EnergySystem treats default(allGameStates) as the running race,
	// where the back button pauses and resumes.
	public enum allGameStates
	{
		InGame,
		Waiting,
		Briefing,
		Revive,
		GameWin,
		GameLose,
		Other
	}
	// The race opens on the countdown; UIManager puts missions into Briefing first.
	public allGameStates currentGameState = allGameStates.Waiting;
	
	public WheelCar myCar;
	public int money;			//Coins of this run
	public float distance;
	public float driftDistance;
	public int highScore;
	public bool bGamePaused;
	public bool bRevive;
	
	//Mission targets, the same prefs the briefing shows
	public float maxDriftDistance;
	public int maxNearMiss;
	
	private bool m_reviveShown;
	
	void Awake()
	{
		gameMananger = this;
		if(myCar == null)
			myCar = (WheelCar)FindObjectOfType(typeof(WheelCar));
		maxDriftDistance = PlayerPrefs.GetInt("MaxDrift");
		maxNearMiss = PlayerPrefs.GetInt("MaxNearMiss");
	}
	
	void Start()
	{
		// One race counted; YoyoImageCache refetches its config when the count nears InterstitFreq.
		GameConstants.gamesPlayed++;
		if(GameConstants.gamesPlayed >= GameConstants.InterstitFreq)
			GameConstants.gamesPlayed = 0;
	}
	
	void Update()
	{
		switch(currentGameState)
		{
		case allGameStates.Waiting:
			// A paid revive (RndLevelCreator.Revive) comes back through Waiting.
			if(m_reviveShown)
			{
				UIManager.ui.ShowReviveScreen(false);
				m_reviveShown = false;
			}
			UIManager.ui.Countdown();
			break;
			
		case allGameStates.InGame:
			distance = myCar.GetDistanceDriven();
			driftDistance = myCar.skidingDistace;
			UIManager.ui.UpdateFuelMeter();
			UIManager.ui.UpdateNitroMeter();
			UIManager.ui.UpdateHealthMeter();
			UIManager.ui.UpdateMoneyLabel();
			UIManager.ui.UpdateDistanceTravelled();
			if(myCar.currentFuel <= 0)
			{
				// Out of fuel: a mission ends through GameWin with its sprite, like a crash or a time-out.
				if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined)
				{
					UIManager.ui.gameCompleteImage.sprite = UIManager.ui.outOfFuelSprite;
					currentGameState = allGameStates.GameWin;
				}
				else
					currentGameState = allGameStates.GameLose;
			}
			break;
			
		case allGameStates.Revive:
			// Time stays frozen until RndLevelCreator.Revive or UIManager.DontRevive.
			UIManager.ui.ShowReviveScreen(true);
			m_reviveShown = true;
			Time.timeScale = 0;
			break;
			
		case allGameStates.GameWin:
			UIManager.ui.ShowGameOverScreen();
			break;
			
		case allGameStates.GameLose:
			UIManager.ui.ShowGameLoseScreen();
			break;
		}
	}
}
