/*
 * Fills this RawImage with the promo image loaded by YoyoImageCache, and hides yoyoObject when
 * nothing was loaded. OpenURL logs an analytics event and opens the cached click link.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class YoyoHeadImage : MonoBehaviour {

	public GameObject yoyoObject;
	private RawImage yoyoImage;


	// Use this for initialization
	void Start () {
		yoyoImage = gameObject.GetComponent<RawImage>();
		if(YoyoImageCache.bUrlLoad)
		{
			if(YoyoImageCache.bUrlLoad)
			{
				yoyoImage.texture = YoyoImageCache.wwwUrl.texture;
			}
			else
			{
				yoyoObject.gameObject.SetActive(false);
			}
			
			if(yoyoImage.texture == null)
			{
				yoyoObject.SetActive(false);
			}
		}
		else
		{
			// GetComponentInChildren checks the object itself first, so this hides yoyoObject
			// itself.
			yoyoObject.transform.GetComponentInChildren<Transform>().gameObject.SetActive(false);
		}
	}
	 
	public void OpenURL()
	{
		Dictionary<string,string> parameter = new Dictionary<string, string>();
		parameter.Add("Properties", YoyoImageCache.campaign);
		
		// The event name ends with the saved Level plus one; Level 2 gives "Promo Clicked3".
		FlurryAndroid.logEvent("Promo Clicked" + (PlayerPrefs.GetInt("Level")+1), parameter );

		Application.OpenURL(YoyoImageCache.clickURL);
	}
}
