using UnityEngine;

//======================================
// ネットワーク管理のサンプルスクリプト
//======================================
public class CSettingNetwork : CSceneNetworkBase
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_START = 0,
	}

	void Start()
	{
	}
	
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	void Update ()
	{
		base.Update();
	}

	/// <summary>
	/// リクエスト処理。
	/// </summary>
	/// <param name="a_Type">リクエストの種類</param>
	public override void Request( int a_Type )
	{
		// A repeated call while a request is pending is ignored.
		if (m_bRequest == true)
			return;

		eREQUEST_TYPE type = (eREQUEST_TYPE)a_Type;
		switch (type)
		{
		}

		// The switch has no cases, so every request type only raises the busy flag.
		m_bRequest = true;
	}
}
