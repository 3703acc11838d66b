using UnityEngine;

public class CMaintenance : MonoBehaviour 
{
	[SerializeField] CPopup m_Popup = null;
	bool m_bEnd = true;


	// --------------------------------
	// メソッド
	// --------------------------------
	/// <summary>
	/// Start this instance.
	/// 開始処理
	/// </summary>
	private void Start ()
	{
		// m_bEnd starts true, so IsPlayMaintenance is false until PlayMaintenance(true) is called.
		m_bEnd = true;

		m_Popup.Create( "サーバメンテナンス中です。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
	}

	/// <summary>
	/// Update this instance.
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// OK only hides the popup and leaves m_bEnd as it is, so the maintenance state holds until
		// PlayMaintenance(false).
		if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
		{
			m_Popup.PlayViewAnimation( false );
		}
	}

	/// <summary>
	/// 外部から起動
	/// </summary>
	/// <param name="a_bMaintenance">メンテナンスのオン・オフ</param>
	public void PlayMaintenance( bool a_bMaintenance )
	{
		m_bEnd = a_bMaintenance;
		m_Popup.PlayViewAnimation( a_bMaintenance );
	}

	/// <summary>
	/// メンテナンスが終了したか
	/// </summary>
	public bool IsPlayMaintenance()
	{
		return !m_bEnd;
	}
}
