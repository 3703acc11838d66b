/*
 * After updates each frame, copies the root's local x and z onto this object while keeping its own
 * local y.
 */
using UnityEngine;

public class CShadow : MonoBehaviour
{
	public GameObject	m_Root;

	void LateUpdate()
	{
		Vector3 pos = gameObject.transform.localPosition;
		pos.x = m_Root.gameObject.transform.localPosition.x;
		pos.z = m_Root.gameObject.transform.localPosition.z;
		gameObject.transform.localPosition = pos;
	}
}
