/*
 * Once at Start, sets the EasyFontTextMesh on this object, if there is one, to the LNG text for
 * m_lngKey.
 */
using UnityEngine;

public class EasyLNGText : MonoBehaviour {
	public string m_lngKey = "TEST";
	
	// Use this for initialization
	void Start () {
		EasyFontTextMesh easyText = GetComponent<EasyFontTextMesh>();
		
		
		if (null != easyText)
		{
			easyText.Text = LNG.Get(m_lngKey);
		}
	}
}
