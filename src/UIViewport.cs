using UnityEngine;

/// <summary>
/// This script, when attached to an orthographic camera, will adjust it to be within the specified world coordinates of the given anchor points. 
/// Such cameras turn out to be very useful for scenes that consist of multiple parts, such as a top-down view of a level, an out-of-bounds map,
/// an in-game miniature Earth globe, etc. You may have multiple cameras like this, all with viewports set within certain screen bounds and each
/// one switched on and off accordingly.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		// Idle until both anchors are set. sourceCamera must then be non-null, and Camera.main is
		// null when no camera is tagged MainCamera.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 screenTopLeft = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 screenBottomRight = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rect in 0..1 screen fractions, anchored at the bottom-left. For example, on
			// a 1000px-wide screen, topLeft at x=200 and bottomRight at x=700 give x 0.2 and width
			// 0.5.
			Rect rect = new Rect(screenTopLeft.x / Screen.width, screenBottomRight.y / Screen.height,
				(screenBottomRight.x - screenTopLeft.x) / Screen.width, (screenTopLeft.y - screenBottomRight.y) / Screen.height);

			// Ortho size scales with the rect height, so fullSize 2 and height 0.5 give 1.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
