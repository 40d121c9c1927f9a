using UnityEngine;


#if UNITY_IOS
#endif


public class DeviceCheckScript : MonoBehaviour {
	public enum ScreenAspect
	{

		ASPECT_3_2,		// 3 : 2		| 1.5		| 
		ASPECT_4_3,		// 4 : 3		| 1.33333	| 
		ASPECT_5_3,		// 5 : 3		| 1.66667	| 
		ASPECT_16_9,	// 16 : 9		| 1.77777	| 
		ASPECT_16_10,	// 16 : 10		| 1.6		| 
		ASPECT_80_47,	// 1.7021  
		ASPECT_128_69,  // 1.8550
		ASPECT_128_75,  // 1.7066
		ASPECT_427_240  // 1.7791
	};
	
	private const float ASPECT_TOLERENCE = 0.02f;
	
	static float screenWidth;
	static float screenHeight;
	public static double androidDevSize;
	
	public static ScreenAspect m_curAspectRatio;
	
	bool isAspectRatio(int W ,int H)
	{
		if(Mathf.Abs((W - ( Camera.main.aspect * (float)H)) / (float)H) <= (float)ASPECT_TOLERENCE)
		{
			
			return true;
		}
		
		return false;
	}
	
	
	// Use this for initialization
	void Awake () {
		
		screenWidth = DisplayMetricsAndroid.WidthPixels / DisplayMetricsAndroid.XDPI;
		screenHeight = DisplayMetricsAndroid.HeightPixels / DisplayMetricsAndroid.YDPI;
		
		androidDevSize = Mathf.Sqrt(Mathf.Pow(screenWidth,2)+Mathf.Pow(screenHeight,2));
		
		detectAspectRatio();
	}
	
	public static bool isAndroidPhone()
	{
		screenWidth = DisplayMetricsAndroid.WidthPixels / DisplayMetricsAndroid.XDPI;
		screenHeight = DisplayMetricsAndroid.HeightPixels / DisplayMetricsAndroid.YDPI;
		
		androidDevSize = Mathf.Sqrt(Mathf.Pow(screenWidth,2)+Mathf.Pow(screenHeight,2));
		if(androidDevSize > 6)
			return false;
		else
			return true;
	}
	
	void detectAspectRatio()
	{
		if(isAspectRatio(3,2))
			m_curAspectRatio = ScreenAspect.ASPECT_3_2;
		
		if(isAspectRatio(4,3))
			m_curAspectRatio = ScreenAspect.ASPECT_4_3;
		if(isAspectRatio(5,3))
			m_curAspectRatio = ScreenAspect.ASPECT_5_3;
		if(isAspectRatio(16,9))
			m_curAspectRatio = ScreenAspect.ASPECT_16_9;
		if(isAspectRatio(16,10))
			m_curAspectRatio = ScreenAspect.ASPECT_16_10;
		if(isAspectRatio(80,47))
			m_curAspectRatio = ScreenAspect.ASPECT_80_47;
		if(isAspectRatio(128,69))
			m_curAspectRatio = ScreenAspect.ASPECT_128_69;
		if(isAspectRatio(128,75))
			m_curAspectRatio = ScreenAspect.ASPECT_128_75;
		if(isAspectRatio(427,240))
			m_curAspectRatio = ScreenAspect.ASPECT_427_240;
	}
	
	
	public static string androidDevType()
	{
		if(androidDevSize > 6.0f && androidDevSize < 8.0f)
		{
			return "androidTAB7inches";
		}
		else if(androidDevSize > 8.0f && androidDevSize < 11.0f)
		{
			return "androidTAB10inches";
		}
		else if(androidDevSize < 6.0f)
		{
			return "androidPhone";
		}
		else
		{
			return "checkforkindle";
		}
	}
	
	
	
	
	
}
