/*
 * Holds one gacha banner's ids, which CGachaMain sets, and forwards the banner's button clicks to
 * CGachaMain.OnClickList.
 */
using UnityEngine;

public class CGachaList : MonoBehaviour {

	public CGachaMain	m_main;
	public int			m_MstGachaId;
	public int			m_GachaType;
	public int			m_GachaEventFlag;

	/// <summary>
	/// スタートのボタンかラインナップのボタンが押されたか判定する
	/// </summary>
	public void OnBannerClick(GameObject a_obj)
	{
		// Only an object named exactly "EnterLineup" opens the lineup; any other sender starts the
		// gacha.
		bool isLineup = a_obj.name.Equals("EnterLineup");
		m_main.OnClickList(m_MstGachaId, m_GachaType, m_GachaEventFlag, isLineup);
	}
}
