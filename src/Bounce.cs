/*
 * Pulses the x and z scale from m_startScale up to m_startScale + m_addToScale, following the
 * absolute sine of level time; y stays 1.
 */
using UnityEngine;

public class Bounce : MonoBehaviour {
	public float m_speed = 1;
	public float m_startScale = 1;
	public float m_addToScale = 0.05f;
	
	void Update () {
		float add = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * m_speed)) * m_addToScale;
		
		transform.localScale = new Vector3(m_startScale + add, 1, m_startScale + add);
	}
}
