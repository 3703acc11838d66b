using UnityEngine;
//----------------------------------------------
//	CRenderTexture.cs
//      レンダーテクスチャ用カメラ制御
//----------------------------------------------

/// <summary>
/// Holds the camera that draws into the render texture (CRenderTexFadeManager takes it as its
/// target camera). Rendering turns that camera on and off; SetRenderObject moves an object and its
/// children onto the camera's layer, and the callers put their own layers back afterwards.
/// </summary>
public class CRenderTexture : MonoBehaviour
{
	public Camera m_RenderCamera;

	// 描画開始
	public void StartRendering()
	{
		if (m_RenderCamera != null)
		{
			m_RenderCamera.enabled = true;
		}
	}

	// 描画終了
	public void EndRendering()
	{
		if (m_RenderCamera != null)
		{
			m_RenderCamera.enabled = false;
		}
	}

	/// <summary>
	/// オブジェクトを描画用レイヤーに乗せる(子も含む)
	/// </summary>
	public void SetRenderObject(GameObject a_Obj)
	{
		if (a_Obj == null)
		{
			return;
		}
		int layer = GetRenderLayer();
		foreach (Transform t in a_Obj.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = layer;
		}
	}

	// 描画用レイヤー(カメラのカリングマスクの最初のレイヤー、無ければ自分のレイヤー)
	private int GetRenderLayer()
	{
		if (m_RenderCamera != null)
		{
			int mask = m_RenderCamera.cullingMask;
			for (int i = 0; i < 32; i++)
			{
				if ((mask & (1 << i)) != 0)
				{
					return i;
				}
			}
		}
		return gameObject.layer;
	}
}
