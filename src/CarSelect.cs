/*
 * Car-selection screen that slides a container of cars along x to 100 units times the selected
 * index. Each frame it eases four stat sliders toward the values of the selected CarProperties. It
 * shows either the unlock controls or the upgrade and play controls by moving them on or off
 * screen, and it fills one cost label. The arrow keys and LeftCar/RightCar change counter within
 * the bounds of allCars. PlayGame saves counter in PlayerPrefs before it loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSelect : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so it points to the last instance that woke.
	/// </summary>
	public static CarSelect carSelect;
	public Transform carsContainer;
	public GameObject[] allCars;
	/// <summary>
	/// Index into allCars. It also picks the container's target position.
	/// </summary>
	public int counter = 0;
	public float autoMovementSpeed = 3;
	public CarProperties currentCarProp;
	public Slider durabilitySlider;
	public Slider engineSlider;
	public Slider brakesSlider;
	public Slider tiresSlider;
	
	public Slider upgradedDurabilitySlider;
	public Slider upgradedEngineSlider;
	public Slider upgradedBrakesSlider;
	public Slider upgradedTiresSlider;
	
	public Text costLabel;
	
	public RectTransform unlockButton;
	public RectTransform upgradeButton;
	public RectTransform playButton;
	
	void Awake(){
		carSelect = this;
	}
	
	void Start () {
	   UpdateAllSliders();
	}
	
	void Update () {
		
		if(Input.GetKeyDown(KeyCode.Escape)){
						Application.Quit();
		}
		
		if(Input.GetKeyDown(KeyCode.LeftArrow)){
			if(counter > 0){
				counter--;
			}
			// UpdateAllSliders also runs at the end of Update, so on a key-press frame the sliders
			// ease twice.
			UpdateAllSliders();
		}
		if(Input.GetKeyDown(KeyCode.RightArrow)){
			if(counter < allCars.Length-1){
				counter++;
			}
			UpdateAllSliders();
		}
		
		// The target x is 100 times counter, for counters 0 to 4. At 60 fps with speed 3, each
		// frame covers about 5% of the remaining distance. A higher counter leaves the container
		// where it is.
		if(counter == 0){
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             Vector3.zero,autoMovementSpeed*Time.deltaTime);
		}
		else if(counter == 1){
			
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(100,0,0),autoMovementSpeed*Time.deltaTime);
			
		}
		else if(counter == 2){
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(200,0,0),autoMovementSpeed*Time.deltaTime);
		}
		else if(counter == 3){
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(300,0,0),autoMovementSpeed*Time.deltaTime);
		}
		else if(counter == 4){
			carsContainer.position = 
				Vector3.Lerp(carsContainer.position,
				             new Vector3(400,0,0),autoMovementSpeed*Time.deltaTime);
		}
		
		
		UpdateAllSliders();
		
	}
	
	void UpdateAllSliders(){
		
		// The lerp factor is 8*deltaTime, about 0.13 at 60 fps, so each frame a slider closes
		// about 13% of its gap. A frame longer than 1/8 s pushes the factor above 1, which
		// Mathf.Lerp clamps, and the slider snaps to the target.
		float sliderLerSpeed = 8;
		
		// The component is fetched again on every call, so a change of selection shows up at once.
		currentCarProp = allCars[counter].GetComponent<CarProperties>();
		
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
		
		
		if(currentCarProp.isUnlocked == false){
			costLabel.text = "$" + currentCarProp.costToUnlock.ToString();
			// Buttons are hidden by moving them to x = -2000. They are not disabled.
			unlockButton.anchoredPosition = new Vector3(-238,-329,0);
			upgradeButton.anchoredPosition = new Vector3(-2000,0,0);
			playButton.anchoredPosition =  new Vector3(-2000,2000,0);
			upgradedDurabilitySlider.value = (float)currentCarProp.currentDurability;
			upgradedEngineSlider.value = (float)currentCarProp.currentEngine;
			upgradedBrakesSlider.value = (float)currentCarProp.currentBrakes;
			upgradedTiresSlider.value = (float)currentCarProp.currentTires;
		}
		else{
			upgradeButton.anchoredPosition = new Vector3(-238,-329,0);
			unlockButton.anchoredPosition = new Vector3(-2000,0,0);
			playButton.anchoredPosition = new Vector3(-101,39,0);
			
			// Levels 0 and 1 show costOfUpdate[0] or [1], so that array needs at least two
			// entries. Level 2 clears the label and moves the upgrade button off screen. Any other
			// level leaves the label as it was.
			if(currentCarProp.currentCarLevel == 0){
				costLabel.text = "$" + currentCarProp.costOfUpdate[0].ToString();
			}
			if(currentCarProp.currentCarLevel == 1){
				costLabel.text = "$" + currentCarProp.costOfUpdate[1].ToString();
			}
			if(currentCarProp.currentCarLevel == 2){
				costLabel.text = string.Empty;
				upgradeButton.anchoredPosition = new Vector3(-2000,3000,0);
			
			}
			// The preview sliders are set straight to their values and are not eased.
			upgradedDurabilitySlider.value = (float)currentCarProp.upgradeDurability;
			upgradedEngineSlider.value = (float)currentCarProp.upgradeEngine;
			upgradedBrakesSlider.value = (float)currentCarProp.upgradeBrakes;
			upgradedTiresSlider.value = (float)currentCarProp.upgradeTires;
		
		
		}
		
	}
	
	
	/// <summary>
	/// Raises currentCarLevel by one, up to myCarProps.Length-1. It changes nothing else.
	/// </summary>
	public void UpgradeAuto(){
		
		
		
		currentCarProp = allCars[counter].GetComponent<CarProperties>();
		
		if(currentCarProp.currentCarLevel < currentCarProp.myCarProps.Length-1){
			currentCarProp.currentCarLevel++;
		}
		
	}
	
	public void UnlockAuto(){
		currentCarProp = allCars[counter].GetComponent<CarProperties>();
		// The unlock goes through only while the car's level is below the last index of
		// myCarProps.
		if(currentCarProp.currentCarLevel < currentCarProp.myCarProps.Length-1){
			currentCarProp.isUnlocked = true;
		}
		
	}
	
	/// <summary>
	/// Button version of the left arrow key, with the same bounds check and an immediate slider
	/// refresh.
	/// </summary>
	public void LeftCar(){
		if(counter > 0){
			counter--;
		}
		UpdateAllSliders();
	}
	
	public void RightCar(){
		if(counter < allCars.Length-1){
			counter++;
		}
		UpdateAllSliders();
	}
	
	public void PlayGame(){
		// The saved index under "Current Car" is read back by CarSelectNew.Start.
		PlayerPrefs.SetInt("Current Car", counter);
		Application.LoadLevel(1);
	}
}
