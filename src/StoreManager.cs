using UnityEngine;

/// <summary>
/// Persistent coin and unlock store. Purchases go to Google billing; a paid answer is granted
/// through EnergySystem's inventory handler.
/// </summary>
public class StoreManager : MonoBehaviour {
	
	public static StoreManager store;
	
	void Awake(){
		if (store == null){
			DontDestroyOnLoad(gameObject);
			store = this;
		} else if(store != this){
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Only children are toggled, so the store starts closed while the root stays active.
	/// </summary>
	void Start(){
		HideStore();
	}
	
	public void ShowStore(){
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActiveRecursively(true);
		}
	}
	
	public void HideStore(){
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActiveRecursively(false);
		}
	}
	
	//Product ids in GameConstants' order: unlimited energy, all autos, auto 6
	public void PurchaseUnlimitedEnergy(){
		GoogleIAB.purchaseProduct(GameConstants.constants.purhcaseInquiry[0]);
	}
	
	public void PurchaseAllAutos(){
		GoogleIAB.purchaseProduct(GameConstants.constants.purhcaseInquiry[1]);
	}
	
	public void PurchaseAuto6(){
		GoogleIAB.purchaseProduct(GameConstants.constants.purhcaseInquiry[2]);
	}
	
	void OnEnable(){
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	}
	
	void OnDisable(){
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	}
	
	void purchaseSucceededEvent(GooglePurchase purchase){
		// The inventory answer goes to EnergySystem, which grants every owned product.
		GoogleIAB.queryInventory(GameConstants.constants.purhcaseInquiry);
	}
	
	void purchaseFailedEvent(string error){
		Debug.Log("purchaseFailedEvent: " + error);
	}
}
