/*
 * Sets up LNG in Awake, so it is ready before scene objects run Start. It uses the system
 * language, or m_editorDebugLanguage in the editor. Start then reparents the root object named by
 * m_prime31ObjectName.
 */
using UnityEngine;

public class Init : MonoBehaviour {
	
	public string m_prime31ObjectName = "prime[31]";
	public string m_editorDebugLanguage = "French";
	
	// Use this for initialization
	void Awake () {
		string lng = (Application.isEditor) ? m_editorDebugLanguage : Application.systemLanguage.ToString();
		LNG.Init(lng);
	}
	
	// Use this for initialization
	void Start () {
		// DDOLified prime31 stuff:
		GameObject prime31 = GameObject.Find("/" + m_prime31ObjectName);
		
		// The leading slash limits Find to root objects; if no match is found, only a log message
		// is written.
		if (null == prime31)
		{
			Debug.Log("NO PRIME OBJECT! ADS AND IAPS WONT WORK!");
		}
		else
		{
			prime31.transform.parent = transform.parent;
		}
	}
}
