using UnityEngine;

/// <summary>
/// Input for the 3D buttons: while the mouse button is held, the names of all objects under the
/// pointer are collected into one string, which the GUI scripts search for their buttons. After
/// ResetInput the names stay empty until the button is released and pressed again.
/// </summary>
public class GUI3dMaster : MonoBehaviour {
	private const string c_separator="|";
	public Camera m_camera;
	
	private string m_clickedNames=string.Empty;
	private bool m_inputReset;
	
	private void Start () {
		if(null==m_camera){
			Camera own=GetComponent<Camera>();
			m_camera=(null!=own)?own:Camera.main;
		}
	}
	
	private void Update(){
		m_clickedNames=string.Empty;
		if(!Input.GetMouseButton(0)){
			m_inputReset=false;
		}
		if(Input.GetMouseButton(0) && !m_inputReset && null!=m_camera){
			RaycastHit[] hits=Physics.RaycastAll(m_camera.ScreenPointToRay(Input.mousePosition));
			foreach(RaycastHit hit in hits){
				m_clickedNames+=hit.collider.gameObject.name+c_separator;
			}
		}
	}
	
	public string GetClickedButtonNames(){
		return m_clickedNames;
	}
	
	public void ResetInput(){
		m_clickedNames=string.Empty;
		m_inputReset=true;
	}
}
