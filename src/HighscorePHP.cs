using UnityEngine;
using System.Collections;

/// <summary>
/// Online rank from the highscore server: a POST of the score stores it, a GET with ?score= only
/// asks; both answer "RANK COUNT".
/// </summary>
public class HighscorePHP : MonoBehaviour {
	public string m_url;
	
	[HideInInspector]
	public string m_rank=string.Empty;
	[HideInInspector]
	public string m_rankCount=string.Empty;
	
	public IEnumerator PostAndGetScore(int a_score){
		WWWForm form=new WWWForm();
		form.AddField("score",a_score);
		WWW www=new WWW(m_url,form);
		yield return www;
		ReadRank(www);
	}
	
	public IEnumerator GetScore(int a_score){
		WWW www=new WWW(m_url+"?score="+a_score);
		yield return www;
		ReadRank(www);
	}
	
	/// <summary>
	/// On an error m_rank stays empty, so EndGUI shows no rank.
	/// </summary>
	private void ReadRank(WWW a_www){
		if(null!=a_www.error){
			Debug.Log("Highscore error: "+a_www.error);
			return;
		}
		string[] parts=a_www.text.Trim().Split(' ');
		if(parts.Length>=2){
			m_rankCount=parts[1];
			m_rank=parts[0];
		}
	}
}
