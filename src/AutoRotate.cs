using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public float rotationSpeed = 5;
	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update () {
        // Scaling by deltaTime makes rotationSpeed degrees per second around world up, at any
        // frame rate.
        transform.Rotate(Vector3.up * Time.deltaTime * rotationSpeed, Space.World);
	}
}
