using UnityEngine;
//----------------------------------------------
//	CMayaCamera.cs
//      Mayaから出したカメラの注視
//----------------------------------------------

/// <summary>
/// A camera exported from Maya aims at its locator: after the animator has moved both, the camera
/// turns to look at m_TargetLocator each frame.
/// </summary>
public class CMayaCamera : MonoBehaviour
{
	public GameObject m_TargetLocator;

	void LateUpdate()
	{
		if (m_TargetLocator == null)
		{
			return;
		}
		transform.LookAt(m_TargetLocator.transform);
	}
}
