/*
 * Each frame puts this object at m_object's position at height m_y, optionally snapped to 100-unit
 * steps and matching its yaw; it defaults to the main camera.
 */
using UnityEngine;

public class SyncWithObject : MonoBehaviour
{
	public Transform m_object;
	public bool m_syncRotation;
	public bool m_moveStepWise=true;
	public float m_y;
	
	void Start ()
	{
		if(null==m_object)
		{
			m_object=Camera.main.transform;
		}
	}
	
	void Update ()
	{
		Vector3 pos=Vector3.zero;
		if(m_moveStepWise)
		{
			// The int cast truncates toward zero: 250 gives 200, -250 gives -200.
			pos.x=100*(int)(m_object.position.x/100);
			pos.z=100*(int)(m_object.position.z/100);
		}
		else
		{
			pos=m_object.position;
		}
		pos.y=m_y;
		transform.position=pos;
		
		if(m_syncRotation)
		{
			transform.rotation=Quaternion.Euler(0,m_object.rotation.eulerAngles.y,0);
		}
	}
}
