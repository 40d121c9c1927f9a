/*
 * Keeps one persistent audio controller that applies the master volume saved under the PlayerPrefs
 * key "Volume" (default 1), and lets callers change and store it through SetVolume.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public static AudioManager audioMan;
	
	// Use this for initialization
	void Awake ()
    {
        // make this game object persist across scene loads. 
        if (audioMan == null)
        {
            DontDestroyOnLoad(gameObject);
            audioMan = this;
        }
        else if (audioMan != this)
        {
            Destroy(gameObject);
        }
		
		AudioListener.volume = PlayerPrefs.GetFloat("Volume", 1);
	}
	
	void Start ()
	{
		AudioListener.volume = PlayerPrefs.GetFloat("Volume", 1);
		GetComponent<AudioSource>().volume = 1;
	}
	
	void Update ()
	{
	}

	public void SetVolume(float volume)
	{
		AudioListener.volume = volume;
		PlayerPrefs.SetFloat("Volume", volume);
		// Writes to disk now instead of waiting for a normal quit.
		PlayerPrefs.Save();
	}
}
