/*
 * Fetches promo and interstitial settings from a web endpoint and keeps them in static fields that
 * other scripts read. Awake keeps the object across scene loads and clears bUrlLoad. Start
 * requests the endpoint, copies the interstitial values into GameConstants, downloads the promo
 * image, then sets bUrlLoad, the campaign and the click link. Loading scene index 4 after enough
 * games repeats this and also overwrites mission-level and endless-mode values.
 */
using UnityEngine;
using System.Collections;

public class YoyoImageCache : MonoBehaviour {
	/// <summary>
	/// The promo image download; its texture is read by others once bUrlLoad is true.
	/// </summary>
	public static WWW wwwUrl;
	public static bool bUrlLoad;
	public static string clickURL;
	public static string campaign;
	
	public string url = "http://s01.promo-server.example/games/init?game_id=drivreck_android";
	
	/// <summary>
	/// Campaign of the last promo loaded, which the reload compares with the newly fetched one.
	/// </summary>
	string oldURL;
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
		bUrlLoad = false;

	}
	IEnumerator Start () {
		WWW req = new WWW(url);
		// Yielding on the WWW suspends the coroutine until the request completes.
		yield return req;
		// If the request fails, nothing is set and bUrlLoad stays false.
		if (req.error == null)
		{	
			Hashtable reqData = (Hashtable)MiniJSON.jsonDecode(req.text);
			Hashtable result = reqData["result"] as Hashtable;
			Hashtable promo = result["ingame_promo"] as Hashtable;
			
			if(result != null && result["interstitial_freq "] != null)
			{
				// TryParse writes straight into the GameConstants field, and a value that fails to
				// parse writes 0.
				int.TryParse(result["interstitial_freq "].ToString().Trim(), out GameConstants.InterstitFreq);
			}
			
			if(result != null && result["interstitial_timer"] != null)
			{
				int.TryParse(result["interstitial_timer"].ToString().Trim(), out GameConstants.interstitialTimer);
			}
			
			Debug.Log("GameConstants.interstitialTimer - " + GameConstants.interstitialTimer)      ;
			
			wwwUrl = new WWW (promo["image_url"].ToString());
			yield return wwwUrl;
			// bUrlLoad is set only after the image download has finished, so wwwUrl.texture is
			// complete when readers see true.
			bUrlLoad = true;
			campaign = promo["campaign"].ToString();
			oldURL = campaign;
			clickURL = promo["click_url"].ToString();
		}
	}
	
	public void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so this adds up elapsed game
		// time in seconds.
		GameConstants.interstitialTimeCount += Time.deltaTime;
	}
	
	IEnumerator OnLevelWasLoaded( int level )
	{
		
		// Runs only for scene index 4 once gamesPlayed reaches InterstitFreq minus one; with
		// InterstitFreq 3, that means gamesPlayed of at least 2.
		if( level == 4 && GameConstants.gamesPlayed >= (GameConstants.InterstitFreq - 1) )
		{
			print("on 3rd game" );
			
			WWW req = new WWW(url);
			yield return req;
			if (req.error == null)
			{	
				Hashtable reqData = (Hashtable)MiniJSON.jsonDecode(req.text);
				Hashtable result = reqData["result"] as Hashtable;
				Hashtable promo = result["ingame_promo"] as Hashtable;
				Hashtable extras = result["extras"] as Hashtable;
				
				campaign = promo["campaign"].ToString();
				
				if( campaign == oldURL )
				{
					yield return null;
				}
				
				if(result != null && result["interstitial_freq "] != null)
				{
					int.TryParse(result["interstitial_freq "].ToString().Trim(), out GameConstants.InterstitFreq);
				}
				
				if(result != null && result["interstitial_timer"] != null)
				{
					int.TryParse(result["interstitial_timer"].ToString().Trim(), out GameConstants.interstitialTimer);
				}
				
				
				if( extras["mission_mode"] != null )
				{
					
					Hashtable mission = extras["mission_mode"] as Hashtable;
					
					Debug.Log("mission num - " + mission.Count);
					
					// Only as many levels as both the response and levelDynamics hold are updated,
					// so a longer mission list cannot run past the array.
					int levelCount = Mathf.Min(mission.Count, GameConstants.constants.levelDynamics.Length);
					
					for( int i = 0 ; i < levelCount; i++ )
					{
						Debug.Log( i );
								
						// Entries are keyed level_no_1, level_no_2 and so on; a missing entry
						// leaves that level's values unchanged.
						Hashtable templevel = mission["level_no_" + (i+1)] as Hashtable;
						
						if( templevel == null )
						{
							continue;
						}
						
						// Each field is parsed straight into levelDynamics[i], and any value that
						// fails to parse becomes 0.
						bool isInt = int.TryParse(templevel["level_no"].ToString().Trim(), out GameConstants.constants.levelDynamics[i].levelNumber);
						bool isInt2 = int.TryParse(templevel["money_on_win"].ToString().Trim(), out GameConstants.constants.levelDynamics[i].moneyOnWin);
						bool isFloat = float.TryParse(templevel["time_for_level"].ToString().Trim(), out GameConstants.constants.levelDynamics[i].timeForLevel);
						bool isInt3 = int.TryParse(templevel["revive_per_level"].ToString().Trim(), out GameConstants.constants.levelDynamics[i].revivePerLevel);
						bool isInt4 = int.TryParse(templevel["coins_per_revive"].ToString().Trim(), out GameConstants.constants.levelDynamics[i].coinsPerRevive);
						
					}
					
				}
						
				if( extras["endless_mode"] != null )
				{
					Hashtable endless = extras["endless_mode"] as Hashtable; 
					
					// The revive count and coins per revive go straight into GameConstants, with 0
					// on a failed parse.
					bool isEndlessInt = int.TryParse(endless["revives"].ToString().Trim(), out GameConstants.constants.EndlessReviveCount);
					bool isEndlessInt2 = int.TryParse(endless["Coins_per_revive"].ToString().Trim(), out GameConstants.constants.EndlessReviveCoin);
					
					Debug.Log("Endless - " + GameConstants.constants.EndlessReviveCount);
					Debug.Log("Endless - " + GameConstants.constants.EndlessReviveCoin);
				}
				
				
				
				GameConstants.constants.updateLevelDynamicsPlayerPrefx();
				
				wwwUrl = new WWW (promo["image_url"].ToString());
				// oldURL is updated before the wait on the image, so the new campaign is recorded
				// even while the image is still downloading.
				oldURL = campaign;
				yield return wwwUrl;
				bUrlLoad = true;
				clickURL = promo["click_url"].ToString();
			}
		}
		  
	}
}
