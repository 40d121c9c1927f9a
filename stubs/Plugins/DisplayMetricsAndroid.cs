// Stand-in for the Android display-metrics plug-in (a device): pixels from Screen, dpi 320 unless set.
using UnityEngine;

public static class DisplayMetricsAndroid
{
	public static float dpi = 320f;

	public static int WidthPixels { get { return Screen.width; } }
	public static int HeightPixels { get { return Screen.height; } }
	public static float XDPI { get { return dpi; } }
	public static float YDPI { get { return dpi; } }
}
