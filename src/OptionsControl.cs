/*
 * Runs a settings overlay that lives across scene loads. It shows one of four tabs: controls,
 * audio, share and tutorials. The controls tab stores the chosen scheme in PlayerPrefs, under a
 * key picked by "Game Mode", then tells UIManager.ui to apply it. Tilt is 0, left touch is 1,
 * right touch is 2. The selector for the active scheme is made non-interactable so it reads as
 * selected. The share, achievement, leaderboard and more-games actions first check for a network,
 * then set EnergySystem's pop and prevPop before opening outside screens.
 */
using System.Text;
using UnityEngine;
using Prime31;
using UnityEngine.UI;

/// <summary>
/// Scene-persistent singleton reached through options; its child objects are switched on and off as
/// a group by ShowOptions, ShowTutorialPanels and HideOptions.
/// </summary>
public class OptionsControl : MonoBehaviour
{

	/// <summary>
	/// Set by the first instance to run Awake; any later copy destroys itself, so only one overlay
	/// survives scene changes.
	/// </summary>
	public static OptionsControl options;
	public GameObject controls;
	public GameObject audioPanel;
	/// <summary>
	/// Refreshed from UIManager.ui on every show and scene load, because UIManager lives in the
	/// loaded scene while this object outlives it; it is null when no UIManager exists.
	/// </summary>
	public GameObject inGameCanvas;
	public Slider volumeController;
	public GameObject sharePanel;
	public Button onScreenSelector;
	public Button accSelector;
	public Button onScreenRightSelector;
	public GameObject tutorialsPanel;
	public GameObject tiltPanel;
	public GameObject leftPanel;
	public GameObject rightPanel;
	public GameObject volumeBtn;
	public Sprite volumeOn;
	public Sprite volumeOff;
	public Slider sensitivitySlider;
	public GameObject backButton;

	/// <summary>
	/// True only while the controls tab is showing; every other tab method and HideOptions clear
	/// it.
	/// </summary>
	bool bOnControlSelect=false;
	bool changedAudioVolume=false;

	public enum localPop
	{
		controls=0,
		audio=1,
		share=2,
		tutorial=3
	}

