/*
 * Animates the player car's visible parts. Each LateUpdate turns the front tire meshes by the
 * WheelCar steering, found once at Start, and switches the brake lights. DamageCar bends the
 * detachable part nearest a hard side hit. Explode acts once: it breaks those parts off as physics
 * bodies and spawns an effect attached to the main camera.
 */
using UnityEngine;

public class CarAnim : MonoBehaviour {
	public float m_deformPercent = 0.04f;
	public float m_explosionForce = 500;
	public float m_explosionRadius = 10;
	
	public Transform[] m_detachableObjects;
	public GameObject m_collisionEffect;
	
	public GameObject m_brakelights;
	public Transform m_meshTireFL;
	public Transform m_meshTireFR;
	public bool m_useZrot = false;
	
	public GameObject m_explosion;
	/// <summary>
	/// Set by Explode, so later calls do nothing.
	/// </summary>
	private bool m_exploded;
	
	/// <summary>
	/// Time of the last hit DamageCar accepted; hits within 0.3 seconds after it are ignored.
	/// </summary>
	private float m_lastHitTime;
	
	private WheelCar m_car;
	private Quaternion m_tireStartRotFL;
	private Quaternion m_tireStartRotFR;
	
	// Use this for initialization
	void Start () {
		m_car = (WheelCar)FindObjectOfType(typeof(WheelCar));
		
		m_tireStartRotFL = m_meshTireFL.transform.localRotation;
		m_tireStartRotFR = m_meshTireFR.transform.localRotation;
	}
	
	void LateUpdate () {
		// Steering times 30 gives the tire angle in degrees, so steering 0.5 turns 15 degrees;
		// below, only one axis of it is kept.
		Vector3 rot = Vector3.one * (m_car.GetSteering() * 30);
		
		if (m_useZrot)
		{
			rot.x = rot.y = 0;
		}
		else
		{
			rot.x = rot.z = 0;
		}
		
		
		// The steering rotation is applied on top of the saved start rotation, so at zero steering
		// the tire returns to that start rotation.
		m_meshTireFL.localRotation = Quaternion.Euler(rot) * m_tireStartRotFL;
		
		m_meshTireFR.localRotation = Quaternion.Euler(rot) * m_tireStartRotFR;
		
		
		
		// Enable / Disable brake lights:
		if (m_car.IsNormalBraking() != m_brakelights.gameObject.activeSelf)
		{
			m_brakelights.gameObject.SetActive(m_car.IsNormalBraking());
		}
	}
	
	// Damage / Deform Car:
	private void DamageCar(Collision col)
	{
		// Prevent too fast nop-impact hits:
		if (m_lastHitTime + 0.3f > Time.time)
			return;
		
		m_lastHitTime = Time.time;
		
		
		// x * y = |x| * |y| * cos(alpha)
		// cos(alpha) = x * y / |x| * |y|
		
		if (col.contacts.Length > 0)
		{
			// The dot product of up with the contact normal is the cosine of the angle between
			// them. Keeping it within ±0.9 skips normals within about 26 degrees of straight up or
			// down, so floor and roof contacts do not deform the car.
			float alpha = Vector3.Dot(Vector3.up, col.contacts[0].normal);
			
			if (alpha > -0.9f && alpha < 0.9f)
			{
				// A squared relative velocity above 100 means an impact speed above 10 units per
				// second.
				if (col.relativeVelocity.sqrMagnitude > 100)
				{
					// Deform part close to where the hit is:
					AssignDamage(col.contacts[0].point);
				}
			}
		}
		
		// Create Collision Effect:
		if (col.relativeVelocity.sqrMagnitude > 100 && null != m_collisionEffect && col.contacts.Length > 0)
		{
			Vector3 pos = (col.contacts[0].point + Vector3.up * 0.5f);
			
			Instantiate(m_collisionEffect, pos, Quaternion.identity);
		}
	}
	
	
	private void AssignDamage(Vector3 hitPoint)
	{
		// The starting squared distance is 9999, so parts farther than about 100 units from the
		// hit are never chosen.
		float dist = 9999;
		Transform closestTransform = null;
		
		foreach (Transform t in m_detachableObjects)
		{
			// Squared distances are enough to compare which part is nearest.
			float d = (t.position - hitPoint).sqrMagnitude;
			
			if (d < dist)
			{
				dist = d;
				closestTransform = t;
			}
		}
		
		
		// Each accepted hit turns the nearest part m_deformPercent of the way toward a random
		// rotation (4% by default), so damage builds up over repeated hits.
		if (null != closestTransform)
		{
			// Apply Damage:
			closestTransform.localRotation = Quaternion.Lerp(closestTransform.localRotation, Random.rotation, m_deformPercent);
		}
	}
	
	public void Explode()
	{
		if (!m_exploded)
		{
			// Detach components and give them RigidBody + Collider ... 
			foreach (Transform t in m_detachableObjects)
			{
				// After unparenting, the part keeps its world position but no longer moves with
				// the car.
				t.parent = null;
				t.gameObject.AddComponent<BoxCollider>();
				
				Rigidbody r = t.gameObject.AddComponent<Rigidbody>();
				// An upwards modifier of 5 lowers the apparent blast point, so the parts are
				// thrown upward as well as outward.
				r.AddExplosionForce(m_explosionForce, transform.position, m_explosionRadius, 5);
			}
		
			// Explosion Effect!
			Vector3 pos = transform.position + Vector3.up * 0.5f + (Camera.main.transform.position - transform.position) * 0.25f;
			
			// The effect is placed half a unit up and a quarter of the way from the car toward the
			// main camera. It is then parented to the camera so it moves with the view.
			GameObject exp = (GameObject)Instantiate(m_explosion, pos, Quaternion.identity);
			
			exp.transform.parent = Camera.main.transform;
			
			m_exploded = true;
		}
	}
}
