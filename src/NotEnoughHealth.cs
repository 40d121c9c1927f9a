/*
 * Manages a single out-of-energy panel that survives scene loads, shown by activating its child
 * objects and hidden by deactivating them. Every frame it shows the energy system's remaining time
 * and hides itself once energy is above zero. Showing the panel logs an analytics event when in
 * scene 4 and sets the energy system's popup state to refill.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class NotEnoughHealth : MonoBehaviour {
	
	
	public Text nextHealthInTimeText;
	public static NotEnoughHealth health = null;
	public static bool showingNotEnoughHealth;
	
	/// <summary>
	/// The first instance becomes the shared one, and any later copy created by a scene load
	/// destroys itself.
	/// </summary>
	void Awake(){
		if (health == null){
			DontDestroyOnLoad(gameObject);
			health = this;
		} else if(health != this){
			Destroy(gameObject);
		}
	}
	
	void Start () {
		
	}
	
	
	void Update () {
		// Only hours, minutes and seconds are copied, so any whole days in the remaining time are
		// dropped.
		nextHealthInTimeText.text = new TimeSpan(EnergySystem.energy.GetTimeRemaining().Hours, EnergySystem.energy.GetTimeRemaining().Minutes, EnergySystem.energy.GetTimeRemaining().Seconds).ToString();
		if(EnergySystem.energy.currentEnergy > 0){
			HideNotEnoughHealth();
		}
	}

	public void ShowNotEnoughHealth(){
		if(Application.loadedLevel == 4 && RndLevelCreator.rnd != null){
			if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.predefined){
				Dictionary<string,string> parameters = new Dictionary<string, string>();
				parameters.Add ("Source: ", "Replay in Challange Mode - " + PlayerPrefs.GetInt ("Level"));
				FlurryAndroid.logEvent("Out of energy ", parameters);	
			}else{
				Dictionary<string,string> parameters = new Dictionary<string, string>();
				parameters.Add ("Source: ", "Replay in Endless Mode");
				FlurryAndroid.logEvent("Out of energy ", parameters);	
			}
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.refillEnergy;
		EnergySystem.energy.ShowEneryBar();
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActiveRecursively(true);
		}
		showingNotEnoughHealth = true;
	}
	
	public void HideNotEnoughHealth(){
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActiveRecursively(false);
		}
		showingNotEnoughHealth = false;
	}
	
	public void InstantRepair(){
		// With less than 1000 money nothing happens; otherwise the new balance is saved before one
		// energy is refilled.
		if(EnergySystem.energy.totalMoney >= 1000){
			EnergySystem.energy.totalMoney -=1000;
			PlayerPrefs.SetInt("Money", EnergySystem.energy.totalMoney);
			EnergySystem.energy.RefillEnergy(1);
			EnergySystem.energy.UpdateEnergy(EnergySystem.energy.currentEnergy);
			PlayerPrefs.Save();
		}
	}
	
	public void ShowRefillEnergy() {
		RefillEnergyC.refill.ShowRefillEnergyMenu();
	}
}
