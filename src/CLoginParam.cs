/*
 * Keeps the login credentials, the session code, the transfer password response and a list of
 * login bonus data. DummyInit seeds a player ID and password, loads the saved user data, and
 * replaces both values when the stored player ID is not string.Empty. The bonus list is re-sorted
 * by sort_no on every add, so index access follows sort order.
 */
using UnityEngine;
using System.Collections.Generic;

public class CLoginParam
{
	#region 構造体

	public struct stLogingParm {
		public string	m_sPlayerID;
		public string	m_sPassword;
		public string	m_sSessionCode;
	}
	#endregion
	#region メンバー
	stLogingParm	m_LoginParam = new stLogingParm();
	CAsCreateTransitionPassword		m_TransitionPassword = new CAsCreateTransitionPassword();	// 引き継ぎパスワード

	List<CAsLoginBonusData>			m_LoginBonusData = new List<CAsLoginBonusData>();			// ログインボーナスデータ

	#endregion
	public CLoginParam()
	{

	}

	#region 通信

	// デバッグ用ダミーデータ作成
	public void DummyInit()
	{
		PlayerID = "100000000";
		Password = "<PASSWORD>";

		// Loads the saved user data before reading it, so that GetData returns the stored values.
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		CUserParameter	UserSaveData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		// あるなら保管しているＩＤとパスを代入する
		if( UserSaveData.playerID != string.Empty ) {
			PlayerID = UserSaveData.playerID;
			Password = UserSaveData.password;
		}
	}
	#endregion
	#region GET-SET
	// プレーヤーＩＤ
	public string PlayerID
	{
		set { m_LoginParam.m_sPlayerID = value; }
		get { return m_LoginParam.m_sPlayerID; }
	}

	public string GetPlayerIDToCommaConv()
	{
		string	strID = string.Empty;
		if(!string.IsNullOrEmpty(m_LoginParam.m_sPlayerID)) {
			//３つずつにコンマ付与
			strID = string.Format ("{0:000,000,000}", long.Parse(m_LoginParam.m_sPlayerID));
		}
		return strID;
	}

	// パスワード
	public string Password
	{
		set { m_LoginParam.m_sPassword = value; }
		get { return m_LoginParam.m_sPassword; }
	}

	// セッションコード
	public string SessionCode
	{
		set { m_LoginParam.m_sSessionCode = value; }
		get { return m_LoginParam.m_sSessionCode; }
	}

	// 引き継ぎパスワード
	public void SetTransitionPassword( CAsCreateTransitionPassword a_Password )
	{
		m_TransitionPassword = a_Password;
	}

	public CAsCreateTransitionPassword GetTransitionPassword()
	{
		return m_TransitionPassword;
	}



	// ログインボーナスデータ数
	public int GetLoginBonusDataMax()
	{
		return m_LoginBonusData.Count;
	}
	// ログインボーナスデータ取得
	public CAsLoginBonusData GetLoginBonusData(int a_iNum)
	{
		return m_LoginBonusData[a_iNum];
	}

	// ログインボーナスデータ取得（mstID検索）
	public CAsLoginBonusData GetLoginBonusDataByID(int a_mst_login_bonus_id)
	{
		for( int i = 0; i < m_LoginBonusData.Count; ++i ) {
			if( m_LoginBonusData[i].mst_login_bonus_id == a_mst_login_bonus_id ) {
				return m_LoginBonusData[i];
			}
		}
		// With no match it falls back to the first entry, which after sorting has the lowest
		// sort_no. An empty list throws.
		return m_LoginBonusData[0];
	}

	// ログインボーナスデータ追加
	public void AddLoginBonusData( CAsLoginBonusData a_Param )
	{
		m_LoginBonusData.Add( a_Param );
		// sort_no
		m_LoginBonusData.Sort((CAsLoginBonusData a , CAsLoginBonusData b) => a.sort_no - b.sort_no);
	}

	// ログインボーナスデータクリア
	public void ResetLoginBonusData()
	{
		m_LoginBonusData.Clear();
	}
	#endregion

}
