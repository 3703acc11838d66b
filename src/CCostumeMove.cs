/*
 * Moves the selected costumes to an idol's closet through a step machine that Update drives once
 * per frame. A click on an idol icon stores the target and turns on move mode. MoveMode then
 * checks capacity, shows a warning or a confirmation popup, sends the move request, waits for it
 * to finish, shows a completion popup, and waits for the popup animation to end. After a confirmed
 * move it refreshes the list, and it always resets to the first step. SetNow rebuilds the grid of
 * idol icons and the selected-count label.
 */
using UnityEngine;

/// <summary>
/// 衣装移動ボタンに付ける
/// </summary>
public class CCostumeMove : CWindowBase
{
	/// <summary>
	/// The integer values of these steps are stored in m_iSubProg; eSHELF_CHECK must stay 0 because
	/// eEND resets the value to 0.
	/// </summary>
	enum eMOVE_PROG
	{
		eSHELF_CHECK = 0,		//衣装棚空きチェック
		eSHELF_NOT_DISP,		//先方衣装棚に空きがない表示
		eMOVE_DISP,				//移動確認表示
		eNET_START,				//ネットワーク処理スタート
		eNET_UPDATE,			//ネットワーク処理監視
		eMOVE_END,				//終了まで
		eNORMAL_END,			//リクエスト時の処理
		eSCROLL_END,			//表示を戻す
		eEND,					//終了
	};

	[SerializeField]
	CCostumeListNetwork m_CosListNet;
	[SerializeField]
	CCostumeListMain	m_CosListMain;
	[SerializeField]
	CCostumeList		m_CosList;

	//アイドルアイコンベースワーク
	[SerializeField]
	GameObject			m_IconBase;

	[SerializeField]
	GameObject			m_IconRoot;

	//移動数
	[SerializeField]
	UILabel				m_SelectCosNum;

	[SerializeField]
	CPopup				m_PopupWindow;

	//独自のエラーポップアップ
	[SerializeField]
	CPopup				m_NormalPopup;

	//移動モードに移行
	bool				m_bMoveMode = false;

	//衣装チェックが無事通過したか？
	bool				m_bMoveResult;

	//選択されたアイドル
	CCostumeChrIcon		m_SelectChrIcon;

	//サブプログレス
	int					m_iSubProg;

	//シェルフウォーニング
	string				m_sShelfWarning = string.Empty;
	/// <summary>
	/// Both warning texts are assigned in Start and appended to the popup messages that MoveMode
	/// builds.
	/// </summary>
	string				m_sMoveWarning = string.Empty;
	
	//----------------------------------------
	//!
	//----------------------------------------
	void Start()
	{
		//シェルフワーニング
		m_sShelfWarning = "移動先の衣装棚の空きが足りない為\n" +
						  "衣装を移動する事ができません。";

		//移動ウォーニング
		m_sMoveWarning = "※アイドルの衣装棚に移動すると\n" +
						 "以降は別の衣装棚への移動は出来なくなります。";
	}

	//----------------------------------------
	//!
	//----------------------------------------
	void Update()
	{
		// MoveMode returns at once unless an idol click has set m_bMoveMode.
		MoveMode();
	}

