/*
 * In the editor only, with m_reset ticked, zeroes the stored coins and no-ads values on Awake.
 */
using UnityEngine;

public class PlayerPrefReset : MonoBehaviour {
	public bool m_reset;
	private void Awake(){
		if(Application.isEditor && m_reset){
			PlayerPrefs.SetInt("noads",0);
			PlayerPrefs.SetInt("coins",0);
		}
	}
}
