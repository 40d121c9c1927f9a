/*
 * Keeps one refill-energy menu object alive across scene loads and gives other scripts a static
 * handle to it. Showing the menu turns on all its child objects and records the refill popup as
 * both the current and previous popup in EnergySystem. Hiding it turns the children off again.
 * Each time a level loads, the video button is re-enabled once more than ten minutes have passed
 * since GameConstants.adViewTime.
 */
using UnityEngine;
using System; //For dates

public class RefillEnergyC : MonoBehaviour {
	
	/// <summary>
	/// Set by the first instance to reach Awake; any later copy destroys itself, so this keeps
	/// pointing at the surviving object.
	/// </summary>
	public static RefillEnergyC refill;
	public UnityEngine.UI.Button videoButton;
	
	void Awake()
	{
		// dont destroy this on load, used to retain certain variables during playthrough
		if(refill == null)
		{
			DontDestroyOnLoad(gameObject);
			refill = this; 
		}
		else if(refill != this)
		{
			Destroy(gameObject);
		}
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ShowRefillEnergyMenu()
	{
		//Display the buttons
		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActiveRecursively(true);
		}
		
		// Both fields are set, so EnergySystem sees the refill menu as the current and the
		// previous popup.
		EnergySystem.energy.pop = EnergySystem.currentPopUp.refillEnergy;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.refillEnergy;
	}
	
	public void HideRefillEnergyMenu()
	{
	    //Hide the buttons
	    for(int i = 0; i < transform.childCount; i++)
	    {
	      transform.GetChild(i).gameObject.SetActiveRecursively(false);
	    }
	}
	
	public void PurchaseUnlimitedEnergy()
	{
		StoreManager.store.PurchaseUnlimitedEnergy();
	}
	
	public void OnLevelWasLoaded(int level)
	{  
		// Example: if adViewTime was 12 minutes ago, 12 > 10 and the button is enabled; at 10
		// minutes or less the button is left as it is, since this method only turns it on.
		if((System.DateTime.UtcNow - GameConstants.adViewTime).TotalMinutes > 10)
		{
			videoButton.interactable = true;
		}
	}
	
	#region fb
	public void FacebookLogin()
	{
	}
	#endregion fb
	
	
	#region chartboost
	
	void onInitComplete()
	{

	}
	
	void onHideUnity(bool hide)
	{

	}

	public void ShowVideoAd()
	{
	}
	#endregion chartboost
	
	void OnEnable()
	{

	}

	void OnDisable()
	{
	}

	#region taplytics
	private void GetEnergy()
	{
		// The energy is filled before the event is logged.
		EnergySystem.energy.RefillEnergyFull();
		FlurryAndroid.logEvent("Got - 1 Full Recharge - Watch Video");
	}
	#endregion taplytics
}