	//----------------------------------------
	//!移動モード
	//----------------------------------------
	void MoveMode()
	{
		if( !m_bMoveMode )
		{
			return;
		}
		
		//衣装情報あるかも
		switch( m_iSubProg )
		{
			case (int)eMOVE_PROG.eSHELF_CHECK:		//衣装棚空きチェック( キャラクターを指定しているのでチェックの必要がなくなったので飛ばす)
				//■選択数チェック
				int iSelectCosCnt	= m_CosList.GetSelectCostumeCnt();
				// Capacity check. For example, 3 selected plus 48 already in the closet gives 51,
				// which exceeds a max of 50, so the warning popup is shown.
				int iNowCnt			= m_SelectChrIcon.m_iNowCosNum;
				int iMaxCnt			= m_SelectChrIcon.m_iMaxCosNum;

				string sTarChrName	= m_SelectChrIcon.m_IdolParam.last_name + m_SelectChrIcon.m_IdolParam.first_name;

				string sTxt = string.Empty;

				//■ダメ
				if( ( iSelectCosCnt + iNowCnt ) > iMaxCnt )
				{
					sTxt = "\n\n選択されている衣装数：" + iSelectCosCnt + "\n" + "移動先<" + sTarChrName + ">の衣装棚：" + iNowCnt + "/" + iMaxCnt;
					// The warning popup offers OK only, and the next step waits for that button.
					m_PopupWindow.Create( m_sShelfWarning + sTxt, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
					m_PopupWindow.PlayViewAnimation( true );
					m_iSubProg = (int)eMOVE_PROG.eSHELF_NOT_DISP;
				}
				else
				{
					sTxt = "衣装を<" + sTarChrName + ">衣装棚に移動します。\n" +
							"よろしいですか？\n" +
							"\n" +
							m_sMoveWarning + "\n" +
							"\n" +
							"選択されている衣装リスト\n";

					// Adds one bullet line per selected costume name to the confirmation text.
					string[] sCosList = m_CosList.GetSelectCostumeName();

					//ループしてリスト作成
					foreach( string sCosName in sCosList )
					{
						sTxt += "・" + sCosName + "\n";
					}

					m_PopupWindow.Create( sTxt, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
					m_PopupWindow.PlayViewAnimation( true );
					m_iSubProg = (int)eMOVE_PROG.eMOVE_DISP;
				}

				break;
			case (int)eMOVE_PROG.eSHELF_NOT_DISP:	//マックス超えエラー
				if( m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
				{
					m_PopupWindow.PlayViewAnimation( false );
					m_bMoveResult = false;
					m_iSubProg = (int)eMOVE_PROG.eSCROLL_END;
				}
				break;
			case (int)eMOVE_PROG.eMOVE_DISP:	//まずは移動していいか表示
				// Runs every frame while the confirmation popup waits for an answer.
				m_PopupWindow.ColliderFit();

				if( m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
				{
					// YES leads to the network step. NO and any other button skip the move, and
					// m_bMoveResult stays false.
					m_iSubProg = (int)eMOVE_PROG.eNET_START;
					m_bMoveResult = true;
					m_PopupWindow.PlayViewAnimation( false );
				}
				else if( m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO )
				{
					m_PopupWindow.PlayViewAnimation( false );
					m_bMoveResult = false;
					m_iSubProg = (int)eMOVE_PROG.eSCROLL_END;
				}
				break;

			case (int)eMOVE_PROG.eNET_START:	//移動開始
				// Sends the selected costume IDs and the target idol's character ID in a single
				// move request.
				m_CosListNet.SetMoveWearArg( m_CosList.GetSelectCostumeID(), m_SelectChrIcon.m_IdolParam.usr_character_id );
				m_CosListNet.Request( (int)CCostumeListNetwork.eREQUEST_TYPE.eREQUEST_MOVE );
				m_iSubProg = (int)eMOVE_PROG.eNET_UPDATE;
				break;

			case (int)eMOVE_PROG.eNET_UPDATE:	//移動監視中
				// Polls each frame; once isRequest reports false, the completion popup is shown.
				if( !m_CosListNet.isRequest() )
				{
					m_NormalPopup.SetCenter( true );
					m_NormalPopup.Create( "衣装の移動が完了しました！", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
					m_NormalPopup.PlayViewAnimation( true );
					m_iSubProg = (int)eMOVE_PROG.eMOVE_END;
				}
				break;

			case (int)eMOVE_PROG.eMOVE_END:		//終了待ち
				if( m_NormalPopup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
				{
					m_NormalPopup.PlayViewAnimation( false );
					m_iSubProg = (int)eMOVE_PROG.eNORMAL_END;
				}
				break;
			case (int)eMOVE_PROG.eNORMAL_END:
				//アニメ終了まで待つ
				if( m_NormalPopup.IsEndAnimation() )
				{
					m_iSubProg = (int)eMOVE_PROG.eEND;
				}
				break;
			case (int)eMOVE_PROG.eSCROLL_END:
				//アニメ終了まで待つ
				if( m_PopupWindow.IsEndAnimation() )
				{
					m_iSubProg = (int)eMOVE_PROG.eEND;
				}
				break;
			case (int)eMOVE_PROG.eEND:			//終了
				// Only a confirmed move clears the cursors, re-sorts the list, updates the shelf
				// count and goes back.
				if( m_bMoveResult )
				{
					m_CosList.AllSelectCursorHide();
					m_CosList.SortProc();
					m_CosList.UpdateShelfNum();
					m_CosListMain.TouchBackButton();
				}

				// Resetting both values lets the next idol click start again from the capacity
				// check.
				m_iSubProg = 0;
				m_bMoveMode = false;
				break;

		}	//end switch
	}	//MoveMode


	//----------------------------------------
	//!ボタン処理=============================
	//----------------------------------------
	//XLT_アイドルアイコンがクリックされ時
	public void OnIdolIconClick( GameObject a_Obj )
	{
		// The clicked object must carry a CCostumeChrIcon, because the capacity check reads its
		// counts and idol data.
		m_SelectChrIcon		= a_Obj.GetComponent<CCostumeChrIcon>();
		m_bMoveMode			= true;

	}


	//----------------------------------------
	//! 今の情報でセットし直す
	//----------------------------------------
	public void SetNow()
	{
		//すでにアイコンがあったら再生成
		if( m_IconRoot.transform.childCount > 0 )
		{
			foreach( Transform child in m_IconRoot.transform )
			{
				// Destroy takes effect only at the end of the frame, so DetachChildren follows. It
				// empties m_IconRoot at once, before the new icons are added.
				Destroy( child.gameObject );
			}

			m_IconRoot.transform.DetachChildren();
		}

		//アイドルアイコンの表示
		for( int i = 0; i<CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); ++i )
		{
			GameObject		prefab		= Instantiate( m_IconBase.gameObject ) as GameObject;
			CCostumeChrIcon	idolIcon	= prefab.GetComponent<CCostumeChrIcon>();

			//initはボトムアウトから
			idolIcon.transform.parent	= m_IconRoot.transform;
			// Resets the transform after parenting so the clone takes the root's space; the real
			// position is set below.
			idolIcon.transform.localPosition	= Vector3.zero;
			idolIcon.transform.localRotation	= Quaternion.identity;
			idolIcon.transform.localScale		= Vector3.one;
			idolIcon.gameObject.SetActive( true );

			//位置決め
			Vector3 vPos = new Vector3( -270 + ( 230 * ( i % 3 ) ), 150 + ( -120 * ( i / 3 ) ), 0.0f );
			
			// Lays the icons out three per row, 230 apart horizontally and 120 apart vertically.
			// For example, i = 4 is placed at (-40, 30).
			idolIcon.transform.localPosition = vPos;
			idolIcon.m_IdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam( i );
		}

		//CAlphaScriptが付いていたら、UISpriteリスト更新（処理入れ間違えて付いているときだけ更新）
		CAlpha alpha = gameObject.GetComponentInChildren<CAlpha>();
		if( alpha )
		{
			// Refreshes the sprite list so the new icons are included.
			alpha.UpdateUISpriteList();
		}

		//選択しているカウント
		m_SelectCosNum.text = m_CosList.GetSelectCostumeCnt().ToString();
	}


	//----------------------------------------
	//シーン内のアニメーションを再生させる
	//----------------------------------------
	public new void PlayAnimation( bool a_bInAnim, bool a_bAthor )
	{
		// Calls the one-argument overload of PlayAnimation, not this method itself.
		PlayAnimation( a_bInAnim );
	}
}
