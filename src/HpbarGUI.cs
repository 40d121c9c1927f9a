/*
 * Scales a bar along x to a fraction while its left edge stays put, and shrinks the texture to
 * match so it is cut rather than squeezed.
 */
using UnityEngine;

public class HpbarGUI : MonoBehaviour {
	private float m_leftXpos;
	private float m_startXscale;
	void Start () {
		m_startXscale=transform.localScale.x;
		m_leftXpos=transform.localPosition.x-m_startXscale*0.5f;	
	}
	
	public void SetHp (float a_percent) {
		Vector3 newPos=transform.localPosition;
		// At 0.5 the width halves and the centre sits a quarter of the full width right of the
		// left edge.
		newPos.x=m_leftXpos+m_startXscale*a_percent*0.5f;
		Vector3 newScale=transform.localScale;
		newScale.x=m_startXscale*a_percent;
		transform.localPosition=newPos;
		transform.localScale=newScale;
		renderer.material.mainTextureScale=new Vector2(a_percent,1f);
	}
}
