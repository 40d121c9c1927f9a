/*
 * Manages a single not-enough-money panel that survives scene loads and starts hidden. Showing it
 * activates its children and sets the energy system's popup state.
 */
using UnityEngine;

public class NotEnoughMoney : MonoBehaviour {
	
	
	public static NotEnoughMoney money;
	
	void Awake(){
		if (money == null){
			DontDestroyOnLoad(gameObject);
			money = this;
		} else if(money != this){
			Destroy(gameObject);
		}
	}

	void Start () {
		HideNotEnoughMoneyWindow();
	}

	void Update () {
	
	}
	
	public void ShowNotEnoughMoneyWindow(){
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActiveRecursively(true);
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.notEnoughMoney;
	}
	
	public void HideNotEnoughMoneyWindow(){
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Closes this panel and the banner ad before the store opens.
	/// </summary>
	public void ShowStoreWindow() {
		HideNotEnoughMoneyWindow();
		AdsCustom.ads.HideBannerAd();
		StoreManager.store.ShowStore();
	}
}
