/*
 * On creation, shows a '+amount' label and adds the amount to the coins total stored in
 * PlayerPrefs. It then stays parented to the main camera and faces it every frame.
 */
using UnityEngine;

public class CoinEffect : MonoBehaviour {
	public TextMesh m_label;
	public int m_amount = 3;
	
	void Awake ()
	{
		int amount = m_amount;
		
		m_label.text = "+" + amount;
		
		int newAmount = PlayerPrefs.GetInt("coins") + amount;
		
		PlayerPrefs.SetInt("coins", newAmount);
		
		transform.parent = Camera.main.transform;
	}
	
	// LateUpdate is called once per frame
	void LateUpdate () {
		transform.LookAt(Camera.main.transform.position);
	}
}
