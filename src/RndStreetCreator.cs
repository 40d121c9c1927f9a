/*
 * Builds and recycles the road as a fixed-size window of piece GameObjects, with the newest at
 * index 0 and the oldest at the end of m_level. BuildNextPiece destroys the oldest, shifts the
 * rest and attaches a new straight or turn piece to the "next" child of the previous one. It then
 * decorates that piece with houses, pedestrians and objects. Start picks endless (random) or
 * challenge (predefined) mode from PlayerPrefs and fills the window. Update enforces the challenge
 * time limit and builds more road when the car is far from the oldest piece. Revive and ResetCar
 * put the car back on older pieces.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Per-level challenge data; pieceOrder and fuelOrder are read at the same index, one entry per
/// turn-slot piece.
/// </summary>
[System.Serializable]
public class LevelProperties
{
	public int levelNumber;
	public int[] pieceOrder;
	public bool[] fuelOrder;
	public int moneyOnWin;
	public int moneyOnLose;
	public float timeForLevel;
}

public class RndLevelCreator : MonoBehaviour
{	
	/// <summary>
	/// Set in Awake so other scripts, such as StreetObject, can reach the instance through
	/// RndLevelCreator.rnd.
	/// </summary>
	public static RndLevelCreator rnd;
	public enum gameMode{
		random,
		predefined
	}
	public gameMode mode ;
	public Transform m_player;
	public GameObject m_streetPrefab;
	public GameObject[] m_turnPrefabs;
	/// <summary>
	/// Index 0 is the newest piece and the last index the oldest; the length sets how many pieces
	/// Start builds and how many stay alive at once.
	/// </summary>
	public GameObject[] m_level=new GameObject[12];
	/// <summary>
	/// Straight pieces still to place before the next turn slot; starting at 3 makes the first
	/// three pieces straight.
	/// </summary>
	private int m_streetsToAdd=3;
	private int m_lastPieceIndex1=-1;
	private int m_lastPieceIndex2=-1;
	/// <summary>
	/// Side distance for roadside objects; street-placed ones use up to 0.7 of it, about ±6.72
	/// units at 9.6.
	/// </summary>
	public float m_objectOffset = 9.6f;
	public int difficulty = 3;			//Scale of 1 to 4, with four being the most difficult
	public int fuelPickupFrequency = 3; 		//Higher value is better.
	public GameObject[] m_housePrefabs;
	public GameObject[] m_objectPrefabs;
	private int m_offTrackCounter;
	public Transform backCover;
	/// <summary>
	/// Pieces built so far, also raised by off-track rebuilds; it gates pedestrians (above 5 and
	/// 50), objects (above 10) and the fuel cadence.
	/// </summary>
	[SerializeField]
	private int counter = 0;
	
	#region Predefined Mode Variables
	int pieceCounter = 0;
	public int[] pieceOrderLevel1;
	public bool[] placeFuelInOrderLevel1;
	public LevelProperties[] allLevels;
	public int levelNumber;
	public Transform finishLineForMissions;
	public GameObject character1;
	#endregion
	
	/// <summary>
	/// Obstacle prefab indices already placed on the current piece, with 20 marking an empty slot.
	/// </summary>
	private int[] objectsUsed;
	
	void Awake(){
		rnd = this;
	}
	void Start ()
	{
		objectsUsed = new int[10];
		// Game Mode 0 selects the challenge track; the level's arrays are then referenced
		// directly, replacing the freshly allocated ones.
		if (PlayerPrefs.GetInt("Game Mode") == 0) {
			// Predefined Mode
			levelNumber = PlayerPrefs.GetInt("Level");
			int size = allLevels[levelNumber].pieceOrder.Length;
			pieceOrderLevel1 = new int[size];
			placeFuelInOrderLevel1 = new bool[size];
			pieceOrderLevel1 = allLevels[levelNumber].pieceOrder;
			placeFuelInOrderLevel1 = allLevels[levelNumber].fuelOrder;
			mode = gameMode.predefined;
			
			FlurryAndroid.logEvent("Start Screen - Challenge");
			
			Dictionary<string,string> start = new Dictionary<string, string>();
			start.Add("Auto used - Auto " , PlayerPrefs.GetInt("Current Car").ToString());
			// The saved Level is zero-based and the logged name adds 1, so level 0 is reported as
			// Level 1.
			string level = ("Level " + (PlayerPrefs.GetInt("Level") + 1)).ToString();
			Debug.Log("levelNumber1 - " + level);
			FlurryAndroid.logEvent("Start Level - Challenge " + (level),start);
		}
		else {
			mode = gameMode.random;
			FlurryAndroid.logEvent("Start Screen - Endless");
			
			Dictionary<string,string> start1 = new Dictionary<string, string>();
			start1.Add("Properties" ,PlayerPrefs.GetInt("Current Car").ToString());
			FlurryAndroid.logEvent("Start Level - Endless " ,start1);
			
			UIManager.ui.ShowTimer(false);
				
		}
		#region Create Level Pieces
		// The first piece has no predecessor and appears at the street prefab's own transform;
		// each later one chains to the piece before it.
		for(int i=0;i<m_level.Length;i++) {
				BuildNextPiece();
		}
		#endregion
	}
	
	void Update ()
	{
		#region Mode Verification/Game Over
		if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame) {
			if (mode == gameMode.predefined) {
				UIManager.ui.ShowTimer(true);
				//Level finished
				if (Time.timeSinceLevelLoad > GameConstants.constants.levelDynamics[levelNumber].timeForLevel + 5) {
					GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameWin;
					
					int time = (int)(Time.timeSinceLevelLoad - 5);
					
						Dictionary<string,string> start = new Dictionary<string, string>();
						start.Add("Reason To Lose - " , "Out of Time");
						start.Add("Coins issued " ,GameManager.gameMananger.money.ToString());
						start.Add("Duration ",time.ToString());
						FlurryAndroid.logEvent("Challenge - Lose Level " + (PlayerPrefs.GetInt("Level")+1).ToString(),start);
						UIManager.ui.gameCompleteImage.sprite = UIManager.ui.timeOutSprite;
					return;
				}
			}
			else{
				UIManager.ui.ShowTimer(false);
			}
		}	
		#endregion
		
		#region Immunity Debugging
		// Restores the car the way Revive does, but puts it on the third-oldest piece and sets
		// InGame directly.
		if(Input.GetKeyDown(KeyCode.F)) {
			GameManager.gameMananger.currentGameState = GameManager.allGameStates.InGame;
			GameManager.gameMananger.myCar.UseImmunity() ;
			GameManager.gameMananger.myCar.currentFuel = PlayerPrefs.GetInt("Durability");
			GameManager.gameMananger.myCar.transform.position = m_level[m_level.Length-3].transform.position;
			GameManager.gameMananger.myCar.transform.eulerAngles = m_level[m_level.Length-3].transform.eulerAngles;
		}
		#endregion
		
		#region Place Streets If Car Went Off Track
		// The reference point is 20 units along the oldest piece, or the car itself while that slot
		// is empty. Squared lengths are compared, so 65*65 means 65 units.
		Vector3 playerPos=null==m_level[m_level.Length-1] ? m_player.position : m_level[m_level.Length-1].transform.position + m_level[m_level.Length-1].transform.forward*20;
		// While the car is more than 65 units away, each frame builds one piece and moves
		// backCover to the new oldest piece. The eighth such frame in a row disables this
		// component and tells the PoliceDrone to end the run. Coming back within range resets the
		// count.
		if(null!=m_level[m_level.Length-1] && (playerPos-m_player.position).sqrMagnitude>65*65)
		{
				if(m_offTrackCounter>6) {
					enabled = false;
					Debug.Log("You lost the track!");
					PoliceDrone drone = (PoliceDrone)FindObjectOfType(typeof(PoliceDrone));
					if(null != drone)
						drone.SetGameover();
				}
				else
				 {
					BuildNextPiece();
					//Cover backside of track after deleting the last one
					backCover.position = m_level[m_level.Length-1].transform.position;
					backCover.eulerAngles = m_level[m_level.Length-1].transform.eulerAngles;
					m_offTrackCounter++;
					counter ++;
				}
		}
		else m_offTrackCounter=0;
		#endregion
	}
	
	private void BuildNextPiece()
	{
		// Once the piece order is used up, no further piece is added and the track stays as it is.
		if (mode == gameMode.predefined && m_streetsToAdd<1 && pieceCounter >= pieceOrderLevel1.Length)
			return;
		// Reset for every piece; 20 lies outside the 0–9 obstacle range, so it never matches a
		// roll.
		objectsUsed = new int[]{20,20,20,20,20,20,20,20,20,20};
		if(null!=m_level[m_level.Length-1])
			Destroy(m_level[m_level.Length-1]);
		
		// Moves every piece one slot older; slot 0 keeps pointing at the previous newest piece
		// until the new one is instantiated.
		for(int i=m_level.Length-2;i>-1;i--)
			m_level[i+1]=m_level[i];
		
		GameObject prefab=m_streetPrefab;
		if(m_streetsToAdd<1)
		{
	 		int r=Random.Range(0,m_turnPrefabs.Length);
			// Right turn logic
			if( 3 > m_lastPieceIndex1 && 3 > m_lastPieceIndex2 && 3 > r)
				r += 3 ;
			
			// Left Turn logic
			if (2 < m_lastPieceIndex1 && 2 < m_lastPieceIndex2 && 2 < r)
				r -= 3 ;
			
			if(mode != gameMode.predefined)
			{
				r = 6;
			}
			m_lastPieceIndex2=m_lastPieceIndex1;
			m_lastPieceIndex1=r;
			
			// Predefined Mode
			if(mode == gameMode.predefined)
			{
				r = pieceOrderLevel1[pieceCounter];
				
				// Places the finish marker on slot 2 when eight order entries remain; with 40
				// entries this happens while entry 32 is built.
				if (pieceCounter == pieceOrderLevel1.Length - 8)
				{
					finishLineForMissions.position = m_level[2].transform.position;
					finishLineForMissions.eulerAngles = m_level[2].transform.eulerAngles;
				}
				
				//Put fuel on roads as per the ratio
				if(placeFuelInOrderLevel1[pieceCounter]) {
					GameObject objectPrefab = m_objectPrefabs[14];
						Vector3 pos = m_level[0].transform.position + m_level[0].transform.forward*Random.Range(4f,20f);
						pos += m_level[0].transform.right*Random.Range(-m_objectOffset*0.7f,m_objectOffset*0.7f);
						GameObject obj = (GameObject)Instantiate(objectPrefab,pos,Quaternion.identity);
						obj.transform.parent = m_level[0].transform;
						obj.transform.eulerAngles = m_level[0].transform.eulerAngles;
					
				}
				
				pieceCounter ++ ;
				
			}
			else{
				// Random mode puts four straight pieces between turns. Predefined mode leaves the
				// count at 0, so from the fourth piece on every piece comes from the order.
				m_streetsToAdd=4;
			}
			prefab=m_turnPrefabs[r];
		}
		else
			m_streetsToAdd--;
		
		Transform parent=prefab.transform;
		Transform spawnPlace=null;
		if(null!=m_level[1])
		{
			// Attaching to the "next" child of the previous piece makes each piece continue the
			// road from where the last one ends.
			parent=m_level[1].transform.FindChild("next");
			
			int spawnPersons = 0;
			// Values 1 and 2 pick Spawn or Spawn2, so each has a 1 in 100 chance above 50 pieces,
			// 1 in 50 above 100 and 1 in 10 above 150; at 50 or fewer none spawn.
			if (counter > 150) {
				spawnPersons = Random.Range(0, 10);
			} else if (counter > 100) {
				spawnPersons = Random.Range(0, 50);
			} else if (counter > 50) {
				spawnPersons = Random.Range(0, 100);
			}

			if (spawnPersons == 1) {
				spawnPlace = m_level[1].transform.FindChild ("Spawn");
			} else if (spawnPersons == 2) {
				spawnPlace = m_level[1].transform.FindChild ("Spawn2");
			}
		}

		m_level[0]=(GameObject)Instantiate(prefab,parent.position,parent.rotation);
		
		// Character
		if (spawnPlace != null && counter > 5)
		{
			Instantiate(character1, spawnPlace.transform.position, spawnPlace.rotation);
			spawnPlace = null;
		}
		
		for(int i=0;i<m_level[0].transform.childCount;i++)
		{
			Transform t=m_level[0].transform.GetChild(i);
			
			// Each child named housespawn gets a random house 0.5 units lower, parented to that
			// child so it is destroyed with the piece.
			if("housespawn"==t.name)
			{
				GameObject housePrefab=m_housePrefabs[Random.Range(0,m_housePrefabs.Length)];
				GameObject pos = (GameObject)Instantiate(housePrefab,t.position-Vector3.up*0.5f,t.rotation);
				pos.transform.parent = t;
			}
		}
		if (counter > 10) {
			// In random mode only, object prefab 15 goes on straight pieces whenever counter is a
			// multiple of fuelPickupFrequency as last set, for example every 10th piece early on.
			if ((int)mode == 0 && counter % fuelPickupFrequency == 0 && m_streetPrefab == prefab) {
				GameObject objectPrefab = m_objectPrefabs[15];
				Vector3 pos = m_level[0].transform.position + m_level[0].transform.forward*Random.Range(4f,20f);
				if ("placeOnStreet" == objectPrefab.tag) {
					pos += m_level[0].transform.right*Random.Range(-m_objectOffset*0.7f,m_objectOffset*0.7f);
				} else {
					pos += m_level[0].transform.right*(Random.Range(0,2)==0 ? m_objectOffset:-m_objectOffset);
				}
				GameObject obj = (GameObject)Instantiate(objectPrefab,pos,Quaternion.identity);
				obj.transform.parent = m_level[0].transform;
				obj.transform.eulerAngles = m_level[0].transform.eulerAngles;
			}
			// Refreshes obstacle count and fuel spacing from the car's distance driven before
			// obstacles are placed.
			ChangeDifficulty ();
			if ((int)mode == 0){
				// One obstacle roll per difficulty step on straight pieces; a difficulty of -1
				// places none.
				for (int i = 0; i < difficulty; i++) {
					if (m_streetPrefab == prefab) {
						int r = Random.Range (0, 10);
						// Each used index allows up to three rerolls. If r still matches, the
						// method returns at once, skipping counter++ and any further obstacles.
						for(int j =0; j < objectsUsed.Length; j ++) {
							if(r == objectsUsed[j]) {
							  r = Random.Range(0,10);
							}
							if(r == objectsUsed[j]) {
							  r = Random.Range(0,10);
							}
							if(r == objectsUsed[j]) {
							  r = Random.Range(0,10);
							}
							if(r == objectsUsed[j]) {
							  return;
							}
						}
						GameObject objectPrefab = m_objectPrefabs [r];
						// Stores r in the first empty slot so later rolls on this piece avoid it.
						for(int j =0; j < objectsUsed.Length; j ++) {
							if(objectsUsed[j] == 20) {
								objectsUsed[j] = r;
								break;
							}
						}
						Vector3 pos = m_level[0].transform.position + m_level[0].transform.forward*Random.Range(4f,20f);
						// placeOnStreet objects go anywhere within ±0.7 × m_objectOffset of the
						// centre line; others sit exactly m_objectOffset to the left or right.
						if ("placeOnStreet" == objectPrefab.tag) {
							pos += m_level [0].transform.right * Random.Range (-m_objectOffset * 0.7f, m_objectOffset * 0.7f);
						} else {
							pos += m_level [0].transform.right * (Random.Range (0, 2) == 0 ? m_objectOffset : -m_objectOffset);
						}
						GameObject obj = (GameObject)Instantiate (objectPrefab, pos, Quaternion.identity);
						obj.transform.parent = m_level [0].transform;
						obj.transform.eulerAngles = m_level [0].transform.eulerAngles;
					}
				}
			}
			else
			{
				// Challenge obstacles use one roll of 0–9 on any piece type. Only 4, 5 and 8 place
				// anything: 4 uses prefab 4 and 5 or 8 use prefab 8, so 3 in 10 pieces get one.
				// Levels 7 and 8 place two of the same prefab at separate random spots.
				int r = Random.Range(0,10);
				GameObject objectPrefab;
				int count = 1;
				if(PlayerPrefs.GetInt("Level") == 7 || PlayerPrefs.GetInt("Level") == 8)
					count = 2;
				
				for(int i = 0; i < count;i++)
				{
					if(r < 5)
						objectPrefab = m_objectPrefabs[4];
					else
						objectPrefab = m_objectPrefabs[8];
					if(r == 4 || r == 8 || r == 5)
					{
						Vector3 pos = m_level[0].transform.position + m_level[0].transform.forward*Random.Range(4f,20f);
						if ("placeOnStreet" == objectPrefab.tag) {
							pos += m_level [0].transform.right * Random.Range (-m_objectOffset * 0.7f, m_objectOffset * 0.7f);
						} else {
							pos += m_level [0].transform.right * (Random.Range (0, 2) == 0 ? m_objectOffset : -m_objectOffset);
						}
						GameObject obj = (GameObject)Instantiate (objectPrefab, pos, Quaternion.identity);
						obj.transform.parent = m_level [0].transform;
						obj.transform.eulerAngles = m_level [0].transform.eulerAngles;
					}
				}
			}
		}

		counter++;
	}
	
	void ChangeDifficulty(){
		// Distance below 250 gives -1 (no obstacles), below 1000 gives 1, below 2000 gives 2,
		// below 3500 gives 3 and beyond that 4. Fuel spacing goes from every 10th piece to every
		// 27th.
		if(GameManager.gameMananger.myCar.GetDistanceDriven() < 250){
			fuelPickupFrequency = 10;
			difficulty = -1;
		}
		else if(GameManager.gameMananger.myCar.GetDistanceDriven() < 1000){
			fuelPickupFrequency = 10;
			difficulty = 1;
		}
		else if(GameManager.gameMananger.myCar.GetDistanceDriven() < 2000){
			fuelPickupFrequency = 15;
			difficulty = 2;
		}
		else if(GameManager.gameMananger.myCar.GetDistanceDriven() < 3500){
			fuelPickupFrequency = 20;
			difficulty = 3;
		}
		else{
			fuelPickupFrequency = 27;
			difficulty = 4;
		}
	}
	public void Revive(bool free)
	{
		// The cost is EndlessReviveCoin in random mode and the level's coinsPerRevive otherwise.
		int money = 10;
		if((int)mode == 0)
		{
			money = GameConstants.constants.EndlessReviveCoin;
		}
		else
		{
			money = GameConstants.constants.levelDynamics[levelNumber].coinsPerRevive;	
		}
			
		// A revive happens only if it is free or the player can pay; otherwise the store opens.
		if(free || EnergySystem.energy.totalMoney >= money)
		{
			if(!free)
				EnergySystem.energy.totalMoney -=  money;
			// The balance is saved and the coin display updated even for a free revive.
			PlayerPrefs.SetInt("Money",EnergySystem.energy.totalMoney);
			PlayerPrefs.Save();
			EnergySystem.energy.updateCoins();
			// Stops the car, grants immunity, refills fuel from the saved Durability, moves it to
			// the second-oldest piece and sets time back to normal speed.
			GameManager.gameMananger.myCar.rigidbody.velocity = Vector3.zero;
			GameManager.gameMananger.myCar.rigidbody.angularVelocity = Vector3.zero;
			GameManager.gameMananger.currentGameState = GameManager.allGameStates.Waiting;
			GameManager.gameMananger.myCar.UseImmunity();
			GameManager.gameMananger.myCar.currentFuel = PlayerPrefs.GetInt("Durability");
			GameManager.gameMananger.myCar.transform.position =new Vector3( m_level[m_level.Length-2].transform.position.x, m_level[m_level.Length-2].transform.position.y, m_level[m_level.Length-2].transform.position.z);
			GameManager.gameMananger.myCar.transform.eulerAngles = m_level[m_level.Length-2].transform.eulerAngles;
			Time.timeScale=1;
			
		}
		else
		{
			// When the player lacks money, the source is logged and the energy bar and store open,
			// with the store marked as the active popup.
			Dictionary<string,string> start1 = new Dictionary<string, string>();
			start1.Add("Source" ,"RevivePopup");
			FlurryAndroid.logEvent("Open Coins ",start1);
			
			EnergySystem.energy.ShowEneryBar();
			StoreManager.store.ShowStore();
			 
			EnergySystem.energy.pop = EnergySystem.currentPopUp.store;
		}
		
	}
	
	public void ResetCar()
	{
		// Moves the car to the third-oldest piece without changing its velocity or the game state.
		GameManager.gameMananger.myCar.transform.position = m_level[m_level.Length-3].transform.position;
		GameManager.gameMananger.myCar.transform.eulerAngles = m_level[m_level.Length-3].transform.eulerAngles;
	}
}
