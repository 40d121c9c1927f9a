/*
 * Tracks four upgrade levels for one car, each an index into the myCarProps table, and stores them
 * in PlayerPrefs under keys prefixed with myCarName. Awake loads the saved levels, and every
 * Update then derives the current stats, the costs of the next upgrades and preview values from
 * those levels. CarSelectNew changes the levels when the player buys something and then calls
 * SaveCar. Update also lets the player drag the car to turn it, but only while it is the car that
 * CarSelectNew.carSelect has selected.
 */
using UnityEngine;

public class CarPropertiesNew : MonoBehaviour {

	public bool isUnlocked;
	/// <summary>
	/// Each index is a level. Every stat level must stay between 0 and Length-1 or the lookups in
	/// Update throw.
	/// </summary>
	public BaseCarPropsNew[] myCarProps;
	public string myCarName = string.Empty;
	
	public int costToUnlock;
	public int[] costOfUpdate;
	public int currentCarLevel;
	
	
	
	public int currentDurabilityLevel;
	public int currentEngineLevel;
	public int currentBrakesLevel;
	public int currentTiresLevel;
	
	public int durabilityUpgradeCost;
	public int engineUpgadeCost;
	public int brakesUpgradeCost;
	public int tiresUpgradecost;
	
	
	[HideInInspector]
	public int currentDurability;
	[HideInInspector]
	public int currentEngine;
	[HideInInspector]
	public int currentBrakes;
	[HideInInspector]
	public int currentTires;
	
	[HideInInspector]
	public int upgradeDurability;
	[HideInInspector]
	public int upgradeEngine;
	[HideInInspector]
	public int upgradeBrakes;
	[HideInInspector]
	public int upgradeTires;
	
	
	/// <summary>
	/// Holds the mouse position from the previous frame of a drag, so that each frame measures only
	/// its own movement.
	/// </summary>
	Vector2 starPos;
	Vector2 curPos;
	Vector2 delta; 
	
	void Awake(){
		LoadCar();
	}
	
	void Update () {
	
		RotateAuto();
		
		
	
		currentDurability = myCarProps[currentDurabilityLevel].durability;
		currentEngine = myCarProps[currentEngineLevel].engine;
		currentBrakes = myCarProps[currentBrakesLevel].brakes;
		currentTires = myCarProps[currentTiresLevel].tires;
	
		// The cost comes from the entry for the current level, so it is the price of the next
		// step. For example, at level 1 it is myCarProps[1].costDurability.
		durabilityUpgradeCost = myCarProps[currentDurabilityLevel].costDurability;
		engineUpgadeCost = myCarProps[currentEngineLevel].costEngine;
		brakesUpgradeCost = myCarProps[currentBrakesLevel].costBrakes;
		tiresUpgradecost = myCarProps[currentTiresLevel].costTires;
		
	
		if(isUnlocked){
			
			// Preview the next entry only when one exists. With 5 entries, level 3 previews entry
			// 4, and at level 4 the old preview value is left as it was.
			if(currentDurabilityLevel < myCarProps.Length-1){
				upgradeDurability = myCarProps[currentDurabilityLevel+1].durability;
			}
			if(currentEngineLevel < myCarProps.Length-1){
				upgradeEngine = myCarProps[currentEngineLevel+1].engine;
			}
			if(currentBrakesLevel < myCarProps.Length-1){
				upgradeBrakes = myCarProps[currentBrakesLevel+1].brakes;
			}
			if(currentTiresLevel < myCarProps.Length-1){
				upgradeTires = myCarProps[currentTiresLevel+1].tires;
			}
			
			
		}
		else{
			// A locked car previews its current values, so the preview matches the current stats.
			upgradeDurability = myCarProps[currentDurabilityLevel].durability;
			upgradeEngine = myCarProps[currentEngineLevel].engine;
			upgradeBrakes = myCarProps[currentBrakesLevel].brakes;
			upgradeTires = myCarProps[currentTiresLevel].tires;
		}
		
		
		
		
	}
	
	
	public void SaveCar(){
		
		int x = 0;
		if(isUnlocked){
			x = 1;
		}
		// The bool is stored as 0 or 1 because PlayerPrefs has no bool type. LoadCar reads the
		// same key back.
		PlayerPrefs.SetInt(myCarName+"Is Unlocked", x);
		PlayerPrefs.SetInt(myCarName+"Durability Level", currentDurabilityLevel);
		PlayerPrefs.SetInt(myCarName+"Engine Level", currentEngineLevel);
		PlayerPrefs.SetInt(myCarName+"Brakes Level", currentBrakesLevel);
		PlayerPrefs.SetInt(myCarName+"Tires Level", currentTiresLevel);
		
		// The global money total is also written here, so every car save stores the balance as
		// well.
		PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
		PlayerPrefs.Save();
	}
	
	void LoadCar(){
	
		int x = 0;
		// GetInt returns 0 for a key that was never saved, so a car that was never saved loads as
		// locked at level 0 for every stat. This only ever sets isUnlocked to true, so a true
		// value set in the Inspector stays true.
		x = PlayerPrefs.GetInt(myCarName+"Is Unlocked");
		if(x == 1){
			isUnlocked = true;
		}
		currentDurabilityLevel = PlayerPrefs.GetInt(myCarName+"Durability Level");
		currentEngineLevel = PlayerPrefs.GetInt(myCarName+"Engine Level");
		currentBrakesLevel = PlayerPrefs.GetInt(myCarName+"Brakes Level");
		currentTiresLevel = PlayerPrefs.GetInt(myCarName+"Tires Level");
		
	}
	
	void RotateAuto(){
		
		if(Input.GetMouseButton(0) && CarSelectNew.carSelect.currentCarProp == this){
			
			// AutoRotate is turned off while the player drags, so the two rotations don't fight
			// each other.
			GetComponent<AutoRotate>().enabled = false;
			if(Input.GetMouseButtonDown(0)){
				starPos = Input.mousePosition;
			}
			else if(Input.GetMouseButton(0)){
				// The horizontal mouse movement since last frame, times -2, becomes degrees of
				// yaw. A 5 px move to the right gives -10 degrees. With a factor of 10*deltaTime
				// (about 0.17 at 60 fps), the car turns about 1.7 degrees this frame.
				delta.x = -2*(Input.mousePosition.x - starPos.x);
				Vector3 rota = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y+delta.x,
				                           transform.eulerAngles.z);
				transform.eulerAngles = Vector3.Lerp(transform.eulerAngles,rota,10*Time.deltaTime);
				
				
				starPos = Input.mousePosition;
			}
		}
		
		// Any release turns AutoRotate back on, whichever car is selected.
		if(Input.GetMouseButtonUp(0)){
			GetComponent<AutoRotate>().enabled = true;
		}
		
	}
	
	
}
