/*
 * Keeps the camera following a target each physics step. Awake publishes this instance in the
 * static cam, and FixedUpdate picks an offset and damping from currentCam, eases toward the target
 * and aims ahead of it.
 */
using UnityEngine;

public class BirdCam : MonoBehaviour {

    public static BirdCam cam;
    private Vector3 m_camPos;

    public enum allCamTypes { COCKPIT, CHASE, FAR_CHASE, OTHER };
    public allCamTypes currentCam;

    public Transform m_target;
    public Vector3 m_offset = new Vector3(0f, 16.0f, 16.0f);
    public Vector3 m_lookatOffset = new Vector3(0f, 1.0f, 1.0f);
	public float m_followDamp = 5f;

	// Use this for initialization
	void Awake () 
	{
        cam = this;
	}

    void FixedUpdate()
    {
        if (null == m_target)
        {
            return;
        }

        // Each mode overwrites m_offset and m_followDamp on every step while a target exists, so
        // values set elsewhere don't last.
        switch (currentCam)
        {
            case allCamTypes.COCKPIT:
                m_followDamp = 100.0f;
                m_offset = new Vector3(0.0f, 3.4f, 1.9f);
                break;
            case allCamTypes.CHASE:
                m_followDamp = 10.0f;
                m_offset = new Vector3(0.0f, 0.9f, -1.1f);
                break;
            case allCamTypes.FAR_CHASE:
                m_followDamp = 10.0f;
                m_offset = new Vector3(0.0f, 1.71f, -2.22f);
                break;
            case allCamTypes.OTHER:
                m_followDamp = 5.0f;
                m_offset = new Vector3(0.0f, 0.5f, 1.22f);
                break;
        }
        // Lerp clamps its fraction to 0..1. With a 0.02 s step, COCKPIT gives 100*0.02=2, clamped
        // to 1, which snaps to the target; CHASE gives 0.2.
        Vector3 cameraPosition = Vector3.Lerp(transform.position, m_target.position, m_followDamp * Time.deltaTime);
        // Rotating the offset by the target's rotation keeps it in the target's own frame.
        transform.position = cameraPosition + (m_target.rotation * m_offset);

        transform.LookAt(m_target.position + (m_target.rotation * m_lookatOffset));
    }
}
