/*
 * Plays the attached AudioSource once at start with a random pitch between pitchFrom and pitchTo.
 */
using UnityEngine;

public class RandomPitchPlay : MonoBehaviour {
	public float pitchFrom = 0.9f;
	public float pitchTo = 1.1f;

	// Use this for initialization
	void Start () {
		if(null != audio) {
			audio.pitch = Random.Range(pitchFrom, pitchTo);
			audio.Play();
		}
	}
}
