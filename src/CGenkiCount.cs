/*
 * Keeps a stamina record per character and ticks it once per second: while below maximum, the
 * seconds left to the next point count down, and at zero one point is added and the countdown
 * restarts from the configured heal interval. The getters read these records by character id, and
 * when the selected character gains a point its parameter object is updated too. When the app goes
 * to the background it schedules local notifications for the selected character's return to full
 * and for the character missing the most points; when it comes back they are removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGenkiCount : CMonoSingleton<CGenkiCount> {
	
	/// <summary>
	/// ステミナ回復に必要な構造体
	/// </summary>
	public struct stNextSecond
	{
		public int m_IdolID;			// キャラクターID
		public int m_MaxStamina;		// 最大値
		public int m_Stamina;			// 現在値
		public int m_HaveHealSecond;	// 回復の必要時間
		public int m_RemainHealSecond;	// 次の回復までの残り秒数
	}
	
	private float m_DeltaTime;
	
	// ステミナデータ（アイドルごと）
	private List<stNextSecond>	m_Data = new List<stNextSecond>();
	
	/// <summary>
	/// ステミナの最大値を取得
	/// </summary>
	public int GetMaxStamina( int a_mst_character_id )
	{
		// Each getter returns 0 when no record has the id.
		int iMax = 0;
		
		for ( int i = 0; i < m_Data.Count; i ++ )
		{
			if ( m_Data[i].m_IdolID == a_mst_character_id )
			{
				iMax = m_Data[i].m_MaxStamina;
				break;
			}
		}
		return iMax;
	}
	
	/// <summary>
	/// ステミナの現在値を取得
	/// </summary>
	public int GetNowStamina( int a_mst_character_id )
	{
		int iStamina = 0;
		
		for ( int i = 0; i < m_Data.Count; i ++ )
		{
			if ( m_Data[i].m_IdolID == a_mst_character_id )
			{
				iStamina = m_Data[i].m_Stamina;
				break;
			}
		}
		return iStamina;
	}
	
	/// <summary>
	/// ステミナを回復するのに必要な時間(秒)を取得
	/// </summary>
	public int GetHealSecond( int a_mst_character_id )
	{
		int iHealSecond = 0;
		
		for ( int i = 0; i < m_Data.Count; i ++ )
		{
			if ( m_Data[i].m_IdolID == a_mst_character_id )
			{
				iHealSecond = m_Data[i].m_HaveHealSecond;
				break;
			}
		}
		return iHealSecond;
	}
	
	
	/// <summary>
	/// 次のステミナ回復までの時間を取得
	/// </summary>
	public int GetNextHealSecond( int a_mst_character_id )
	{
		int iNextSecond = 0;
		
		for ( int i = 0; i < m_Data.Count; i ++ )
		{
			if ( m_Data[i].m_IdolID == a_mst_character_id )
			{
				iNextSecond = m_Data[i].m_RemainHealSecond;
				break;
			}
		}
		return iNextSecond;
	}
	
	
	/// <summary>
	/// ステミナ更新用データの登録
	/// </summary>
	public void SetStaminaData( int a_mst_character_id, int a_MaxStamina, int a_NowStamina, int a_HealSecond )
	{
		CMstConfig config = CMonoSingleton<CTableManager>.Instance.m_MstConfig;
		
		stNextSecond wData = new stNextSecond();
		wData.m_IdolID = a_mst_character_id;
		wData.m_MaxStamina = a_MaxStamina;
		wData.m_Stamina = a_NowStamina;
		wData.m_RemainHealSecond = a_HealSecond;
		// The remaining time comes from the caller, while the full interval used after each point
		// is read from the master config.
		wData.m_HaveHealSecond = config.mst_config.STAMINA_HEAL_INTERVAL.int_value;
		
		Debug.Log("RemainSecond:" + wData.m_RemainHealSecond + " HaveSecond:" + wData.m_HaveHealSecond);
		
		// Appended without checking for an existing record with the same id.
		m_Data.Add( wData );
	}
	
	/// <summary>
	/// ステミナ更新用データの削除
	/// </summary>
	public void DeleteStaminaData( int a_mst_character_id )
	{
		for ( int i = 0; i < m_Data.Count; i ++ )
		{
			if ( m_Data[i].m_IdolID == a_mst_character_id )
			{
				m_Data.RemoveAt(i);
				// Steps back so the element that slid into slot i is checked too, which removes
				// every record with the id.
				i --;
			}
		}
	}
	
	void Update()
	{
		m_DeltaTime += Time.deltaTime;
		
		// 1秒
		if ( m_DeltaTime >= 1.0f )
		{
			for ( int i = 0; i < m_Data.Count; i ++ )
			{
				stNextSecond wSecond = m_Data[i];
				// Full records are skipped, so their countdown stays where it was.
				if ( wSecond.m_Stamina < wSecond.m_MaxStamina )
				{
					wSecond.m_RemainHealSecond --;
					if ( wSecond.m_RemainHealSecond <= 0 )
					{
						wSecond.m_Stamina ++;
						wSecond.m_RemainHealSecond = wSecond.m_HaveHealSecond;
						
						if ( wSecond.m_Stamina >= wSecond.m_MaxStamina )
						{
							// Clamps the count at the maximum.
							wSecond.m_Stamina = wSecond.m_MaxStamina;
						}

						// A point gained by the currently selected character is also written into
						// its parameters.
						CAsGetMyCharacter pSelect = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
						if ( pSelect.mst_character_id == wSecond.m_IdolID )
						{
							pSelect.stamina = wSecond.m_Stamina;
							pSelect.next_heal_seconds = wSecond.m_HaveHealSecond;
						}
					}
					
					// Writes the modified copy back; without this the tick would be lost.
					m_Data[i] = wSecond;
				}
			}
			
			m_DeltaTime -= 1.0f;
			
		}
	}

	/// <summary>
	/// バックグランドへの移行
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{

		// プッシュ通知の登録
		CPushNotification Push = new CPushNotification();
		
		// pauseStatus is true when the app is going to the background.
		if ( pauseStatus )
		{
			// ユーザー情報の取得
			CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			CUserParameter wUserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

			// If either the global or the stamina notice setting is off, nothing is unregistered
			// or scheduled.
			if (wUserParam.noticeAll == false || wUserParam.noticeGenki == false){
				return;
			}

			// Clears earlier notifications before registering fresh ones.
			Push.LocalPushUnRegister();
			
			SelectIdolLocalPush( Push );
			
			AllIdolLocalPush( Push );
			
			Debug.Log("バックグランドに移行");
		}
		else
		{
			// プッシュ通知のキャンセル
			Push.LocalPushUnRegister();
			
			Debug.Log("バックグランドから復帰");
		}
	}
	
	// 全てのアイドルのローカルプッシュ
	private void AllIdolLocalPush( CPushNotification a_Push )
	{
		CAsGetMyCharacter pOneIdol = null;
		int iSelectTimeIndex = -1;		// 時間（分）
		int iSelectIndex = -1;
		
		int iMax = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax();
		// アイドルが一人なら、手前のローカルプッシュは登録しない
		if ( iMax <= 1 )
		{
			return;
		}
		
		// 回復時間が一番かかるアイドルを探す
		for ( int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); i ++ )
		{
			pOneIdol = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i);
			
			if ( pOneIdol == null )
			{
				continue;
			}
			
			int iNextHeal = GetMaxStamina(pOneIdol.mst_character_id);
			int iMaxHeal  = GetNowStamina(pOneIdol.mst_character_id);
			// iNextHeal holds the maximum and iMaxHeal the current stamina, so the difference is
			// the number of points still missing.
			int iDiffHeal = iNextHeal - iMaxHeal;
			
			// 元気値の回復まで一番かかるものを求める
			if ( iDiffHeal > iSelectTimeIndex )
			{
				iSelectTimeIndex = iDiffHeal;
				iSelectIndex = i;
			}
		}
		
		// 見つからない場合は戻る
		if ( iSelectTimeIndex <= 0 || iSelectIndex < 0 )
		{
			return;	
		}
		
		pOneIdol = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(iSelectIndex);
		
		// Missing points times that character's seconds to the next point: 5 missing with 200
		// seconds left gives 1000.
		long iTime = (long)( iSelectTimeIndex * GetNextHealSecond(pOneIdol.mst_character_id) );
		
		string registrationId = CDefine.kSTAMINA_HEAL_ALL;  // ID
		
		Debug.Log("AllIdol Local Push Time:::" + iTime.ToString() );
		a_Push.LocalPushRegister( registrationId, registrationId, iTime, 1 );
	}
	
	// セレクト中のアイドルのローカルプッシュ
	private void SelectIdolLocalPush( CPushNotification a_Push )
	{
		// 選択しているアイドルの取得
		CAsGetMyCharacter pSelectIdol = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		
		Debug.Log("[SelectIdol Local Push] start");
		
		// アイドルが見つからなかったら戻る
		if ( pSelectIdol == null )
		{
			return;
		}
		
		// 最大元気値
		int iMaxStamina = GetMaxStamina(pSelectIdol.mst_character_id);
		// 現在の元気値
		int iNowStamina = GetNowStamina(pSelectIdol.mst_character_id);
		// 回復必要な元気値
		int iDiffStamin = iMaxStamina - iNowStamina;
		
		Debug.Log("[SelectIdol Local Push] iMaxStamina:::" + iMaxStamina.ToString());
		Debug.Log("[SelectIdol Local Push] iDiffStamina:::" + iDiffStamin.ToString());
		
		// 満タンだったら戻る
		if ( iDiffStamin <= 0 )
		{
			return;
		}
		
		// 回復に必要な時間(秒)
		long iTime = (long)( iDiffStamin * GetNextHealSecond(pSelectIdol.mst_character_id) );
		
		string sStr = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolName(pSelectIdol.usr_character_id,false);
		
		// テロップ
		string registrationId = sStr + CDefine.kSTAMINA_HEAL_SELECT;  // ID
		
		Debug.Log("SelectIdol Local Push Time:::" + iTime.ToString() );
		a_Push.LocalPushRegister( registrationId, registrationId, iTime, 0 );
	}
	
}