	/// <summary>
	/// Last tab shown, compared by the tab methods so that analytics events fire only when the tab
	/// actually changes.
	/// </summary>
	localPop localPOP;
	void Awake()
	{
		// The first instance becomes the shared one and is kept across loads; a copy that arrives
		// with a new scene is destroyed, so the scene's own references never replace the live
		// ones.
		if (options == null)
		{
			DontDestroyOnLoad(gameObject);
			options = this;
		}
		else if (options != this)
		{
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start ()
	{
		print("Option called again");
		// Game Mode 0 (also the default when unset) reads MissionController; any other mode reads
		// EndlessController; both default to 1, left-hand touch.
		if (PlayerPrefs.GetInt("Game Mode") == 0)
		{
			if (PlayerPrefs.GetInt("MissionController", 1) == 0)
			{
				
				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = true;
				accSelector.interactable = false;
			}
			else if (PlayerPrefs.GetInt("MissionController", 1) == 1)
			{

				onScreenSelector.interactable = false;
				accSelector.interactable = true;
				onScreenRightSelector.interactable = true;
			}
			else
			{
				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = false;
				accSelector.interactable = true;
			}
			
		}
		else
		{
			if (PlayerPrefs.GetInt("EndlessController", 1) == 0)
			{

				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = true;
				accSelector.interactable = false;
			}
			else if (PlayerPrefs.GetInt("EndlessController", 1) == 1)
			{

				onScreenSelector.interactable = false;
				accSelector.interactable = true;
				onScreenRightSelector.interactable = true;
			}
			else
			{
				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = false;
				accSelector.interactable = true;
			}
		}
		sensitivitySlider.value = PlayerPrefs.GetFloat("accSensitivity", 0.5f);
		volumeController.value = PlayerPrefs.GetFloat("Volume", 1.0f);
		// The on sprite appears only at exactly full volume; a saved 0.5 shows the off sprite even
		// though sound still plays.
		if(volumeController.value == 1.0f){
			volumeBtn.GetComponent<Image>().sprite = volumeOn;
		}
		else{
			volumeBtn.GetComponent<Image>().sprite = volumeOff;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void HideBackButton(){
		backButton.SetActive(false);
	}
	public void ShowBackButton(){
		backButton.SetActive(true);
	}

	public void SelectOnScreenControls()
	{
		// Writes 1 to the key for the current mode only, so mission and endless keep separate
		// control choices.
		if (PlayerPrefs.GetInt("Game Mode") == 0)
		{
			PlayerPrefs.SetInt("MissionController", 1);
		}
		else
		{
			PlayerPrefs.SetInt("EndlessController", 1);
		}

		PlayerPrefs.Save();
		// Analytics are skipped when the loaded scene index is 4; the preference and the button
		// states still change.
		if(Application.loadedLevel != 4) {
			FlurryAndroid.logEvent("Controls Selected - Touch - LHD ( Settings Menu )");
		}
		onScreenSelector.interactable = false;
		accSelector.interactable = true;
		onScreenRightSelector.interactable = true;
		// UIManager.ui exists only in scenes that have it; elsewhere the new scheme is only stored
		// and is picked up later from PlayerPrefs.
		if (UIManager.ui != null)
		{
			UIManager.ui.ChangeController();
		}
	}

	public void SelectOnScreenRightControls()
	{
		if (PlayerPrefs.GetInt("Game Mode") == 0)
		{
			PlayerPrefs.SetInt("MissionController", 2);
		}
		else
		{
			PlayerPrefs.SetInt("EndlessController", 2);
		}
		PlayerPrefs.Save();
		if(Application.loadedLevel != 4) {
			FlurryAndroid.logEvent("Controls Selected - Touch - RHD ( Settings Menu )");
		}
		onScreenSelector.interactable = true;
		onScreenRightSelector.interactable = false;
		accSelector.interactable = true;
		if (UIManager.ui != null)
		{
			UIManager.ui.ChangeController();
		}

	}



	/// <summary>
	/// Stores 0; Start and ShowControlsPanel map that back to a disabled tilt selector.
	/// </summary>
	public void SelectTiltControls()
	{
		if(Application.loadedLevel != 4) {
			FlurryAndroid.logEvent("Controls Selected - Tilt ( Settings Menu )");
		}
		if (PlayerPrefs.GetInt("Game Mode") == 0)
		{
			PlayerPrefs.SetInt("MissionController", 0);
		}
		else
		{
			PlayerPrefs.SetInt("EndlessController", 0);
		}
		PlayerPrefs.Save();

		onScreenSelector.interactable = true;
		onScreenRightSelector.interactable = true;
		accSelector.interactable = false;
		if (UIManager.ui != null)
		{
			UIManager.ui.ChangeController();
		}

	}

	/// <summary>
	/// Saves the slider value every time it changes and passes it on live, so an open game picks up
	/// the new sensitivity without a reload.
	/// </summary>
	public void OnTiltSensitivityChange()
	{
		PlayerPrefs.SetFloat("accSensitivity", sensitivitySlider.value);
		PlayerPrefs.Save();
		if (UIManager.ui != null)
		{
			UIManager.ui.SetAccelerationSensitivity(sensitivitySlider.value);
		}
		
	}

	/// <summary>
	/// Displays the options on GameScreen.
	/// </summary>
	public void ShowOptions()
	{
		AdsCustom.ads.HideBannerAd();
		FlurryAndroid.logEvent("Open Control");
		localPOP = localPop.controls;
		// Pauses only when a GameManager exists and its state is not Other; ShowControlsPanel,
		// called below, sets timeScale to 0 anyway.
		if(GameManager.gameMananger != null && GameManager.gameMananger.currentGameState != GameManager.allGameStates.Other)
		{
			Time.timeScale = 0;
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.options;
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActiveRecursively(true);
		}
		// localPOP was set to controls just above, so ShowControlsPanel does not log "Open
		// Control" a second time.
		ShowControlsPanel();
		if (UIManager.ui != null)
		{
			inGameCanvas = UIManager.ui.gameObject;
		}
		else
		{
			inGameCanvas = null;
		}

		// pop passes through moreGames before ending as settings, and prevPop is left as settings
		// once the method returns.
		EnergySystem.energy.pop = EnergySystem.currentPopUp.moreGames;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.settings;
		if(UIManager.ui != null)
		UIManager.ui.OnIntroOk();
		
		// Leaves localPOP as audio, so switching to the controls tab right after opening logs
		// "Open Control" again.
		localPOP = localPop.audio;
		
		bOnControlSelect = false;
		EnergySystem.energy.pop = EnergySystem.currentPopUp.settings;
	}
	
	/// <summary>
	/// Same opening sequence as ShowOptions but goes straight to the tutorials tab; because
	/// localPOP is set to controls first, ShowTutorials logs its event.
	/// </summary>
	public void ShowTutorialPanels()
	{
		AdsCustom.ads.HideBannerAd();
		FlurryAndroid.logEvent("Open Tutorials");
		localPOP = localPop.controls;
		if(GameManager.gameMananger != null && GameManager.gameMananger.currentGameState != GameManager.allGameStates.Other)
		{
			Time.timeScale = 0;
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.options;
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActiveRecursively(true);
		}
		ShowTutorials();
		if (UIManager.ui != null)
		{
			inGameCanvas = UIManager.ui.gameObject;
		}
		else
		{
			inGameCanvas = null;
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.settings;
	}

	/// <summary>
	/// Unity calls this after each scene load; the persistent overlay rebinds inGameCanvas to the
	/// new scene's UIManager, or to null if there is none.
	/// </summary>
	void OnLevelWasLoaded()
	{
		if (UIManager.ui != null)
		{
			inGameCanvas = UIManager.ui.gameObject;
		}
		else
		{
			inGameCanvas = null;
		}
	}

	/// <summary>
	/// Hides every child, so the next ShowOptions or ShowTutorialPanels must reactivate them; the
	/// time scale is not touched here.
	/// </summary>
	public void HideOptions()
	{
		bOnControlSelect = false;
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActiveRecursively(false);

		}
	}

	public void ChangeAudioVolume()
	{
		// Applies the slider value to global listener volume right away and saves it under
		// "Volume", which Start reads back with 1.0 as the default.
		AudioListener.volume = volumeController.value;
		PlayerPrefs.SetFloat("Volume",volumeController.value);
		if(volumeController.value==0f)
		{
			FlurryAndroid.logEvent("Sounds OFF");
		}
		else
		{
			FlurryAndroid.logEvent("Sounds ON");
		}
		PlayerPrefs.Save();
		
		print("volume");
		if(volumeController.value == 1.0f){
			volumeBtn.GetComponent<Image>().sprite = volumeOn;
		}
		else{
			volumeBtn.GetComponent<Image>().sprite = volumeOff;
		}
	}

	/// <summary>
	/// Acts as a mute toggle rather than opening a panel: 0 becomes 1 and 1 becomes 0; a value in
	/// between, such as 0.4, stays the same and is only logged.
	/// </summary>
	public void ShowAudioPanel()
	{
		localPOP = localPop.audio;
		bOnControlSelect = false;
		EnergySystem.energy.pop = EnergySystem.currentPopUp.settings;
		if(volumeController.value == 0f) {
			volumeController.value = 1;
			AudioListener.volume = volumeController.value;
		} else if(volumeController.value == 1f) {
			volumeController.value = 0;
			AudioListener.volume = volumeController.value;
		}
		if( volumeController.value==0f)
		{
			FlurryAndroid.logEvent("Sounds OFF");
		}
		else
		{
			FlurryAndroid.logEvent("Sounds ON");
		}
		PlayerPrefs.Save();
	}

	public void ShowControlsPanel()
	{
		EnergySystem.energy.pop = EnergySystem.currentPopUp.settings;
		if( localPOP != localPop.controls)
			FlurryAndroid.logEvent("Open Control");
		// Pauses with no game-state check, unlike ShowOptions.
		Time.timeScale = 0;
		controls.SetActive(true);
		audioPanel.SetActive(false);
		sharePanel.SetActive(false);
		tutorialsPanel.SetActive(false);
		bOnControlSelect = true;
		print("Application.loadedLevel - "+Application.loadedLevel);
		sensitivitySlider.value = PlayerPrefs.GetFloat("accSensitivity", 0.5f);
		// Same mapping as Start, re-read here so the selectors match any change made since the
		// overlay was last shown.
		if (PlayerPrefs.GetInt("Game Mode") == 0)
		{
			if (PlayerPrefs.GetInt("MissionController", 1) == 0)
			{

				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = true;
				accSelector.interactable = false;
			}
			else if (PlayerPrefs.GetInt("MissionController", 1) == 1)
			{

				onScreenSelector.interactable = false;
				accSelector.interactable = true;
				onScreenRightSelector.interactable = true;
			}
			else
			{
				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = false;
				accSelector.interactable = true;
			}

		}
		else
		{
			if (PlayerPrefs.GetInt("EndlessController", 1) == 0)
			{
			
				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = true;
				accSelector.interactable = false;
			}
			else if (PlayerPrefs.GetInt("EndlessController", 1) == 1)
			{

				onScreenSelector.interactable = false;
				accSelector.interactable = true;
				onScreenRightSelector.interactable = true;
			}
			else
			{
				onScreenSelector.interactable = true;
				onScreenRightSelector.interactable = false;
				accSelector.interactable = true;
			}
		}

		// In scene 3 or 4 with Game Mode not 1, the tilt row is hidden and the left and right rows
		// move to y 133 and -83; in all other cases the tilt row shows at y 220, with left at 45
		// and right at -134.
		if (Application.loadedLevel == 4 || Application.loadedLevel == 3)
		{
			if (PlayerPrefs.GetInt("Game Mode") == 1)
			{
				tiltPanel.SetActive(true);
				tiltPanel.transform.localPosition = new Vector3(tiltPanel.transform.localPosition.x, 220, tiltPanel.transform.localPosition.z);
				leftPanel.transform.localPosition = new Vector3(leftPanel.transform.localPosition.x, 45, leftPanel.transform.localPosition.z);
				rightPanel.transform.localPosition = new Vector3(rightPanel.transform.localPosition.x, -134, rightPanel.transform.localPosition.z);
			}
			else
			{
				print("reached here change y pos");
				tiltPanel.SetActive(false);
				rightPanel.transform.localPosition = new Vector3(rightPanel.transform.localPosition.x,-83, rightPanel.transform.localPosition.z);
				leftPanel.transform.localPosition = new Vector3(leftPanel.transform.localPosition.x, 133, leftPanel.transform.localPosition.z);
			}
		}
		else
		{
			tiltPanel.SetActive(true);
			tiltPanel.transform.localPosition = new Vector3(tiltPanel.transform.localPosition.x, 220, tiltPanel.transform.localPosition.z);
			leftPanel.transform.localPosition = new Vector3(leftPanel.transform.localPosition.x, 45, leftPanel.transform.localPosition.z);
			rightPanel.transform.localPosition = new Vector3(rightPanel.transform.localPosition.x, -134, rightPanel.transform.localPosition.z);
		}
		// Set last, so the check near the top compares against the tab that was showing before
		// this call.
		localPOP = localPop.controls;

	}
	
	public void ShowSharePanel()
	{
		bOnControlSelect = false;
		EnergySystem.energy.pop = EnergySystem.currentPopUp.settings;
		if( localPOP != localPop.share)
			FlurryAndroid.logEvent("Open Share");
		Time.timeScale = 0;
		controls.SetActive(false);
		audioPanel.SetActive(false);
		sharePanel.SetActive(true);
		tutorialsPanel.SetActive(false);
		localPOP = localPop.share;
	}

	/// <summary>
	/// Unlike the other tabs, this one does not change Time.timeScale itself.
	/// </summary>
	public void ShowTutorials()
	{
		bOnControlSelect = false;
		EnergySystem.energy.pop = EnergySystem.currentPopUp.settings;
		if( localPOP != localPop.tutorial)
		FlurryAndroid.logEvent("Tutorial - via Settings");
		tutorialsPanel.SetActive(true);
		controls.SetActive(false);
		audioPanel.SetActive(false);
		sharePanel.SetActive(false);
		localPOP = localPop.tutorial;
	}

	public void ShowAchievements()
	{
		FlurryAndroid.logEvent("Open Achievements - from settings");
		// The achievements event is logged before the network check, so it is recorded even when
		// offline.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.",true);
			return;
		}
		// When signed in, shows achievements and queries purchases; otherwise starts sign-in and
		// shows nothing in this call.
		if (PlayGameServices.isSignedIn())
		{
			PlayGameServices.showAchievements();
			GoogleIAB.queryInventory(GameConstants.constants.purhcaseInquiry);
		}
		else
		{
			PlayGameServices.authenticate();
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.moreGames;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.settings;
	}

	/// <summary>
	/// Offline callers get a toast and no state change; otherwise a subject and a multi-paragraph
	/// body are built and passed to the platform email composer with an empty recipient.
	/// </summary>
	public void ShowEmailComposer()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.",true);
			return;
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.moreGames;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.settings;
		string str = "Take a mad dash rickshaw ride!";
		StringBuilder emailBody = new StringBuilder();
		emailBody.Append("Woahhh!\n\n");
		emailBody.Append("Listen, I’d say get on the Crazy Auto Racer game, right now! I always wanted to ride a rickshaw for kicks and I had my wish fulfilled. \n\n");
		emailBody.Append("It’s insane fun with all those speedy moves and cool maneuvers. And I love it that I can choose my own cool rickshaw design. I’m playing this for hours and topping the leaderboard. Join me now and try to beat my score!\n\n");
		emailBody.Append("Get Crazy Auto Racer @RalnoVan from the Google Play Store NOW!\n\n");
		emailBody.Append("http://bit.ly/dr_andr\n\n");
		FlurryAndroid.logEvent("Email Share");
		EtceteraAndroid.showEmailComposer(string.Empty, str, emailBody.ToString(), false);
	}

	public void TwitterShare()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.",true);
			return;
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.moreGames;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.settings;
		FlurryAndroid.logEvent("Twitter Share");
		
		// The fixed link opens outside the app; only the feed parameter differs from the Facebook
		// link below.
		Application.OpenURL("http://share.example/appsharer/index.php?appID=com.ralnovan.drivingreckless&feed=Tweet&source=android");

	}

	public void FacebookShare()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.",true);
			return;
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.moreGames;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.settings;
		FlurryAndroid.logEvent("FB Share");
		Application.OpenURL("http://share.example/appsharer/index.php?appID=com.ralnovan.drivingreckless&feed=FB&source=android");

	}

	public void WhatsappShare()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.",true);
			return;
		}
		print("whatsapp");
		EnergySystem.energy.pop = EnergySystem.currentPopUp.moreGames;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.settings;
		FlurryAndroid.logEvent("Share - Whatsapp");
		
