using UnityEngine;
//----------------------------------------------
//	CUVAnimation.cs
//      ロケーター位置によるUVアニメーション
//----------------------------------------------

/// <summary>
/// Put on a UV locator ("locatorUV_l_eye"): each frame the locator's local x/y becomes the texture
/// offset of the mesh it drives, the node named after the locator without "locatorUV_" ("l_eye")
/// found from the model root, else the renderer of the locator's parent.
/// </summary>
public class CUVAnimation : MonoBehaviour
{
	private const string kLOCATOR_PREFIX = "locatorUV_";

	private Renderer m_Target = null;

	void Start()
	{
		m_Target = FindTarget();
	}

	void LateUpdate()
	{
		if (m_Target == null)
		{
			return;
		}
		// _MainTex_ST = (スケールx, スケールy, オフセットx, オフセットy)。スケール未設定は等倍
		Material mat = m_Target.material;
		Vector4 st = mat.GetVector("_MainTex_ST");
		if (st.x == 0.0f && st.y == 0.0f)
		{
			st.x = 1.0f;
			st.y = 1.0f;
		}
		Vector3 pos = transform.localPosition;
		st.z = pos.x;
		st.w = pos.y;
		mat.SetVector("_MainTex_ST", st);
	}

	// UVを動かす対象のレンダラー
	private Renderer FindTarget()
	{
		string name = gameObject.name;
		if (name.StartsWith(kLOCATOR_PREFIX))
		{
			GameObject obj = FindDeep(transform.root.gameObject, name.Substring(kLOCATOR_PREFIX.Length));
			if (obj != null && obj.GetComponent<Renderer>() != null)
			{
				return obj.GetComponent<Renderer>();
			}
		}
		if (transform.parent != null)
		{
			return transform.parent.gameObject.GetComponent<Renderer>();
		}
		return null;
	}

	private static GameObject FindDeep(GameObject a_Root, string a_sName)
	{
		if (a_Root.name == a_sName)
		{
			return a_Root;
		}
		foreach (Transform child in a_Root.transform)
		{
			GameObject found = FindDeep(child.gameObject, a_sName);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
