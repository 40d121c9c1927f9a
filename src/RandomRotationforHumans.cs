using UnityEngine;

public class RandomRotationforHumans : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Int overload excludes 360, giving whole degrees 0 to 359.
		transform.eulerAngles = new Vector3 (0,Random.Range(0,360),0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
