/*
 * Car-selection and upgrade shop for CarPropertiesNew cars. Start restores the last played car
 * from PlayerPrefs and may move one car ahead. Each Update moves counter with the arrow keys,
 * slides the container to x = 100 times counter, sets the arrow buttons and panels, and eases
 * eight sliders toward the selected car's current and next-level stats. Purchase methods check and
 * deduct EnergySystem.energy.totalMoney, write "Money" to PlayerPrefs, refresh the coin display
 * and call SaveCar on the car. PlayGame spends one energy, copies the selected car's stats into
 * PlayerPrefs and loads the "New Game" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CarSelectNew : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake. CarPropertiesNew.RotateAuto compares itself with carSelect.currentCarProp to
	/// decide whether a drag applies to it.
	/// </summary>
	public static CarSelectNew carSelect;
	public Transform carsContainer;
	public GameObject[] allCars;
	public int counter = 0;
	public float autoMovementSpeed = 3;
	
	public Slider durabilitySlider;
	public Slider engineSlider;
	public Slider brakesSlider;
	public Slider tiresSlider;
	
	public Slider upgradedDurabilitySlider;
	public Slider upgradedEngineSlider;
	public Slider upgradedBrakesSlider;
	public Slider upgradedTiresSlider;
	
	public Text durabilityCostLabel;
	public Text engineCostLabel;
	public Text brakesCostLabel;
	public Text tiresCostLabel;
	
	
	public RectTransform unlockButton;
	public RectTransform upgradeButton;
	public RectTransform playButton;
	
	public CarPropertiesNew currentCarProp;
	/// <summary>
	/// Copied from EnergySystem in Start. The purchase methods in this class read and change
	/// EnergySystem.energy.totalMoney instead.
	/// </summary>
	public int totalMoney = 100000;
	
	public GameObject upgradeButtonsPanel;
	public GameObject unlockButtonsPanel;
	
	public Text unlockCostLabel;
	public Text moneyLabel;
	
	public GameObject durabilityButton;
	public GameObject engineButton;
	public GameObject brakesButton;
	public GameObject tiresButton;
	
	public GameObject unlockParticles;
	
	public Light sun;
	
	public GameObject newAutoAvailablePanel;
	
	public Button leftArrow;
	public Button rightArrow;
	
	public GameObject purchaseAllAutosButton;
	public GameObject purchaseLastAutoOnly;
	
	void Awake(){
		carSelect = this;
		// Time.deltaTime is scaled by timeScale. Setting it to 1 keeps the deltaTime-based lerps
		// in Update moving.
		Time.timeScale = 1;
	}
	
	void Start () {
		
		totalMoney = EnergySystem.energy.totalMoney;

		counter = PlayerPrefs.GetInt("Current Car");
		
		if(GameConstants.constants.ShowNextAuto){
		
			// If the saved car already has a durability upgrade and ShowNextAuto is set, the
			// selection moves one car ahead. It is capped at 4, so this path never selects index
			// 5. For example, a saved index of 4 becomes 5 and is clamped back to 4.
			if(allCars[counter].GetComponent<CarPropertiesNew>().currentDurabilityLevel > 0){
				counter++;
				if(counter > 4){
					counter = 4;
				}
			}
		}
		

		
	}
	
	void Update () {
		
		// No slider refresh is needed here, because UpdateAllSliders runs at the end of every
		// Update.
		if(Input.GetKeyDown(KeyCode.LeftArrow)){
			if(counter > 0){
				counter--;
			}

		}
		if(Input.GetKeyDown(KeyCode.RightArrow)){
			if(counter < allCars.Length-1){
				counter++;
			}
		}
		
		// Arrow interactable flags are set only for counters 0, 1, 3, 4 and 5. For other counters
		// they keep their last value.
		if(counter == 0){
			purchaseLastAutoOnly.SetActive(false);
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             Vector3.zero,autoMovementSpeed*Time.deltaTime);
			leftArrow.interactable = false;
		}
		else if(counter == 1){
			purchaseLastAutoOnly.SetActive(false);
			leftArrow.interactable = true;
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(100,0,0),autoMovementSpeed*Time.deltaTime);
			
		}
		else if(counter == 2){
			purchaseLastAutoOnly.SetActive(false);
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(200,0,0),autoMovementSpeed*Time.deltaTime);
		}
		else if(counter == 3){
			purchaseLastAutoOnly.SetActive(false);
			rightArrow.interactable = true;
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(300,0,0),autoMovementSpeed*Time.deltaTime);
		}
		else if(counter == 4){
			rightArrow.interactable = false;
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(400,0,0),autoMovementSpeed*Time.deltaTime);
			// purchaseLastAutoOnly is hidden for counters 0 to 4. At counter 5 it is left to
			// UpdateAllSliders.
			purchaseLastAutoOnly.SetActive(false);
		}
		else if(counter == 5){
			rightArrow.interactable = false;
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(500,0,0),autoMovementSpeed*Time.deltaTime);
		}
		
		
		UpdateAllSliders();
		
	}
	
	void UpdateAllSliders(){
		
		
		// Same easing rate as the stat sliders: about 13% of the gap per frame at 60 fps.
		float sliderLerSpeed = 8;
		
		currentCarProp = allCars[counter].GetComponent<CarPropertiesNew>();
		
		
		durabilitySlider.value = Mathf.Lerp(durabilitySlider.value,
											(float)currentCarProp.currentDurability,
											sliderLerSpeed*Time.deltaTime);
		
		engineSlider.value = Mathf.Lerp(engineSlider.value,
											(float)currentCarProp.currentEngine,
											sliderLerSpeed*Time.deltaTime);
		
		brakesSlider.value = Mathf.Lerp(brakesSlider.value,
											(float)currentCarProp.currentBrakes,
											sliderLerSpeed*Time.deltaTime);
		
		tiresSlider.value = Mathf.Lerp(tiresSlider.value,
											(float)currentCarProp.currentTires,
											sliderLerSpeed*Time.deltaTime);	
		
		
		// The preview sliders are eased the same way, so they move along with the current-stat
		// sliders.
		upgradedDurabilitySlider.value = Mathf.Lerp(upgradedDurabilitySlider.value,
												    (float)currentCarProp.upgradeDurability,
											        sliderLerSpeed*Time.deltaTime);
			
		upgradedEngineSlider.value = Mathf.Lerp(upgradedEngineSlider.value,
											    (float)currentCarProp.upgradeEngine,
											    sliderLerSpeed*Time.deltaTime);	
			
		upgradedBrakesSlider.value = Mathf.Lerp(upgradedBrakesSlider.value,
											    (float)currentCarProp.upgradeBrakes,
											    sliderLerSpeed*Time.deltaTime);
			
		upgradedTiresSlider.value = Mathf.Lerp(upgradedTiresSlider.value,
											   (float)currentCarProp.upgradeTires,
											   sliderLerSpeed*Time.deltaTime);		
		
		// These costs come from the entry for the car's current level, as CarPropertiesNew.Update
		// computed them.
		durabilityCostLabel.text = currentCarProp.durabilityUpgradeCost.ToString();
		engineCostLabel.text = currentCarProp.engineUpgadeCost.ToString();
		brakesCostLabel.text = currentCarProp.brakesUpgradeCost.ToString();
		tiresCostLabel.text = currentCarProp.tiresUpgradecost.ToString();
		
		
		
		
		// Each button hides at level 4, so these thresholds must match myCarProps for each car.
		if(currentCarProp.currentDurabilityLevel == 4){
			durabilityButton.SetActive(false);
		}
		else{
			durabilityButton.SetActive(true);
		}
		
		if(currentCarProp.currentEngineLevel == 4){
			engineButton.SetActive(false);
		}
		else{
			engineButton.SetActive(true);
		}
		
		if(currentCarProp.currentBrakesLevel == 4){
			brakesButton.SetActive(false);
		}
		else{
			brakesButton.SetActive(true);
		}
		
		if(currentCarProp.currentTiresLevel == 4){
			tiresButton.SetActive(false);
		}
		else{
			tiresButton.SetActive(true);
		}
		
		// An unlocked car shows the upgrade panel and hides the purchase-all button. A locked car
		// shows its unlock cost instead.
		if(currentCarProp.isUnlocked){
			upgradeButtonsPanel.SetActive(true);
			unlockButtonsPanel.SetActive(false);

			purchaseAllAutosButton.SetActive(false);
			
		}
		else{
			upgradeButtonsPanel.SetActive(false);
			unlockButtonsPanel.SetActive(true);
			
			unlockCostLabel.text = currentCarProp.costToUnlock.ToString();
			
			purchaseAllAutosButton.SetActive(true);
			
			// A locked car at index 5 also shows purchaseLastAutoOnly.
			if(counter == 5){
				purchaseLastAutoOnly.SetActive(true);
			}
		}
		
		// The unlock panel is always hidden at index 5, even when the car is locked, so that car
		// can't be unlocked with coins here.
		if(counter == 5){
			unlockButtonsPanel.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Charges only the durability cost yet raises all four levels, each only while below the top.
	/// </summary>
	public void UpgradeAllStats(){
		
		currentCarProp = allCars[counter].GetComponent<CarPropertiesNew>();
		
		// The purchase goes through only if durability is below the top level. The other three
		// stats rise only if each is below its own top.
		if(EnergySystem.energy.totalMoney >= currentCarProp.durabilityUpgradeCost){
			if(currentCarProp.currentDurabilityLevel < currentCarProp.myCarProps.Length-1){
				
				Dictionary<string,string> properties = new Dictionary<string, string>();
				// The analytics event records the durability value and cost from before the levels
				// change.
				properties.Add("Properties: ",currentCarProp.currentDurability + " Upgrade, " + currentCarProp.durabilityUpgradeCost + " Coins Spent");
				FlurryAndroid.logEvent("Upgrade "+currentCarProp.myCarName,properties);
				
				currentCarProp.currentDurabilityLevel++;
				if(currentCarProp.currentEngineLevel < currentCarProp.myCarProps.Length-1)
					currentCarProp.currentEngineLevel++;
				if(currentCarProp.currentBrakesLevel < currentCarProp.myCarProps.Length-1)
					currentCarProp.currentBrakesLevel++;
				if(currentCarProp.currentTiresLevel < currentCarProp.myCarProps.Length-1)
					currentCarProp.currentTiresLevel++;
				
				print(currentCarProp.currentDurabilityLevel);
				
				// The cost was computed in the last Update, before the increment, so moving from
				// level 1 to 2 charges myCarProps[1].costDurability. SaveCar writes "Money" again
				// along with the car's levels.
				EnergySystem.energy.totalMoney -= currentCarProp.durabilityUpgradeCost;
				PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
				PlayerPrefs.Save();
				EnergySystem.energy.updateCoins();
				currentCarProp.SaveCar();
			}
		}
		else{
			// This runs only when money falls short. With enough money but durability already at
			// the top, nothing happens.
			NotEnoughMoney.money.ShowNotEnoughMoneyWindow();
			
			EnergySystem.energy.pop = EnergySystem.currentPopUp.notEnoughMoney;
			
			Dictionary<string,string> properties = new Dictionary<string, string>();
			properties.Add("Properties: ",currentCarProp.currentDurability + " Upgrade");
			FlurryAndroid.logEvent("Not Enough coins - Upgrade "+currentCarProp.myCarName,properties);
		}
		
	}
	
	/// <summary>
	/// Upgrades one stat only. When money falls short it does nothing, unlike UpgradeAllStats,
	/// which shows a window.
	/// </summary>
	public void UpgradeDurability(){
		currentCarProp = allCars[counter].GetComponent<CarPropertiesNew>();
		
		if(EnergySystem.energy.totalMoney >= currentCarProp.durabilityUpgradeCost){
			if(currentCarProp.currentDurabilityLevel < currentCarProp.myCarProps.Length-1){
				currentCarProp.currentDurabilityLevel++;
				
				EnergySystem.energy.totalMoney -= currentCarProp.durabilityUpgradeCost;
				PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
				PlayerPrefs.Save();
				EnergySystem.energy.updateCoins();
				currentCarProp.SaveCar();
			}
		}
		
	}
	
	public void UpgradeEngine(){
		currentCarProp = allCars[counter].GetComponent<CarPropertiesNew>();
		
		if(EnergySystem.energy.totalMoney >= currentCarProp.engineUpgadeCost){
			if(currentCarProp.currentEngineLevel < currentCarProp.myCarProps.Length-1){
				// As with durability, the charge is the pre-upgrade level's cost, because
				// CarPropertiesNew.Update has not yet run since the increment.
				currentCarProp.currentEngineLevel++;
				
				EnergySystem.energy.totalMoney -= currentCarProp.engineUpgadeCost;
				PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
				PlayerPrefs.Save();
				EnergySystem.energy.updateCoins();
				currentCarProp.SaveCar();
			}
			
		}

	}
	
	public void UpgradeBrakes(){
		currentCarProp = allCars[counter].GetComponent<CarPropertiesNew>();
		
		if(EnergySystem.energy.totalMoney >= currentCarProp.brakesUpgradeCost){
			// Same pattern: raise one level up to Length-1, deduct the cost for the old level,
			// store the money and save the car.
			if(currentCarProp.currentBrakesLevel < currentCarProp.myCarProps.Length-1){
				currentCarProp.currentBrakesLevel++;
				
				EnergySystem.energy.totalMoney -= currentCarProp.brakesUpgradeCost;
				PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
				PlayerPrefs.Save();
				EnergySystem.energy.updateCoins();
				currentCarProp.SaveCar();
			}

		}
	}
	
	public void UpgradeTires(){
		currentCarProp = allCars[counter].GetComponent<CarPropertiesNew>();
		
		if(EnergySystem.energy.totalMoney >= currentCarProp.tiresUpgradecost){
			// Same pattern as the other single-stat upgrades, using the tires cost and level.
			if(currentCarProp.currentTiresLevel < currentCarProp.myCarProps.Length-1){
				currentCarProp.currentTiresLevel++;
				
				EnergySystem.energy.totalMoney -= currentCarProp.tiresUpgradecost;
				PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
				PlayerPrefs.Save();
				EnergySystem.energy.updateCoins();
				currentCarProp.SaveCar();
			}
		}
	}
	
	public void UnlockAuto(){
		// The check uses currentCarProp as UpdateAllSliders last set it. That runs every frame
		// with the same counter, before the reassignment below.
		if(EnergySystem.energy.totalMoney >= currentCarProp.costToUnlock){
			currentCarProp = allCars[counter].GetComponent<CarPropertiesNew>();
			// Each unlock adds one. Once the total reaches 6, the "Get them all" achievement is
			// unlocked.
			GameConstants.totalAutosUnlocked ++;
			if(GameConstants.totalAutosUnlocked >= 6){
				GameConstants.constants.UnlockAchievements("Get them all");
				
			}
			// Counters 1 to 4 log "Unlock Auto 2" to "Unlock Auto 5". Counters 0 and 5 log
			// nothing.
			switch (counter){
			case 1:
				FlurryAndroid.logEvent("Unlock Auto 2");
				break;
			case 2:
				FlurryAndroid.logEvent("Unlock Auto 3");
				break;
			case 3:
				FlurryAndroid.logEvent("Unlock Auto 4");
				break;
			case 4:
				FlurryAndroid.logEvent("Unlock Auto 5");
				break;
			
				
			}
			
			
			GameConstants.constants.SaveAchievements();
			
			// The money is deducted and stored first, and only then is the car marked unlocked and
			// saved with SaveCar.
			EnergySystem.energy.totalMoney -= currentCarProp.costToUnlock;
			PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
			PlayerPrefs.Save();
			EnergySystem.energy.updateCoins();
			currentCarProp.isUnlocked = true;
			currentCarProp.SaveCar();
		}
		else{
			NotEnoughMoney.money.ShowNotEnoughMoneyWindow();
		
		}
	}
	
	/// <summary>
	/// Button version of the left arrow key. Update refreshes the sliders on the next frame.
	/// </summary>
	public void LeftCar(){
		if(counter > 0){
			counter--;
		}
		
	}
	
	public void RightCar(){
		if(counter < allCars.Length-1){
			counter++;
		}
	
	}
	
	public void PlayGame(){
		
		// The car loads only when UseEnergy(1) returns true. Otherwise the out-of-energy branch
		// runs.
		if(EnergySystem.energy.UseEnergy(1)){
			
			LoadingCentral.load.ShowLoadingTip();
			
			PlayerPrefs.SetInt("Current Car", counter);
			FlurryAndroid.logEvent("Select Auto "+(counter+1));
			// The stats passed on are the values from the selected car's last Update.
			PlayerPrefs.SetInt("Durability",carSelect.currentCarProp.currentDurability);
			PlayerPrefs.SetInt("Engine",carSelect.currentCarProp.currentEngine);
			PlayerPrefs.SetInt("Brakes",carSelect.currentCarProp.currentBrakes);
			PlayerPrefs.SetInt("Tires",carSelect.currentCarProp.currentTires);
			
			// Clearing ShowNextAuto stops Start from moving ahead until something sets the flag
			// again.
			GameConstants.constants.ShowNextAuto = false;
			Application.LoadLevel("New Game");
		}
		else{
			
			// The out-of-energy event is logged only when RndLevelCreator.rnd is set. Game Mode 0
			// adds the saved level number. The recharge window appears either way.
			if(RndLevelCreator.rnd != null){
				if(PlayerPrefs.GetInt("Game Mode") == 0){
					Dictionary<string,string> properties = new Dictionary<string, string>();
					properties.Add("Source: ","Challange Mode - " + PlayerPrefs.GetInt("Level"));
					FlurryAndroid.logEvent("Out of energy ",properties);
				}
				else{
					Dictionary<string,string> properties = new Dictionary<string, string>();
					properties.Add("Source: ","Endless Mode");
					FlurryAndroid.logEvent("Out of energy ",properties);

				}
			}
			NotEnoughHealth.health.ShowNotEnoughHealth();
			EnergySystem.energy.pop = EnergySystem.currentPopUp.recharge;
		}
	}
	
	public void ResetData(){
		// Deletes every PlayerPrefs key, including money, car levels and "Current Car". The scene
		// then reloads, so Awake and Start run again with default values.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		Application.LoadLevel(Application.loadedLevel);
		
	}
	
	public void UnlockAllAutos(){
		
		// The purchase is handed to StoreManager. Nothing here changes any car directly.
		StoreManager.store.PurchaseAllAutos();
		
	}
	
	public void PurchaseLastAutoOnly(){
		StoreManager.store.PurchaseAuto6();
	}
	
}
