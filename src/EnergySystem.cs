using UnityEngine;
using UnityEngine.UI;

using System;
using Prime31;
using System.Collections.Generic;

#if UNITY_IOS
using MiniJSON;
#endif

public class EnergySystem : MonoBehaviour {
	
	public static EnergySystem energy;
	public int maxEnergy = 10;
	public float refillIntervalInMinutes=1;//1 minute = 60seconds
	public int currentEnergy;
	private int currentLevelNumber = 1;
	private DateTime startTime;
	private DateTime endTime;
	private DateTime time;
	[HideInInspector]
	public TimeSpan duration;
	public GameObject[] energyBars;
	
	public GameObject rateUsButton;
	
	public Button backButton;
	public Sprite homeButtonSprite;
	public Sprite backButtonSprite;
	
	public bool comingFromGameOverScreen = false;
	
	void Awake()
	{
		if(energy == null)
		{
			DontDestroyOnLoad(gameObject);
			energy = this;
		}
		else if(energy !=this)
		{
			Destroy(gameObject);
		}
	}
	void Start ()
	{
		totalMoney = PlayerPrefs.GetInt("Money",100);
		moneyLabel.text = totalMoney.ToString();

		if (PlayerPrefs.GetInt("first time") != 1) {
			PlayerPrefs.SetString ("EnergyUseTime", DateTime.UtcNow.ToString ());
						PlayerPrefs.SetInt ("CurrentEnergy", 10);
						PlayerPrefs.SetInt ("Controller", 1);

						RefillEnergyFull ();
						RefillEnergy (1);
				} else {
						startTime = Convert.ToDateTime (PlayerPrefs.GetString ("EnergyUseTime"));
						currentEnergy = PlayerPrefs.GetInt ("CurrentEnergy", maxEnergy);

						if (PlayerPrefs.GetString ("EnergyUseTime") != null) {
								duration = DateTime.UtcNow - Convert.ToDateTime (PlayerPrefs.GetString ("EnergyUseTime", DateTime.UtcNow.ToString ()));

						}
			RefillEnergy (Mathf.FloorToInt ((int)duration.TotalMinutes / refillIntervalInMinutes));
				}

		}

		public void updateCoins()
		{
			totalMoney = PlayerPrefs.GetInt("Money",0);
			moneyLabel.text = totalMoney.ToString();
		}

		void Update ()
		{
			RefillEnergyContineous ();
			if (GameManager.gameMananger != null) {
					if (pop == currentPopUp.settings || pop == currentPopUp.options) {
							Time.timeScale = 0;
					} 
			}
		}

