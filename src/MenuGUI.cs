/*
 * Runs the main menu. Start restores sound from PlayerPrefs and fills the record texts, and Update
 * slides the menu between pages on horizontal drags. LateUpdate acts on the clicked button: it
 * loads scene 1, opens a web page, shows the leaderboard or toggles sound.
 */
using UnityEngine;

public class MenuGUI : MonoBehaviour {
	private const string c_btnGotoName="btn_goto";
	public GameObject m_loadingGui;
	
	public int m_pages = 2;
	public float m_pageWidth=20f;	
	public float m_moveDamp=0.1f;
	
	public GameObject m_btnPlay,m_btnTwitter, m_btnFacebook, m_btnSeltaza, m_btnLeaderboard, m_btnMoreGames,m_btnRestoreIAP;
	public GameObject m_btnSoundSwitch;
	public GameObject m_btnReview;
	public GameObject m_reviewStars;
	public Material m_soundOffMat;
	private Material m_soundOnMat;
	public EasyFontTextMesh m_distText, m_speedText;
	public EasyFontTextMesh m_plsReviewText;
	public EasyFontTextMesh m_creditsText;
	public string m_appStoreID;
	
	private GUI3dMaster m_guimaster;
	private Highscore m_highscore;
	private float m_targetX=0f;
	private float m_startInputX;
	
	private void Start () {
		m_guimaster = (GUI3dMaster)FindObjectOfType(typeof(GUI3dMaster));
		m_highscore = (Highscore)FindObjectOfType(typeof(Highscore));	
		// The button's starting material is saved as the sound-on look before SetSound can replace
		// it; in the other order it would be lost whenever sound starts off.
		m_soundOnMat=(null!=m_btnSoundSwitch && null!=m_btnSoundSwitch.renderer)?m_btnSoundSwitch.renderer.sharedMaterial:null;
		// A default of 1 means sound is on until the player first toggles it.
		SetSound(1==PlayerPrefs.GetInt("sound",1));
		
		if(null!=m_creditsText){
			m_creditsText.Text=LNG.Get("MENU_CREDITS");
		}
		
		// enable/disable buttons according to platform(s)
		m_btnLeaderboard.SetActive(false);
		m_btnFacebook.SetActive(true);
        
        m_distText.Text=LNG.Get("MENU_HIGHSCORE_DIST")+Global.ShortenComma(PlayerPrefs.GetFloat("highscoreDist"))+" m";
        m_speedText.Text=LNG.Get("MENU_HIGHSCORE_SPEED")+Global.ShortenComma(PlayerPrefs.GetFloat("highscoreSpeed")*3.6f)+" kmh";
	}
	
	private void Update(){	
		if(Input.GetMouseButtonDown(0)){
			m_startInputX=Input.mousePosition.x;
		}
		// After a page change m_startInputX is -1, so one press moves at most one page.
		if(Input.GetMouseButton(0) && m_startInputX>0f){
			float diffX=m_startInputX - Input.mousePosition.x;
			int pos=(int)Mathf.Round(transform.position.x);
			// A drag to the right (diffX below 0) aims one page right in world x, and a drag to
			// the left aims one page left.
			float newPos=pos+((diffX<0)?m_pageWidth:-m_pageWidth);
			// A page change needs three things: a drag over 14% of the screen width, the menu
			// resting on a page boundary, and a target from 0 down to, but not reaching,
			// -m_pages*m_pageWidth. With 2 pages of 20, only 0 and -20 qualify.
			if(Mathf.Abs(diffX)>Screen.width*0.14f
				&& pos%(int)m_pageWidth==0
				&& newPos<=0
				&& newPos > m_pages*-m_pageWidth){
				m_targetX=newPos;
				m_startInputX=-1f;
			}				
		}
		if(transform.position.x!=m_targetX){
			// Each frame covers a fixed share of the remaining gap: at damp 0.1 from 0 toward -20
			// the steps are -2, -1.8 and so on.
			transform.position+=Vector3.right*(m_targetX-transform.position.x)*m_moveDamp;
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
	
	private void LateUpdate(){
		if(null!=m_guimaster){
			string buttons=m_guimaster.GetClickedButtonNames();
			if(buttons.Length>0){
				m_guimaster.ResetInput();	
				
				if(null!=m_btnPlay && buttons.Contains(m_btnPlay.name)){
					if(null!=m_loadingGui){
						m_loadingGui.SetActive(true);
					}
					Application.LoadLevel(1);
				}else if(null!=m_btnTwitter && buttons.Contains(m_btnTwitter.name)){
					Application.OpenURL("http://www.twitter.com/seltaza");
				}else if(null!=m_btnFacebook && buttons.Contains(m_btnFacebook.name)){
					Application.OpenURL("http://www.facebook.com/seltaza");
				}else if(null!=m_btnSeltaza && buttons.Contains(m_btnSeltaza.name)){
					Application.OpenURL("http://www.seltaza.example");
				}else if(null!=m_btnLeaderboard && buttons.Contains(m_btnLeaderboard.name)){
					if(null!=m_highscore){
						m_highscore.ShowLeaderboard();
					}
				}else if(null!=m_btnSoundSwitch && buttons.Contains(m_btnSoundSwitch.name)){
					// Passes true when the stored value is 0, so each click flips the current
					// setting.
					SetSound(0==PlayerPrefs.GetInt("sound",1));
				}
			}
		}
	}
	private void SetSound(bool a_on){
		if(a_on){
			AudioListener.volume=1f;
			PlayerPrefs.SetInt("sound",1);
			m_btnSoundSwitch.renderer.sharedMaterial=m_soundOnMat;
		}else{
			AudioListener.volume=0f;
			PlayerPrefs.SetInt("sound",0);
			m_btnSoundSwitch.renderer.sharedMaterial=m_soundOffMat;
		}
	}
}
