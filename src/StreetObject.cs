/*
 * Controls a road object or pedestrian that reacts to the car. Characters start hidden and face
 * across the road depending on their side; within 60 units of the car they walk forward and become
 * visible. Standing humans turn toward the Car-tagged object. A car hitting a character uses up a
 * revive or ends the run. A hard enough hit on any object destroys it after 3 s, plays sound and
 * effect, and once grants money and a chance of loot.
 */
using UnityEngine;
using System.Collections.Generic;

public class StreetObject : MonoBehaviour
{
	public bool deathObject;
	public GameObject m_lootToDrop;
	public int m_dropLootEvery=2;
	public GameObject m_collisionEffect;
	public float m_minForce=10;
	private bool m_droppedLoot;
	
	private float m_lastHitTime;
	public bool isCharacter;
	public bool isStandingHuman;
	
	// Used to Make Person Move
	public float moveSpeed = 1;
	
	// Use this for initialization
	void Start () {
		if(isCharacter)
		{
			myMaterial = GetComponentInChildren<Renderer>();
			if(transform.localPosition.x < 0)
				transform.localEulerAngles = new Vector3(0,90,0);
			else
				transform.localEulerAngles = new Vector3(0,-90,0);
			myMaterial.enabled = false;
		}
		if(isStandingHuman)
		{
			target = GameObject.FindGameObjectWithTag("Car").transform;	
		}
	}
	
	// Dummy Target
	public Transform target;
	public float rotSpeed;
	
	Renderer myMaterial;
	// Update is called once per frame
	void Update () {
	
		if(isCharacter)
		{
			if (Vector3.Distance(transform.position,  GameManager.gameMananger.myCar.transform.position) < 60)
			{
				transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
				myMaterial.enabled = true;
			}
		}
		
		// Runs every frame, so any object still active when the state becomes Waiting, as Revive
		// sets it, is switched off.
		if(GameManager.allGameStates.Waiting == GameManager.gameMananger.currentGameState)
		{
			gameObject.SetActive(false);
		}
		if(isStandingHuman)
		{
				Vector3 relativePos =  target.position;
		
				relativePos.y = transform.position.y;
		
				Quaternion rotation = Quaternion.LookRotation(relativePos-transform.position);	
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation,rotSpeed * Time.deltaTime);
			}
	}
	
	void OnCollisionEnter (Collision collision)
	{
		if(GameManager.allGameStates.Other == GameManager.gameMananger.currentGameState)
		{
			return;
		}
		if(isCharacter && collision.gameObject.tag == "Car")
		{
			// Adds a Rigidbody if missing so the character can be pushed along the car's forward
			// direction.
			if(null == gameObject.rigidbody)
			   gameObject.AddComponent<Rigidbody>();
			rigidbody.AddForce (GameManager.gameMananger.myCar.transform.forward * 20000);
			if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame) {
				// Mode 0 is endless: every hit raises endlessReviveUsed, and while it stays within
				// EndlessReviveCount the Revive state is entered. Past that the run is lost and
				// the count reset, so with a count of 2 the third hit ends the run.
				if((int)RndLevelCreator.rnd.mode == 0)
				{
					UIManager.ui.endlessReviveUsed ++;
					if(UIManager.ui.endlessReviveUsed <= GameConstants.constants.EndlessReviveCount)
					{
						GameManager.gameMananger.currentGameState = GameManager.allGameStates.Revive;
						EnergySystem.energy.pop = EnergySystem.currentPopUp.revive;
					}
					else
					{
						
						GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameLose;
						UIManager.ui.endlessReviveUsed = 0;
					}
				}
				else
				{
					int revive = 3;
					UIManager.ui.missionReviveUsed ++;
					
					// Challenge limit comes from the saved level; going past it shows the crashed
					// image and ends the level.
					revive = GameConstants.constants.levelDynamics[PlayerPrefs.GetInt("Level")].revivePerLevel;
					
					if(UIManager.ui.missionReviveUsed <= revive)
					{
						GameManager.gameMananger.currentGameState = GameManager.allGameStates.Revive;
						EnergySystem.energy.pop = EnergySystem.currentPopUp.revive;
					}
					else
					{
						UIManager.ui.missionReviveUsed = 0;
						UIManager.ui.gameCompleteImage.sprite = UIManager.ui.crashedSprite;
						GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameWin;
						
						// Duration leaves out the first 5 seconds, as the challenge timeout in
						// RndLevelCreator does.
						int time = (int)(Time.timeSinceLevelLoad - 5);
						
						Dictionary<string,string> start = new Dictionary<string, string>();
						start.Add("Reason To Lose - " , "Crash");
						start.Add("Auto used " ,PlayerPrefs.GetInt("Current Car").ToString());
						start.Add("Coins issued " ,GameManager.gameMananger.money.ToString());
						start.Add("Duration ",time.ToString());
						FlurryAndroid.logEvent("Challenge - Lose Level " + (PlayerPrefs.GetInt("Level")+1).ToString(),start);
					}
				}
			}
		}
		// Ignores hits without contact points and any hit within 0.1 s of the last accepted one.
		if(collision.contacts.Length<1 || m_lastHitTime+0.1f>Time.time)
			return;
		m_lastHitTime=Time.time;
		
		// Compares squared relative speed with m_minForce squared; the default of 10 means impacts
		// faster than 10 units per second.
		if(collision.relativeVelocity.sqrMagnitude>m_minForce*m_minForce)
		{
			Destroy(gameObject,3);
			
			var pos=collision.contacts[0].point + Vector3.up*0.5f;
			if(isCharacter)
			{
				pos=collision.contacts[0].point;
			}
			if(null!=GetComponent<BreakableObject>())
			{
				GetComponent<BreakableObject>().isDestroyed=true;
			}
			
			if(null!=audio)
			{
				audio.pitch=Random.Range(0.8f,1.2f);
				audio.Play();
			}
			
			// The effect is skipped during the first second after level load.
			if(null!=m_collisionEffect && Time.timeSinceLevelLoad>1)
			{
				Instantiate(m_collisionEffect,pos,Quaternion.identity);
			}
			
			// m_droppedLoot limits the reward to one per object; Random.Range(0, m_dropLootEvery)
			// being 0 gives a 1 in m_dropLootEvery loot chance, 1 in 2 by default.
			if(!m_droppedLoot)
			{
				m_droppedLoot=true;
				
				GameManager.gameMananger.money+=10;
				
				if(m_lootToDrop && Random.Range(0,m_dropLootEvery)==0)
				{
					Instantiate(m_lootToDrop,pos+Vector3.up,m_lootToDrop.transform.rotation);
				}
			}
		}
	}
}