		void OnApplicationPause (bool pause)
		{

				if (pause) {
						prevPop = pop;
						RefillEnergyC.refill.HideRefillEnergyMenu ();
						NotEnoughHealth.health.HideNotEnoughHealth ();
			if(GameManager.gameMananger != null)
			{
				if(prevPop == currentPopUp.paused)
				{
					RefillEnergyC.refill.HideRefillEnergyMenu();
					NotEnoughHealth.health.HideNotEnoughHealth();
					StoreManager.store.HideStore();
					HideEnergyBar();
					OptionsControl.options.HideOptions();
				}
				
				if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.Other)
				{
					if(pop == currentPopUp.other)
					{
						prevPop = currentPopUp.other;
					}
					Time.timeScale = 1;
					ShowEneryBar();
				}
				
			}
		}
		else{
						if (prevPop == currentPopUp.moreGames) {
								pop = currentPopUp.settings;		
						} else if (prevPop != currentPopUp.settings && prevPop != currentPopUp.store) {
								pop = currentPopUp.other;
			} else 
			{
				pop= currentPopUp.store;
			}
			Debug.Log("pop - "+pop);
			
			if(UIManager.ui != null && UIManager.ui.alreadyWon)
									{
							Time.timeScale = 1;
							ShowEneryBar();
						}
						
				}
				print (prevPop);
		}
		

		public TimeSpan GetTimeRemaining ()
		{
		TimeSpan spanToRefill = TimeSpan.FromMinutes (refillIntervalInMinutes);

		return spanToRefill -duration;
		}

		public void RefillEnergyContineous ()
		{
		duration = DateTime.UtcNow - startTime;

		if (currentEnergy < maxEnergy) {
			
						if (duration.TotalSeconds >= refillIntervalInMinutes * 60) {
								SetUseTime ();
								RefillEnergy (1);
						}
				}

		UpdateEnergy (currentEnergy);
		
		}

		public void UpdateEnergy (int currentEnergy)
		{
		
		currentEnergyLabel.text = currentEnergy.ToString ();
		for (int i=0; i<energyBars.Length; i++) {
			if(i < currentEnergy){
				energyBars[i].SetActive(true);
			}
			else{
				energyBars[i].SetActive(false);
			}
		}
	}
	
	public bool UseEnergy (int numEnergy)
		{
				if (currentEnergy >= numEnergy) {
						if (currentEnergy == maxEnergy) {
								SetUseTime ();

						}
			currentEnergy -= numEnergy;
			if(PlayerPrefs.GetInt("UnlimitedEnergy") == 1)
				RefillEnergyFull();
			
			PlayerPrefs.SetInt ("CurrentEnergy", currentEnergy);
			PlayerPrefs.Save ();
			UpdateEnergy (currentEnergy);
						return true;
				} else {

						return false;
				}
		}
		void OnLevelWasLoaded (int level)
		{
			backButton.image.sprite = backButtonSprite;
			currentLevelNumber = level;
			UpdateEnergy (currentEnergy);
			
			rateUsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-4020, 260);
			
			
			
			if (level == 1 && PlayerPrefs.GetInt ("first time") != 1) {
				RefillEnergyFull ();
			}
			
			
			if (level == 4 || level == 0)
				HideEnergyBar ();
			else {
				AdsCustom.ads.HideBannerAd ();
				ShowEneryBar ();
			}
			
			
			if (level != 4)
				Time.timeScale = 1;
			
			HideRateUsButton ();
			pop=currentPopUp.other;
		}
		
		public void ShowEneryBar ()
		{
			for (int i=0; i<transform.childCount; i++) {
				transform.GetChild (i).gameObject.SetActiveRecursively (true);
			}
		}
		public void HideEnergyBar ()
		{
			for (int i=0; i<transform.childCount; i++) {
				transform.GetChild (i).gameObject.SetActiveRecursively (false);
			}
		}
		public void RefillEnergy (int numEnergy)
		{
		if (currentEnergy >= maxEnergy ) {
			currentEnergy =maxEnergy;
		}
		
		
		if (currentEnergy < maxEnergy) {
			currentEnergy +=numEnergy;
			if(currentEnergy >maxEnergy)
				currentEnergy = maxEnergy;
		} 

		PlayerPrefs.SetInt("CurrentEnergy",currentEnergy);
			PlayerPrefs.Save();
			UpdateEnergy (currentEnergy);
		}
		void SetUseTime ()
		{
				startTime = DateTime.UtcNow;
				
				PlayerPrefs.SetString ("EnergyUseTime", DateTime.UtcNow.ToString ());
		PlayerPrefs.Save();
		}
		public void RefillEnergyFull ()
		{
			currentEnergy = maxEnergy;	
			BroadcastMessage ("UpdateEnergy", currentEnergy, SendMessageOptions.DontRequireReceiver);
		}
		
		
	#region currentPopUp
	public enum currentPopUp
	{
		store,
		notEnoughHealth,
		options,
		other,
		gameOver,
		settings,
		notEnoughMoney,
		refillEnergy,
		areYouSure,
		paused,
		revive,
		moreGames,
		feedback,
		lostFocus,
		recharge

	};
	public currentPopUp pop;
	public currentPopUp prevPop;
	#endregion

	public void BackButtonControl()
	{	
			
		if (pop == currentPopUp.store)
		{
			StoreManager.store.HideStore();
			pop = currentPopUp.other;
			print("here");
			return;
		}
		
		else if(pop == currentPopUp.feedback)
		{
			FeedbackScript.feedbackScript.HideFeedBackPanel();
			pop = currentPopUp.other;
			return;
		}
		else if (pop == currentPopUp.notEnoughMoney)
		{
			NotEnoughMoney.money.HideNotEnoughMoneyWindow();
			pop = currentPopUp.other;
			return;

		}
		else if (pop == currentPopUp.refillEnergy)
		{
			RefillEnergyC.refill.HideRefillEnergyMenu();			
			pop = currentPopUp.recharge;
			return;
		}
		else if (pop == currentPopUp.recharge)
		{
			NotEnoughHealth.health.HideNotEnoughHealth();						
			pop = currentPopUp.other;
			return;
			
		}else if (pop == currentPopUp.settings)
		{
			print("back");
			OptionsControl.options.HideOptions();
			pop = currentPopUp.other;
			if(Application.loadedLevel == 4)
			{
				print(GameManager.gameMananger.currentGameState);
				if(GameManager.gameMananger.currentGameState != GameManager.allGameStates.Other){
					HideEnergyBar();
					pop = currentPopUp.paused;
				}
				else
					Time.timeScale = 1;
			}
			return;

		}else if (pop == currentPopUp.moreGames && Application.loadedLevel == 4)
		{			
			if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
				HideEnergyBar();
			OptionsControl.options.HideOptions();
			AdsCustom.ads.ShowBannerAd();

			pop = currentPopUp.paused;
			return;
		}else if (pop == currentPopUp.areYouSure)
		{
			UIManager.ui.GoToMainMenuNo();
			pop = currentPopUp.paused;
			return;
		}
		else if (Application.loadedLevel == 4) {
						print (GameManager.gameMananger.currentGameState);
						print (pop);

						if (GameManager.gameMananger.currentGameState == default(GameManager.allGameStates)) {
								if (pop == currentPopUp.paused) {
										UIManager.ui.HidePauseMenu ();
										pop = currentPopUp.other;
										Time.timeScale = 1;

								} else {
				
										Time.timeScale = 0;
										UIManager.ui.ShowPauseMenu ();
										pop = currentPopUp.paused;
								}
								return;
				
						} else {
								if (pop == currentPopUp.store) {
										StoreManager.store.HideStore ();
										pop = currentPopUp.other;
										print ("here");
										print (GameManager.gameMananger.currentGameState);
										if (Application.loadedLevel == 4 && GameManager.gameMananger.currentGameState == GameManager.allGameStates.Other) {
												ShowRateUsButton ();
										}
										return;
				
								} else if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.Briefing) {
										UIManager.ui.GotoMainMenu ();
										print ("here");
										return;
								} else if (pop == currentPopUp.revive) {
										print ("here");
										StoreManager.store.HideStore ();
										pop = currentPopUp.revive;
										HideEnergyBar ();
										UIManager.ui.ShowReviveScreen (true);
										return;

								} else if (pop == currentPopUp.paused) {
										print ("getting");
										OptionsControl.options.HideOptions ();
										HideEnergyBar ();
										pop = currentPopUp.moreGames;
										if (pop == currentPopUp.moreGames) {
												print ("getting");
												if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
														HideEnergyBar ();
												else
														Application.LoadLevel (1);
					
												UIManager.ui.HidePauseMenu ();
												pop = currentPopUp.other;
										}
										return;
					
								} else if (pop == currentPopUp.moreGames) {
										print ("getting");
										if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
												HideEnergyBar ();
										UIManager.ui.HidePauseMenu ();
										pop = currentPopUp.other;
										return;
								} else {
										print (GameManager.gameMananger.currentGameState);
										print (pop);
										if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.Other) {
												
												Application.LoadLevel (1);
												return;
					
										} else if (pop == currentPopUp.store) {
												print ("found");
												StoreManager.store.HideStore ();
						
												if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.Other) {
														ShowRateUsButton ();
												}
						
												pop = currentPopUp.other;
												return;
					
										} else if (Time.timeScale >= 1) {
												if (GameManager.gameMananger.currentGameState != GameManager.allGameStates.Other) {
														Time.timeScale = 0;
														UIManager.ui.ShowPauseMenu ();
														pop = currentPopUp.paused;
														return;
												} else {
														Application.LoadLevel (1);
												}
					
					
					
										} else {
					
												if (pop == currentPopUp.store) {
														print ("found");
														StoreManager.store.HideStore ();
							
														if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.Other) {
																ShowRateUsButton ();
														}
							
														pop = currentPopUp.other;
														return;
					
												} else if (pop == currentPopUp.revive) {
														print ("found here");
														UIManager.ui.DontRevive ();
														pop = currentPopUp.other;
														return;
					
												} else if (GameManager.gameMananger.currentGameState == default(GameManager.allGameStates)) {
														return;
					
												} else if (pop == currentPopUp.paused) {
														UIManager.ui.HidePauseMenu ();
														return;
													
												} else if (pop == currentPopUp.settings) {
														OptionsControl.options.HideOptions ();
														HideEnergyBar ();
														pop = currentPopUp.paused;
														return;
												}
					
					
					
												else if (pop == currentPopUp.areYouSure) {
														UIManager.ui.GoToMainMenuNo ();
														return;
													
												}else if (pop == currentPopUp.other)
												{
													Application.LoadLevel(1);
													return;
												}
					
					
					
					
												else if (pop == currentPopUp.paused && GameManager.gameMananger.currentGameState == default(GameManager.allGameStates)) {
						
														print ("hiding pause menu");
														UIManager.ui.HidePauseMenu ();
														pop = currentPopUp.other;
														return;
						
												} else if (pop == currentPopUp.settings) {
														OptionsControl.options.HideOptions ();
														pop = currentPopUp.paused;
														return;
					
												}
					
					
										}
								}
						}
				}
				if (Application.loadedLevel == 3 && pop != currentPopUp.store) {
						print ("back");
						if(comingFromGameOverScreen){
							Application.LoadLevel(2);
							comingFromGameOverScreen = false;
						}
						else
							Application.LoadLevel (1);
						
						comingFromGameOverScreen = false;
				} else if (Application.loadedLevel == 2 && pop != currentPopUp.store && PlayerPrefs.GetInt("Game Mode") == 0) {
			print ("back");
			
						OptionsControl.options.HideOptions ();
			Application.LoadLevel(3);
				} else if (Application.loadedLevel == 2 && pop != currentPopUp.store && PlayerPrefs.GetInt("Game Mode") == 1) {
			print ("back");
			
			Application.LoadLevel(1);
				} else {
						NotEnoughMoney.money.HideNotEnoughMoneyWindow ();
						if (pop == currentPopUp.gameOver && !NotEnoughHealth.showingNotEnoughHealth && currentLevelNumber == 4) {
								print ("there");
								Application.LoadLevel (1);
						} 
						
						print (pop);
						if (pop == currentPopUp.store) {
				StoreManager.store.HideStore ();
								pop = currentPopUp.other;
								print ("here");
						} else {
								if (pop == currentPopUp.refillEnergy) {
					
										RefillEnergyC.refill.HideRefillEnergyMenu ();
								} else {
										NotEnoughHealth.health.HideNotEnoughHealth ();
									
								}
				
								OptionsControl.options.HideOptions ();
								if (pop == currentPopUp.other && currentLevelNumber == 1) {
										Application.LoadLevel (0);
								}
								pop = currentPopUp.other;
						}
			



				}
		}
		
		
		public void ShowStoreMenu()
		{
			StoreManager.store.ShowStore ();
			 pop = currentPopUp.store;
			AdsCustom.ads.HideBannerAd ();

			HideRateUsButton ();
		}

		public void ShowRateUsButton()
		{
			rateUsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-420, 260);
		}
		public void HideRateUsButton()
		{			
			rateUsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2000, 260);
		}
		public void OnRateUs ()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				EtceteraAndroid.showToast("You are not connected to internet.", true);
				return;
			}
			
			print("rating");
			FlurryAndroid.logEvent("Rate Us");
			Application.OpenURL("market://details?id=com.ralnovan.drivingreckless");
		}
		
		
		void OnEnable()
		{
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		}
		void OnDisable()
		{
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		}
		
		void queryInventoryFailedEvent( string result )
		{
			
		}
		void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
		{
			Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
			Prime31.Utils.logObject( purchases );
			Prime31.Utils.logObject( skus );
			
			for (int i=0; i<purchases.Count; i++)
			{
				
				
				if(purchases.ToArray()[i].productId == "com.ralnovan.unlockallautos")
				{
					PlayerPrefs.SetInt("auto 5Is Unlocked",1);
					PlayerPrefs.SetInt("auto 4Is Unlocked",1);
					PlayerPrefs.SetInt("auto 3Is Unlocked",1);
					PlayerPrefs.SetInt("auto 2Is Unlocked",1);
					PlayerPrefs.SetInt("auto 6Is Unlocked",1);
					
					PlayerPrefs.SetInt("ShowAds",1);
					PlayerPrefs.Save();
				}
				
				if(purchases.ToArray()[i].productId =="com.ralnovan.unlockauto6")
				{
					PlayerPrefs.SetInt("auto 6Is Unlocked",1);
					PlayerPrefs.SetInt("ShowAds",1);
					PlayerPrefs.Save();
				}
				
				if(purchases.ToArray()[i].productId == "com.ralnovan.unlimitedenergy")
				{
					PlayerPrefs.SetInt("UnlimitedEnergy",1);
					PlayerPrefs.SetInt("ShowAds",1);
					PlayerPrefs.Save();
				}
				
			}
			
			
			
		}
		
		
		
		
		public int totalMoney;
		public Text moneyLabel;
		
		public Text currentEnergyLabel;
		public Slider nextStaminaSlider;

}
