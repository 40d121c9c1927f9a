/*
 * Plays a background tween and a tip tween when enabled, but only while GameManager reports the
 * Other state, and hides itself five seconds later. In any other state it deactivates at once.
 */
using UnityEngine;

public class NewAutoAvailable : MonoBehaviour
{
	public TweenPosition bg;
	public TweenPosition tip;

	// Use this for initialization

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnEnable()
	{
		// With no GameManager instance nothing plays and the object stays active.
		if(GameManager.gameMananger != null)
		{
			if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.Other)
			{
				bg.ResetToBeginning ();
				tip.ResetToBeginning ();
				
				bg.Play (true);
				tip.PlayForward ();

				Invoke ("Disable",5f);
			}
			else
			{
				gameObject.SetActive (false);
			}
		}
	}

	public void ShowNewAutoAvailable()
	{
		bg.ResetToBeginning ();
		tip.ResetToBeginning ();
		
		bg.Play (true);
		tip.PlayForward ();
	}

	void Disable()
	{
		gameObject.SetActive (false);
	}

}
