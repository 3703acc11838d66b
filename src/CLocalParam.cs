/*
 * Holds per-session screen and flow flags, together with the idol status view selection, in one
 * struct, and exposes each flag through a property. The struct sits in a field, so the property
 * setters write straight into the stored copy. CIdolStatusViewParam is a class, so
 * GetIdolStatusViewParam hands out the shared instance and changes made by callers persist. The
 * constructor creates that instance and sets both of its indices to -1.
 */
using UnityEngine;
//
// ローカルセーブ用パラメーター  ユーザー関連でのセーブはここで行う
//
public class CLocalParam
{
	#region 構造体
	// ローカルパラメーター
	public struct stLocalParam {
		public bool m_bInfoWinFirst;		// インフォメーションウインドウ

		public bool		m_bTermsCheck;
		public bool		m_bCommonMenuIn;	// 共通メニューのＩＮ 
		public bool		m_bPlayerStatusIn;	// プレーヤーステータスのＩＮ 
		public bool		m_bIdolStatusIn;	// アイドルステータス
		public bool		m_bGenkiIn;			// 元気を回復するのＩＮ 
		public bool		m_bBackButtonStop;	// 主画面からバック機能停止

		public bool		m_bHomeSceneFirst;	// Home
		public CIdolStatusViewParam		m_IdolStatusViewParam;	// アイドルステータス
		public bool		m_bNeedResourceUpdate;				//リソースが足りない場合、リソース更新を行う
		public bool		m_bRecoveryFlag;					//復旧情報入力が行われている時にtrue
	}
	#endregion
	#region メンバー
	/// <summary>
	/// Every flag starts false. The view object is null until the constructor creates it.
	/// </summary>
	stLocalParam	m_LocalParam = new stLocalParam();

	#endregion
	public CLocalParam()
	{
		m_LocalParam.m_IdolStatusViewParam = new CIdolStatusViewParam();
		// Both view indices start at -1 instead of the default 0, so that 0 remains a separate
		// value callers can set.
		m_LocalParam.m_IdolStatusViewParam.m_iSelectIdolMstID = -1;
		m_LocalParam.m_IdolStatusViewParam.m_iLoadIdx = -1;
	}

	#region 通信

	// デバッグ用ダミーデータ作成
	public void DummyInit()
	{

	}
		
	#endregion
	#region GET-SET
	//バージョンに不備等があった時にやり直しさせる
	public bool HomeSceneFirstFlag
	{
		set { m_LocalParam.m_bHomeSceneFirst = value; }
		get { return m_LocalParam.m_bHomeSceneFirst; }
	}

	public CIdolStatusViewParam GetIdolStatusViewParam()
	{
		// Returns the stored instance, not a copy, so writes made through it change the saved view
		// state.
		return m_LocalParam.m_IdolStatusViewParam;
	}

	// 利用規約同意チェック
	public bool TermsCheck
	{
		set { m_LocalParam.m_bTermsCheck = value; }
		get { return m_LocalParam.m_bTermsCheck; }
	}

	// インフォメーションウインドウ初回フラグ
	public bool InfoWinFirst
	{
		set { m_LocalParam.m_bInfoWinFirst = value; }
		get { return m_LocalParam.m_bInfoWinFirst; }
	}

	// 共通メニューのＩＮ 
	public bool CommonMenuIn
	{
		set { m_LocalParam.m_bCommonMenuIn = value; }
		get { return m_LocalParam.m_bCommonMenuIn; }
	}


	// プレーヤーステータスのＩＮ 
	public bool PlayerStatusIn
	{
		set { m_LocalParam.m_bPlayerStatusIn = value; }
		get { return m_LocalParam.m_bPlayerStatusIn; }
	}

	// アイドルステータス
	public bool IdolStatusIn
	{
		set { m_LocalParam.m_bIdolStatusIn = value; }
		get { return m_LocalParam.m_bIdolStatusIn; }
	}

	// 元気を回復するのＩＮ 
	public bool GenkiIn
	{
		set { m_LocalParam.m_bGenkiIn = value; }
		get { return m_LocalParam.m_bGenkiIn; }
	}

	// 主画面からバック機能停止
	public bool BackButtonStop
	{
		set { m_LocalParam.m_bBackButtonStop = value; }
		get { return m_LocalParam.m_bBackButtonStop; }
	}
	public bool NeedResourceUpdate
	{
		set { m_LocalParam.m_bNeedResourceUpdate = value; }
		get { return m_LocalParam.m_bNeedResourceUpdate; }
	}
	public bool RecoveryFlag
	{
		set { m_LocalParam.m_bRecoveryFlag = value; }
		get { return m_LocalParam.m_bRecoveryFlag; }
	}

	#endregion
	#region Class
	public class CIdolStatusViewParam {
		/// <summary>
		/// Both fields hold -1 until a screen sets them.
		/// </summary>
		public int		m_iSelectIdolMstID;						//見ているアイドルのMstIDを入れておく
		public int		m_iLoadIdx;								//スキルやコスチュームの見ている表示番号
	}
	#endregion
}
