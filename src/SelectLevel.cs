/*
 * Finds the first level not marked complete and scrolls the level panel to the group of five that
 * holds it. Levels count as complete while PlayerPrefs keys "0", "1", "2"… hold 1, checked in
 * order, so the first key without 1 ends the count. The other methods load the car select scene,
 * or log an analytics event and then open the options menu and the energy bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectLevel : MonoBehaviour {
	/// <summary>
	/// Overwritten by every instance that runs Awake, so it points at the newest one.
	/// </summary>
	public static SelectLevel level;
	int panelNumber = 0;
	public RectTransform panel;
	bool scrollStart = false;
	
	void Awake()
	{
		level = this;
	}
	// Use this for initialization
	void Start () 
	{
		checkLevelsCompleted();
	}

	void checkLevelsCompleted()
	{
		int i=1;
		// i ends as the 1-based number of the first incomplete level. Example: keys "0" to "2"
		// hold 1 and "3" does not, so i is 4 and the first branch sets x to 3323.
		while(PlayerPrefs.GetInt((i-1).ToString ()) == 1)
		{
			i= i+1;
		}
		
		// Each run of five levels has its own fixed x offset; y is -84 up to level 30 and -60
		// after that. If i is above 50, no branch matches and the panel keeps its current
		// position.
		if(i>=1 && i<=5)
		{
			panel.anchoredPosition3D = new Vector3(3323,-84,0);
		}
		else if(i>=6 && i<=10)
		{
			panel.anchoredPosition3D = new Vector3(2622,-84,0);
		}
	
		else if(i>=11 && i<=15)
		{
			panel.anchoredPosition3D = new Vector3(1899,-84,0);		
		}
		
		else if(i>=16 && i<=20)
		{
			panel.anchoredPosition3D = new Vector3(1125,-84,0);
		}
		
		else if(i>=21 && i<=25)
		{
			panel.anchoredPosition3D = new Vector3(270,-84,0);
		}
		
		else if(i>=26 && i<=30)
		{
			panel.anchoredPosition3D = new Vector3(-514,-84,0);
		}
		
		else if(i>=31 && i<=35)
		{
			panel.anchoredPosition3D = new Vector3(-1217,-60,0);
		}
		else if(i>=36 && i<=40)
		{
			panel.anchoredPosition3D = new Vector3(-1852,-60,0);
		}
			
		else if(i>=41 && i<=45)
		{
			panel.anchoredPosition3D = new Vector3(-2645,-60,0);
		}
		
		else if(i>=46 && i<=50)
		{
			panel.anchoredPosition3D = new Vector3(-3406,-60,0);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void ShowPanel2()
	{
	}
	
	public void ShowPanel1()
	{
	}
	
	public void LoadMission()
	{
		Application.LoadLevel("Car Select Menu");
	}
	
	////AD START////
	
	public void StartAd()
	{
	} 
	public void TestAd()
	{
	}
	////AD END ////
	
	public void ShowOptionsMenu()
	{
		// The event name ends with a space and is logged with the screen it came from before the
		// options open.
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("Source", "From challenge select screen");
		FlurryAndroid.logEvent("Open Settings ", dict);
		OptionsControl.options.ShowOptions();
		EnergySystem.energy.ShowEneryBar();
	}
}
