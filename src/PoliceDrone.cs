/*
 * Ends the run when the target, measured each physics step, drives slower than a threshold, when
 * its WheelCar health reaches zero, or after SetGameover. The threshold m_loseSpeed rises by
 * m_loseSpeedRaisePerSec per second up to m_maxLoseSpeed while the target is at or below
 * m_awardSpeed, and falls toward 1 while it is faster. On game over it hides ControlsGUI, shows
 * the track-lost or end GUI, releases the car and disables itself.
 */
using UnityEngine;

public class PoliceDrone : MonoBehaviour
{
	public Transform m_target;
	public GameObject m_endGui;
	public GameObject m_tracklostGui;
	
	private Vector3 m_lastPos;
	private float m_loseSpeed=-5;
	public float m_maxLoseSpeed=20;
	public float m_awardSpeed=27.8f;
	public float m_loseSpeedRaisePerSec=0.15f;
	private float m_curSpeed;
	private float m_highestSpeed;
	
	private bool m_externalGameOver;
	
	private WheelCar m_wheelCar;
	
	void Start ()
	{
		m_lastPos=m_target.position;
		m_wheelCar=m_target.GetComponent<WheelCar>();
	}
	
	void FixedUpdate ()
	{
		m_curSpeed=(m_lastPos-m_target.position).magnitude/Time.fixedDeltaTime;
		m_lastPos=m_target.position;
		if (m_curSpeed>m_highestSpeed)
		{
			m_highestSpeed=m_curSpeed;
		}
		if (m_curSpeed>m_awardSpeed)
		{
			if (m_loseSpeed>1)
			{
				m_loseSpeed-=m_loseSpeedRaisePerSec*Time.fixedDeltaTime;
			}
		}
		else
		{
			if (m_loseSpeed<m_maxLoseSpeed)
			{
				m_loseSpeed+=m_loseSpeedRaisePerSec*Time.fixedDeltaTime;
			}
		}
		if((m_wheelCar.m_health<=0)
		|| (m_externalGameOver)
		|| (m_loseSpeed>1 && m_curSpeed<m_loseSpeed))
		{	
			ControlsGUI controlsGui=(ControlsGUI)FindObjectOfType(typeof(ControlsGUI));
			controlsGui.gameObject.SetActive(false);
			if (m_externalGameOver)
			{
				m_tracklostGui.SetActive(true);
			}
			else
			{
				m_endGui.SetActive(true);
			}
			if (null!=m_wheelCar)
			{
				m_wheelCar.TakeControl(false);
			}
			
			audio.volume=0.1f;
			enabled=false;
		}
		else 
		{
			float maxVol=0.5f;
			// Volume drops 0.02 per unit of lead over the threshold: a lead of 10 gives 0.3, a
			// lead of 25 or more gives 0.
			audio.volume=maxVol-Mathf.Clamp((m_curSpeed-m_loseSpeed)*0.02f,0,maxVol);
		}
	}
	
	public float GetDistance()
	{
		return Mathf.Max(0,(m_curSpeed-m_loseSpeed));
	}
	
	public float GetHighestSpeed()
	{
		return m_highestSpeed;
	}

	public void SetGameover() {
		m_externalGameOver=true;
	}
}
