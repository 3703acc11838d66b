using UnityEngine;

/// <summary>
/// Attach to cameras if you want them to be using a viewport rect that's relative to some other camera.
/// Sourced on http://www.ngui.com/ 
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Viewport rect is rebuilt each frame in LateUpdate from where topLeft and bottomRight land on
	/// sourceCamera's screen.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;
	
	void Start ()
	{
		mCam = GetComponent<Camera>();
		
		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Normalized to 0..1; y comes from bottomRight since screen y grows upward. E.g.
			// 1000x500 screen, tl (100,400), br (300,100) gives (0.1, 0.2, 0.2, 0.6).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// Orthographic size follows rect height, e.g. fullSize 1 and height 0.6 give 0.6.
			float adjustment = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != adjustment)
				mCam.orthographicSize = adjustment;
		}
	}
}
