/*
 * Reloads scene 1 when the retry button's name is among the clicked button names.
 */
using UnityEngine;

public class TrackLostGUI : MonoBehaviour {
	private GUI3dMaster m_guimaster;
	public GameObject m_retryBtn;
	
	private void Start () {
		m_guimaster = (GUI3dMaster)FindObjectOfType(typeof(GUI3dMaster));
	}
	
	/// <summary>
	/// Truncates to two decimals the same way as Global.ShortenComma.
	/// </summary>
	private float ShortenComma(float f){
		return ((int)(f*100))/100f;
	}	
		
	private void LateUpdate(){
		if(null!=m_guimaster){
			string buttons=m_guimaster.GetClickedButtonNames();
			if(buttons.Length>0){
				// Clicks are cleared before acting, so one press triggers one reload.
				m_guimaster.ResetInput();	
				
				if(null!=m_retryBtn && buttons.Contains(m_retryBtn.name)){
					Application.LoadLevel(1);
				}
			}
		}
	}
}
