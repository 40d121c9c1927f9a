/*
 * Moves and shrinks the car image in the mirror according to the police drone's distance. Each
 * frame it reads that distance and applies it as offsets from the image's position and scale saved
 * at Start.
 */
using UnityEngine;

public class BackMirror : MonoBehaviour {
	public Transform m_carInMirror;
	
	private Vector3 m_carStartPos;
	private Vector3 m_carStartScale;
	
	private PoliceDrone m_police;
	
	// Use this for initialization
	void Start () {
		m_police = (PoliceDrone)FindObjectOfType(typeof(PoliceDrone));
		
		m_carStartPos = m_carInMirror.localPosition;
		m_carStartScale = m_carInMirror.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		// Distances from 0 to 20 map to 0 to 1, so a distance of 10 gives 0.5: the image rises by
		// 0.055 and its x and z shrink by 0.055.
		float percent = Mathf.Clamp01(m_police.GetDistance() / 20.0f);
		float add = percent * 0.11f;
		
		m_carInMirror.localPosition = m_carStartPos + Vector3.up * add;
		
		Vector3 newScale = m_carStartScale;
		// z is reduced first and x then takes z's new value, so x follows the starting z rather
		// than the starting x.
		newScale.x = newScale.z -= percent * 0.11f;
		
		m_carInMirror.localScale = newScale;
	}
}