		// Opens the WhatsApp URL scheme with the message passed as the text query value.
		Application.OpenURL("whatsapp://send?text=Hey! Have you ever felt like driving an auto rickshaw for kicks? Here’s your chance to speed ride the rickshaw across challenging city roads. Download for free Crazy Auto Racer @RalnoVan from http://bit.ly/dr_andr and join in the insane fun! ");

	}

	public void MoreGames()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.",true);
			return;
		}
		FlurryAndroid.logEvent("Open More Games");
		EnergySystem.energy.pop = EnergySystem.currentPopUp.moreGames;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.settings;
		Application.OpenURL("http://www.gamestudio.example/?utm_source=game&utm_medium=driving_reckless_android&utm_campaign=android_more_games");
	}

	public void ShowLeaderboards()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showToast("You are not connected to internet.",true);
			return;
		}
		EnergySystem.energy.pop = EnergySystem.currentPopUp.moreGames;
		EnergySystem.energy.prevPop = EnergySystem.currentPopUp.settings;
		FlurryAndroid.logEvent("Open Leaderboards - from settings");
		// Not signed in only starts sign-in; when signed in, the stored "High Score" (default 0)
		// is submitted before the leaderboard opens, so it shows the latest local best.
		if(!PlayGameServices.isSignedIn())
		{
			PlayGameServices.authenticate();
			
		}
		else
		{
			GoogleIAB.queryInventory(GameConstants.constants.purhcaseInquiry);
			if(PlayGameServices.isSignedIn())
			{
				PlayGameServices.submitScore("LEADERBOARD_ID", (long)PlayerPrefs.GetInt("High Score",0), string.Empty);
			}
			PlayGameServices.showLeaderboard("LEADERBOARD_ID");
		}
	}
}
