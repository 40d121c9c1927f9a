/*
 * Turns on-screen button presses into driving input. Each LateUpdate clears steering and braking,
 * then sets them again from the button names GUI3dMaster reports as clicked. Callers read the
 * result through the three getters, which hold until the next LateUpdate.
 */
using UnityEngine;

public class ControlsGUI : MonoBehaviour {
	public GameObject m_leftBtn;
	public GameObject m_rightBtn;
	public GameObject m_brakeBtn;
	public GameObject m_handbrakeBtn;
	
	private GUI3dMaster m_guimaster;
	
	private bool m_isBraking;
	private bool m_isHandBraking;
	
	private float m_steering;
	
	void Start () {
		m_guimaster = (GUI3dMaster)FindObjectOfType(typeof(GUI3dMaster));
	}
	
	void LateUpdate () {
		m_steering = 0;
		m_isBraking = false;
		m_isHandBraking = false;
		
		
		if (null != m_guimaster)
		{
			// Matching uses a substring of the button object's name, so a button whose name
			// contains another button's name triggers both.
			string clicked = m_guimaster.GetClickedButtonNames();
			
			if (string.Empty != clicked)
			{
				
				// When both buttons of a pair are pressed, left wins over right and brake wins
				// over handbrake, because each pair uses else-if.
				if (null != m_leftBtn && clicked.Contains(m_leftBtn.name))
				{
					m_steering = -1;
				}
				else
				if (null != m_rightBtn && clicked.Contains(m_rightBtn.name))
				{
					m_steering = 1;
				}
				
				if (null != m_brakeBtn && clicked.Contains(m_brakeBtn.name))
				{
					m_isBraking = true;
				}
				else
				if (null != m_handbrakeBtn && clicked.Contains(m_handbrakeBtn.name))
				{
					m_isHandBraking = true;
				}
			}
		}
	}
	
	public bool GetBrake()
	{
		return m_isBraking;
	}
	
	public bool GetHandBrake()
	{
		return m_isHandBraking;
	}
	
	public float GetSteering()
	{
		return m_steering;
	}
}
