/*
 * Applies a pickup's effect when something enters its trigger. It finds the WheelCar and adds
 * health, fuel, nitro or immunity by type, and counts pickups in GameConstants to unlock
 * achievements. It may spawn particles on the car, then plays its sound and hides its model.
 * m_triggered limits this to one run, after which the next Update destroys the whole object;
 * immunity pickups are also destroyed while the car already has immunity.
 */
using UnityEngine;

public class PickupTrigger : MonoBehaviour {
	public enum PickUpType{
		 HEALTH,
		 NITRO,
		 FUEL,
		 Immunity
	}

	public float m_addHealth = 10.0f;
	public float addFuel=20.0f;
	public float addNitro=20.0f;
	
	public PickUpType myType;
	
	public Transform m_object;
	public float m_rotateSpeed=5f;
	
	private bool m_triggered=false;
	
	public bool bCreateParticles;
	
	public GameObject pickupParticles;
	private GameObject myParticles;
	
	void OnTriggerEnter()
	{
		if(!m_triggered){
			WheelCar car=(WheelCar)FindObjectOfType(typeof(WheelCar));
			if(car){
				if(myType==PickUpType.HEALTH){
					car.ChangeHealth(m_addHealth);
				}
				if(myType==PickUpType.FUEL){
					car.RefillFuel(addFuel);
					GameConstants.totalFuelColleted++;
					print (GameConstants.totalFuelColleted);
					// The 50 check comes first, so 50 or more requests the higher achievement and
					// 10 to 49 the lower one, which is requested again on every such pickup.
					if(GameConstants.totalFuelColleted>=50){
						GameConstants.constants.UnlockAchievements("The Sheikh");
					}else if(GameConstants.totalFuelColleted>=10){
						GameConstants.constants.UnlockAchievements("Oil Tycoon");
					}
					print (GameConstants.totalFuelColleted);
				}
				if(myType==PickUpType.NITRO){
					GameConstants.totalNitroCollected++;
					car.RefillNitro(addNitro);
					if(GameConstants.totalNitroCollected>=50){
						GameConstants.constants.UnlockAchievements("Nitro Man");
					}else if(GameConstants.totalNitroCollected>=10){
						GameConstants.constants.UnlockAchievements("Getting a Boost");
					}
				}
				if(myType==PickUpType.Immunity){
					GameConstants.totalImmunityCollected++;
					car.UseImmunity();
					if(GameConstants.totalImmunityCollected>=50){
						GameConstants.constants.UnlockAchievements("Immortality");
					}else if(GameConstants.totalImmunityCollected>=10){
						GameConstants.constants.UnlockAchievements("Unstoppable");
					}
				}
				
				if(bCreateParticles){
					myParticles = (GameObject)(Instantiate(pickupParticles, GameManager.gameMananger.myCar.transform.position, Quaternion.identity));
					// Parenting the particles to the car makes them follow it.
					myParticles.transform.parent =GameManager.gameMananger.myCar.transform;
				}
			}
			
			if(audio){
				audio.Play();
			}
			
			if(m_object){
				m_object.gameObject.SetActive(false);
			}
			
			m_triggered=true;
		}
	}
	
	void Update(){
		if(m_triggered){
			Destroy(gameObject);
		}
		
		if(m_object){
			m_object.Rotate(Vector3.up*m_rotateSpeed*Time.deltaTime);
		}
		
		if(GameManager.gameMananger.myCar.bHasImmunity){
			if(myType==PickUpType.Immunity){
				Destroy(gameObject);
			}
		}
	}
}
