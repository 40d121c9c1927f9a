using UnityEngine;

/// <summary>
/// Attaching this script to a camera and specifying a target will cause that camera to only render into the specified region.
/// Most often it's done by specifying specific corners on the screen where the rendering should take place:
/// 
/// +--------------+
/// |              |  /---------------+
/// | Main Camera  |  | UI.  A: (0,0) |
/// |  (0,0)-(1,1) |  | Camera        |
/// |              |  | (.8, .6)      |
/// |              |  \---------------+
/// +--------------+
/// 
/// As shown in the example above, the top-right 20% of the screen could contain a UI-only camera while the rest of the screen would contain the game itself.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Source camera whose render region will be used instead, if set.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left corner of the screen on which the source camera will be rendered. The position is in screen coordinates.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right corner of the screen on which the source camera will be rendered. The position is in screen coordinates.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Full screen size used to calculate the rectangle based on the above transforms.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	/// <summary>
	/// Cache the camera and fall back to the main camera as the source.
	/// </summary>

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Position the camera.
	/// </summary>

	void LateUpdate ()
	{
		// Both corners are needed to span a region.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so br.y is the lower edge and tl.y - br.y is the height. For
			// example, tl (800,600) and br (1000,200) on a 1000x1000 screen give rect (0.8, 0.2,
			// 0.2, 0.4).
			Rect r = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// The orthographic size is scaled by the region's height so the view keeps the scale
			// it would have full screen. fullSize 1 with height 0.4 gives 0.4.
			float fh = fullSize * r.height;

			// These values are written only when they change.
			if (r != mCam.rect) mCam.rect = r;
			if (mCam.orthographicSize != fh) mCam.orthographicSize = fh;
		}
	}
}
