/*
 * Deactivates each assigned GameObject at Start, skipping entries that are empty or destroyed.
 */
using UnityEngine;

public class FontBugHack : MonoBehaviour {
	public GameObject[] m_disableGuis;
	
	// Use this for initialization
	void Start () {
		foreach (GameObject g in m_disableGuis)
		{
			if (g)
			{
				g.SetActive(false);
			}
		}
	}
}
