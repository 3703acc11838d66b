/*
 * Each frame after updates, passes a locator transform's values to this renderer's material: local
 * scale to _MoveColor, and local x and y position to _MoveU and _MoveV.
 */
using UnityEngine;

public class Cyalume : MonoBehaviour {

	public GameObject  m_locatorUV;

	void LateUpdate()
	{
		Vector4 _sca;

		_sca.x = m_locatorUV.transform.localScale.x;
		_sca.y = m_locatorUV.transform.localScale.y;
		_sca.z = m_locatorUV.transform.localScale.z;
		_sca.w = m_locatorUV.transform.localPosition.z;

		// localScale is a Vector3, and it converts to a Vector4 with w set to 0.
		GetComponent<Renderer>().material.SetVector("_MoveColor", m_locatorUV.transform.localScale);
		GetComponent<Renderer>().material.SetFloat("_MoveU", m_locatorUV.transform.localPosition.x);
		GetComponent<Renderer>().material.SetFloat("_MoveV", m_locatorUV.transform.localPosition.y);
	}
}
