/*
 * Builds the end-of-run screen. Start shows a spinning copy of the player's car with a police
 * model beside it, then reads this run's distance and top speed. It compares them with the records
 * in PlayerPrefs, stores and reports any new record, and asks the online score service for a rank.
 * LateUpdate handles the retry and review buttons, writes the rank once it arrives, and turns the
 * car copy.
 */
using UnityEngine;

public class EndGUI : MonoBehaviour {
	public GameObject m_badgeDist, m_badgeSpeed, m_retryBtn, m_reviewBtn;
	public EasyFontTextMesh m_distanceText, m_speedText, m_distanceHighscoreText, m_speedHighscoreText, m_rankText;
	public GameObject m_copPrefab;
	public GameObject m_plsReviewGui;
	
	private GUI3dMaster m_guimaster;
	private GameObject m_endCar;
	private Highscore m_highscore;
	private HighscorePHP m_highscorePhp;
	
	private void Start () {
		m_guimaster = (GUI3dMaster)FindObjectOfType(typeof(GUI3dMaster));
		m_highscore = (Highscore)FindObjectOfType(typeof(Highscore));		
		m_highscorePhp = (HighscorePHP)FindObjectOfType(typeof(HighscorePHP));		
		
		WheelCar wheels=(WheelCar)FindObjectOfType(typeof(WheelCar));
		// Copies the child named Mesh of the object carrying WheelCar and parents the copy to this
		// screen at 0.11 scale.
		m_endCar=(GameObject)Instantiate(wheels.transform.FindChild("Mesh").gameObject);
		m_endCar.transform.parent=transform;
		m_endCar.transform.localScale=Vector3.one*0.11f;
		m_endCar.transform.localPosition=new Vector3(-0.91f,-0.1f,0f);
		// Parented to the car copy, so the police model stays 1.7 units along the car's local x
		// axis, turned 270 degrees, while the car spins.
		GameObject cop=(GameObject)Instantiate(m_copPrefab);
		cop.transform.parent=m_endCar.transform;
		cop.transform.localPosition=new Vector3(1.7f,0f,0f);
		cop.transform.localRotation=Quaternion.Euler(0f,270f,0f);
		cop.transform.localScale=Vector3.one;
		
		float newDist=wheels.GetDistanceDriven();
	
		PoliceDrone drone=(PoliceDrone)FindObjectOfType(typeof(PoliceDrone));
		float newSpeed=drone.GetHighestSpeed();
		
		// Speed is multiplied by 3.6 for km/h, and both values are cut, not rounded, to two
		// decimals: 12.3456 gives 44.44 kmh.
		m_speedText.Text=Global.ShortenComma(newSpeed*3.6f).ToString()+" kmh";
		m_distanceText.Text=Global.ShortenComma(newDist).ToString()+" m";
		
		bool bNewHighscore=false;
		
		// A missing key reads as 0, so on the first run any distance above 0 counts as a record.
		float oldDist=PlayerPrefs.GetFloat("highscoreDist");
		if(newDist > oldDist){
			//New Record
			PlayerPrefs.SetFloat("highscoreDist",newDist);
			if(null!=m_highscore){
				// Metres are scaled by 1000 before the cast to a whole number, so 123.4567 m
				// reports 123456.
				m_highscore.ReportScore("drdistboard",(long)(newDist*1000f));
			}
			bNewHighscore=true;
			m_distanceHighscoreText.gameObject.SetActive(false);
			m_badgeDist.SetActive(true);
		}else{
			m_distanceHighscoreText.Text=LNG.Get("HIGHSCORE")+"\n"+Global.ShortenComma(oldDist).ToString();
		}
		
		if(null!=m_highscorePhp){
			int distToSend=(int)(newDist*1000f);
			bool post=bNewHighscore;
			// This runs once, while the flag is still 0. With a stored record above 1 m the better of
			// it and this run's value is posted, and the flag then stays 1.
			if(0==PlayerPrefs.GetInt("prefSubmitOldHighscore")){
				PlayerPrefs.SetInt("prefSubmitOldHighscore",1);
				if(oldDist>1f){//Only reasonable highscores
					distToSend=(int)(Mathf.Max(oldDist,newDist)*1000f);
					post=true;
				}
			}
			if(post){
				StartCoroutine(m_highscorePhp.PostAndGetScore(distToSend));
			}else{
				// With nothing to post, only the rank for the stored record is requested.
				StartCoroutine(m_highscorePhp.GetScore((int)(oldDist*1000f)));
			}
		}
		
		float oldSpeed=PlayerPrefs.GetFloat("highscoreSpeed");
		if(newSpeed > oldSpeed){
			//New Record
			PlayerPrefs.SetFloat("highscoreSpeed",drone.GetHighestSpeed());
			if(null!=m_highscore){
				// The speed board receives the top speed times 3600, so 10 reports 36000.
				m_highscore.ReportScore("drspeedboard",(long)(drone.GetHighestSpeed()*3600));
			}
			bNewHighscore=true;
			m_speedHighscoreText.gameObject.SetActive(false);
			m_badgeSpeed.SetActive(true);
		}else{
			m_speedHighscoreText.Text=LNG.Get("HIGHSCORE")+"\n"+Global.ShortenComma(oldSpeed*3.6f).ToString();
		}				
		
		// Random.Range with int bounds never returns 3, so after more than 10 played levels a run
		// with a new record shows the review prompt one time in three.
		if(bNewHighscore && PlayerPrefs.GetInt("levelsPlayed")>10 && Random.Range(0,3)==0){
			m_plsReviewGui.SetActive(true);
		}
	}
		
	private void LateUpdate(){
		if(null!=m_guimaster){
			string buttons=m_guimaster.GetClickedButtonNames();
			// Clicks are cleared so one press acts once; names are matched with string.Contains,
			// and retry is checked before review.
			if(buttons.Length>0){
				m_guimaster.ResetInput();	
				
				if(null!=m_retryBtn && buttons.Contains(m_retryBtn.name)){
					Application.LoadLevel(1);
				}else if(null!=m_reviewBtn && buttons.Contains(m_reviewBtn.name)){
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.seltaza.drivingreckless");
				}
			}
		}
		// The rank line is written only once the score service has set a non-empty rank.
		if(null!=m_highscorePhp && null!=m_rankText && string.Empty != m_highscorePhp.m_rank){
			m_rankText.Text="You are rank "+m_highscorePhp.m_rank+" of "+m_highscorePhp.m_rankCount;
		}
		// The angle grows 30 degrees per second since the scene loaded, so it is 90 degrees after
		// 3 s.
		m_endCar.transform.localRotation=Quaternion.Euler(Vector3.up*Time.timeSinceLevelLoad*30);
	}
}
