/*
 * Drives three audio sources. Callers switch the crash and tire sounds through the Set methods.
 * Engine pitch and volume follow the last speed passed to SetSpeed, and the engine is muted
 * whenever GameManager is not in the InGame state.
 */
using UnityEngine;

public class CarSounds : MonoBehaviour {
	public AudioSource m_tireAS;
	public AudioSource m_engineAS;
	public AudioSource m_crashAS;
	
	public AudioClip[] m_crashClips;
	
	private float m_speed;
	public float m_highSpeedMS = 40;
	
	public float m_startPitch = 1;
	public float m_maxPitchAdd = 0.5f;
	
	public void SetCrashSound(bool a_active)
	{
		if (a_active)
		{
			if (!m_crashAS.isPlaying)
			{
				// m_crashClips must not be empty, and a crash that is already playing is not
				// restarted.
				m_crashAS.clip = m_crashClips[Random.Range(0, m_crashClips.Length)];
				m_crashAS.pitch = Random.Range(0.8f, 1.2f);
				m_crashAS.Play();
			}
		}
		else
		{
			m_crashAS.Stop();
		}
	}
	
	public void SetTireSound(bool a_active)
	{
		if (a_active && GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
		{
			if (!m_tireAS.isPlaying)
			{
				m_tireAS.Play();
			}
		}
		else
		{
			m_tireAS.Stop();
		}
	}
	
	public void SetSpeed(float a_speed)
	{
		m_speed = a_speed;
	}
	
	
	// Update is called once per frame
	void Update () {
		if (GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
		{
			// Speed maps to 0 to 1 over 0 to m_highSpeedMS; with the defaults, a speed of 20 gives
			// p 0.5, pitch 1.25 and volume 0.6.
			float p = Mathf.Clamp01(m_speed / m_highSpeedMS);
			m_engineAS.pitch = m_startPitch + p * m_maxPitchAdd;
			m_engineAS.volume = 0.5f + p * 0.2f;
		}
		else
		{
			m_engineAS.volume = 0;
		}
	}
}
