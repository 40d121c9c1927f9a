/*
 * Poses the driver from the object's world roll about z. The body leans against the roll, and the
 * head and both arms turn in proportion to it, each relative to the rotation saved at Start.
 */
using UnityEngine;

public class DriverAnim : MonoBehaviour {
	public Transform m_head;
	public Transform m_leftArm;
	public Transform m_rightArm;
	private Quaternion m_headStartRot;
	private Quaternion m_leftArmStartRot;
	private Quaternion m_rightArmStartRot;
	
	public float m_leaningFactor = 0.66f;
	public float m_lookingFactor = 2.0f;
	public float m_turningFactor = 3.0f;
	public float m_holdingFactor = 1.5f;
	
	// Use this for initialization
	void Start () {
		m_headStartRot = m_head.localRotation;
		m_rightArmStartRot = m_rightArm.localRotation;
		m_leftArmStartRot = m_leftArm.localRotation;
	}
	
	void LateUpdate () {
		float e = transform.rotation.eulerAngles.z;
		
		// eulerAngles returns 0 to 360; folding the value into -180 to 180 turns 350 into -10.
		if (e > 180)
		{
			e -= 360;
		}
		
		// Don't flip out :)
		if (e > -20 && e < 20)
		{
			// Only rolls within ±20 degrees are posed; otherwise the last pose stays. For example,
			// a roll of 10 leans the body by -6.6 degrees with the default factor.
			transform.localRotation = Quaternion.Euler(Vector3.forward * (e * -m_leaningFactor));
			
			
			m_head.localRotation = Quaternion.Euler(Vector3.up * (e * m_lookingFactor)) * m_headStartRot;
			m_leftArm.localRotation = Quaternion.Euler(Vector3.forward * (e * -m_holdingFactor)) * m_leftArmStartRot;
			m_rightArm.localRotation = Quaternion.Euler(Vector3.right * (e * m_turningFactor)) * m_rightArmStartRot;
		}
	}
}
