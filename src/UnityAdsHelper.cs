using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Plays a rewarded video; when one is watched to the end, the reward that GameConstants.WatchAVideoType
/// names is given.
/// </summary>
public static class UnityAdsHelper {
	
	public static void ShowAd(string zone, System.Action<ShowResult> handler){
		Advertisement.Show(zone, handler);
	}
	
	/// <summary>
	/// Only a finished video rewards; a skipped or failed one gives nothing.
	/// </summary>
	public static void _handleFinished(ShowResult result){
		if(result == ShowResult.Finished && GameConstants.constants.WatchAVideoType == "revive"){
			GameConstants.constants.WatchAVideoType = string.Empty;
			UIManager.ui.Revive(true);
		}
	}
}
