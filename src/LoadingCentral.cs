/*
 * Keeps one loading overlay alive across scene loads. ShowLoadingTip switches on its children and
 * shows a random tip. OnLevelWasLoaded hides them again: after one second for most scenes, and at
 * once for scene index 4.
 */
using UnityEngine;

using UnityEngine.UI;

public class LoadingCentral : MonoBehaviour 
{
	public static LoadingCentral load;
	public string[] loadingTips;
	
	public Text loaderText;

	void Awake()
	{
		// The first instance survives scene loads and becomes the shared reference that other
		// scripts reach through load.
		if(load == null)
		{
			DontDestroyOnLoad(gameObject);
			load = this;
		}
		else if(load!= this)
		{
			//Destroy this duplicate because the existing one is already there listening.
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ShowLoadingTip()
	{
		// With int arguments Random.Range leaves out the upper bound, so 5 tips give an index of 0
		// to 4. An empty array gives 0, and the indexing at the tip text then throws.
		int i = Random.Range(0,loadingTips.Length );

		for(int  j = 0; j < transform.childCount; j++)
		{
			transform.GetChild(j).gameObject.SetActiveRecursively(true);
		}

		loaderText.text = loadingTips[i].ToString() ;

	}
	void OnLevelWasLoaded (int level) 
	{
		if(level != 4)
		{
			// The delay keeps the overlay on screen for one second after the new scene appears.
			Invoke("StopLoading",1);
		
		}
		if(level == 4)
		{
			for(int  j = 0; j < transform.childCount; j++)
			{
				transform.GetChild(j).gameObject.SetActiveRecursively (false);
			}

		}
	}

	void StopLoading()
	{
		for(int  j = 0; j < transform.childCount; j++)
		{
			transform.GetChild(j).gameObject.SetActiveRecursively (false);
		}
		CancelInvoke("StopLoading");
	}
}
