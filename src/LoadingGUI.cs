/*
 * Spins the child named LoadingCircle and hides its own object after m_destroyTime seconds.
 * OnEnable resets the timer, so each activation gets the full time again.
 */
using UnityEngine;

public class LoadingGUI : MonoBehaviour {
	public float m_destroyTime=10f;
	public float m_cameraDistance=2f;
	public float m_rotateSpeed=5f;
	private float m_timeCounter;
	private Transform m_circle;
	
	void Start () {
		m_circle=transform.Find("LoadingCircle");
	}
	
	private void OnEnable(){
		m_timeCounter=0f;
	}

	void Update () {
		// m_rotateSpeed is in degrees per second about the y axis.
		m_circle.Rotate(0,Time.deltaTime*m_rotateSpeed,0);
		m_timeCounter+=Time.deltaTime;
		if(m_timeCounter>m_destroyTime){
			gameObject.SetActive(false);
		}
	}
}
