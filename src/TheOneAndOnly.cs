/*
 * Keeps the first instance across scene loads and destroys any later one immediately.
 */
using UnityEngine;

public class TheOneAndOnly : MonoBehaviour
{
	static bool m_inited=false;
	
	void Awake()
	{
		if(m_inited)
		{
			DestroyImmediate(gameObject);
			return;
		}
		m_inited=true;
		DontDestroyOnLoad(gameObject);
	}
}
