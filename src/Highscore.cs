/*
 * Submits a score only while signed in to Play Game Services, dropping it otherwise, and opens the
 * one distance leaderboard whose id is fixed here.
 */
using UnityEngine;

/// <summary>
/// Leaderboards on Play Game Services.
/// </summary>
public class Highscore : MonoBehaviour {
	private const string c_distanceBoard="drdistboard";
	
	public void ReportScore(string a_boardId, long a_score){
		if(Prime31.PlayGameServices.isSignedIn()){
			Prime31.PlayGameServices.submitScore(a_boardId,a_score);
		}
	}
	
	public void ShowLeaderboard(){
		Prime31.PlayGameServices.showLeaderboard(c_distanceBoard);
	}
}
