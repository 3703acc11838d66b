/*
 * Runs the costume scene. An integer progress value steps through the scene-start network request,
 * the opening animations, setup of the list and move views, and the tutorial, then idles in
 * ePROG_MAIN. Public handlers called from buttons and shared widgets change that value, either to
 * run CCostumeList's move check or to start the exit animation and scene change. Switching between
 * the list and move views runs as a coroutine. It plays the current view's out animation, waits
 * for it, plays the next view's in animation and only then updates m_SceneID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CCostumeListMain : CSceneBase
{
	//まとめ描画用の描画フェーズ
	public enum eCOS_SCENE_ID
	{
		eCOS_LIST = 0,			//一覧表示(まとめ描画)のシーンID
		eCOS_MOVE,				//衣装の移動詳細確認できるシーンID
	}

	//進行状態
	private enum ePROG_UPDATE
	{
		ePROG_NET_START = 0,	//ネットワークに関する処理
		ePROG_JSON,				//Jsonデータの展開

		ePROG_START,			//シーン開始処理
		ePROG_TUTORIAL,			//チュートリアル起動
		ePROG_TUTORIAL_WAIT,	//チュートリアル終了待ち

		ePROG_MAIN,				//元処理・終了フラグが入ると終了フェーズに入る(アプリケーション終了時はこのまま終了処理へ)

		ePROG_MOVE_CHECK,		//移動シーンへ進む前に選択状態の衣装をチェック(1つも選択されていなければシーン切替しない)

		ePROG_END_ANIM,			//アニメーションの終了待ち
		ePROG_END,				//終了
		ePROG_MAX,				//最大値・処理を切り分けたり強制的に抜ける用
	}

	//「まとめ描画用」シーンリスト描画クラス
	public CCostumeList m_CostumeList;

	//「まとめ描画用」シーン移動描画クラス
	public CCostumeMove m_CostumeMove;

	//現在表示しているシーンの情報IDをまとめておく
	public eCOS_SCENE_ID m_SceneID = eCOS_SCENE_ID.eCOS_LIST;
	
	//移動先シーンID
	private int m_iMoveSceneID = -1;

	//自シーンにて通信したかどうかのシーケンス値
	int m_iMainProgress = 0;

	//InとOutのサブシーケンス値
	int m_iSubProgress = 0;

	//======================================
	// ネットワーク制御用の関数
	//======================================
	//------------------------------------------------
	//ネットワーキング処理フェーズの分割関数
	//------------------------------------------------
	void NetworkSceneStart()
	{
		// Sub-steps: 0 waits until no request is pending, 1 sends the scene-start requests, 2
		// waits for them and checks the status codes.
		switch(m_iSubProgress)
		{
			case 0:
				//開始前の他の通信情報があれば
				if(this.GetComponent<CCostumeListNetwork>().isRequest() == false)
				{
					m_iSubProgress++;
				}
				break;
			
			case 1:
				//専用の通信情報を投げる
				this.GetComponent<CCostumeListNetwork>().Request((int)CCostumeListNetwork.eREQUEST_TYPE.eREQUEST_SCENESTART);
				m_iSubProgress++;
				break;

			case 2:
				//通信が終わって居たら
				if(this.GetComponent<CCostumeListNetwork>().isRequest() == false)
				{
					List<int> ErrCode = this.GetComponent<CCostumeListNetwork>().GetStatusCodes();
					//ステータスコードが返ってきたら見て回る
					if(ErrCode.Count > 0)
					{
						foreach(int code in ErrCode)
						{
							//許容されたステータスコード以外が返ってきた場合は通信をやり直す
							if(code != 20003)
							{
								// Any code other than 20003 sends the flow back to step 0, which
								// waits and then resends the whole scene-start request.
								m_iSubProgress = 0;
								return;
							}
						}
					}

					//エラーが無ければ次へ
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_JSON;
					m_iSubProgress = 0;
					break;
				}
				break;
		}
	}

	//衣装移動画面の設定
	void SetupCostumeMove()
	{
		m_CostumeMove.SetNow();
	}

	//衣装リスト画面の設定
	void SetupCostumeList()
	{
		m_CostumeList.SetNow();
	}

	// ここから先は外部から呼ばれる関数
	//------------------------------------------------
	//通信処理を開始させる制御を経由して
	//衣装移動へ遷移する処理を開始する
	//------------------------------------------------
	public void CostumeListToMove()
	{
		//衣装が選択されていないかもしれない事も考慮してCostumeListを経由して
		int iRetNum = m_CostumeList.GetSelectCostumeCnt();

		//衣装がなければ移動先の描画を更新しないで処理を抜ける
		if(iRetNum <= 0)
		{
			return;
		}

		//実際にシーン移動できるか確認するフェーズへ飛ばす
		m_CostumeList.OnMoveClick();
		// Update then waits in ePROG_MOVE_CHECK until CCostumeList finishes its move check.
		m_iMainProgress = (int)(ePROG_UPDATE.ePROG_MOVE_CHECK);

		//次のフェーズへ飛ばしたので入力操作を押せないようにしておく
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
	}
	//------------------------------------------------
	//各シーンに置ける共通フーターメニューの処理
	//------------------------------------------------
	public void ChangeScene(CCommonMenu a_menu)
	{
		// Blocks further menu clicks once an exit destination has been chosen.
		a_menu.SetClickActive(false);

		//出力フェーズに切り替える
		m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
		//終了先のシーンIDを纏めておく
		m_iMoveSceneID = a_menu.m_SceneID;
	}
	//------------------------------------------------
	//プロフィールシーンに置ける共通ウィジェットの処理
	//------------------------------------------------
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		//移動先の情報は指定しておいて欲しい位置に置いておく
		m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
		// Profile and idol select are the only destinations that get a creation parameter in
		// ePROG_END.
		m_iMoveSceneID = (int)CSceneList.eSCENE.ePROFILE;
	}

	//------------------------------------------------
	//アイドル選択シーンに置ける共通ウィジェットの処理
	//------------------------------------------------
	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		//移動先の情報は指定しておいて欲しい位置に置いておく
		m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
		m_iMoveSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
	}
	//------------------------------------------------
	//バックボタンを押した時の処理
	//------------------------------------------------
	public void TouchBackButton()
	{
		switch(m_SceneID)
		{
			//一覧表示ならタイトルへ戻る
			case eCOS_SCENE_ID.eCOS_LIST:
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
				m_iMoveSceneID = (int)CSceneList.eSCENE.eMANAGE;
				break;

			//移動詳細確認なら一覧表示へ戻る
			case eCOS_SCENE_ID.eCOS_MOVE:
				// Returns to the list without leaving the scene; m_SceneID becomes eCOS_LIST only
				// when the coroutine finishes.
				StartCoroutine(CostumeViewChangeWait(eCOS_SCENE_ID.eCOS_MOVE, eCOS_SCENE_ID.eCOS_LIST));
				break;
		}
	}

	void Awake()
	{
	}

	//------------------------------
	//最初に仕込んでおく描画処理
	// ・主にアニメーション等、画面にオブジェクトを配置する前に置いておきたい処理
	//------------------------------
	void Start()
	{
		CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(true);
	}

	//==============================
	//シーンの進行処理
	void Update()
	{
		//シーン固有の進行処理
		switch(m_iMainProgress)
		{
			case (int)ePROG_UPDATE.ePROG_NET_START:
				NetworkSceneStart();
				break;

			case (int)ePROG_UPDATE.ePROG_JSON:
				// No data is expanded here, so progress moves on in the next frame.
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_START;
				break;

			case (int)ePROG_UPDATE.ePROG_START:

				//シーンを描画
				m_CostumeList.PlayAnimation(true, true);
				//共通フレームを描画
				CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(true);
				CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(true);
				CMonoSingleton<CGenki>.Instance.PlayAnimation(true);
				//左上の戻る処理
				CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(true);

				// Both views are set up here; the move view is set up again before each switch to
				// it.
				SetupCostumeList();
				SetupCostumeMove();

				m_iMainProgress = (int)ePROG_UPDATE.ePROG_TUTORIAL;
				break;

				//本来なら最初に起動れさせる事になる
			case (int)ePROG_UPDATE.ePROG_TUTORIAL:
				CMonoSingleton<CTutorialMain>.Instance.TutorialStart((int)CSceneList.eSCENE.eCOSTUME_LIST);
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_TUTORIAL_WAIT;
				break;

			case (int)ePROG_UPDATE.ePROG_TUTORIAL_WAIT:
				//チュートリアル終了を待ってから本題起動
				if(CMonoSingleton<CTutorialMain>.Instance.IsEnd())
				{
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAIN;
				}
				break;

			// Idle; progress leaves this state only through the public handlers.
			case (int)ePROG_UPDATE.ePROG_MAIN:
				break;

			case (int)ePROG_UPDATE.ePROG_MOVE_CHECK:
				//必要な確認が無ければ
				if(m_CostumeList.IsMoveMode() == false)
				{
					// Resets the control mask set by CostumeListToMove.
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					//MAINに戻す
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAIN;

					//移動できなかった(選択された状態に不備があった)場合は、移動先の情報を更新しない
					if(m_CostumeList.IsMoveResult() == true)
					{
						// A false result means the check was cancelled or the selection was
						// emptied, so the view stays on the list.
						SetupCostumeMove();

						StartCoroutine(CostumeViewChangeWait(eCOS_SCENE_ID.eCOS_LIST, eCOS_SCENE_ID.eCOS_MOVE));
					}
				}
				break;

			case (int)ePROG_UPDATE.ePROG_END_ANIM:
				//外向きアニメーション
				EndAnimation();
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_END;
				break;

			// Waits for the list window's out animation, saves the sort order, and builds a
			// creation parameter only for profile and idol select, each told to return to the
			// costume list; other destinations pass null. Afterwards ePROG_MAX has no case, so
			// Update does nothing.
			case (int)ePROG_UPDATE.ePROG_END:
				//アニメーション終了を待ってからシーンを移す
				if(m_CostumeList.IsEndAnimation() == true)
				{
					//並び順をセーブデータに保存
					m_CostumeList.Exit();

					//アイドル選択シーン側の表示を描画し終わってからにする
					CSceneBase.CCreateSceneParameter CSceneParam = null;

					//遷移先のシーン情報とパラメータを設定
					switch(m_iMoveSceneID)
					{
						//プロフィール参照シーン移動で固定させておく
						case (int)CSceneList.eSCENE.ePROFILE:
							CSceneParam = new CProfile.CProfileCreateParam();
							((CProfile.CProfileCreateParam)CSceneParam).m_iBackSceneID = (int)CSceneList.eSCENE.eCOSTUME_LIST;
							break;

						//アイドルセレクトシーンで移動
						case (int)CSceneList.eSCENE.eIDOL_SELECT:
							CSceneParam = new CIdolSelect.CIdolSelectCreateParam();
							((CIdolSelect.CIdolSelectCreateParam)CSceneParam).m_iBackSceneID = (int)CSceneList.eSCENE.eCOSTUME_LIST;
							break;
					}

					//移動先の設定をセットする
					CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iMoveSceneID, CSceneParam);

					//シーン移動して終了
					m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAX;
				}
				break;
		}
	}

	//切り替わる際に流すアニメーション
	void EndAnimation()
	{
		//遷移しているシーンによって出力が異なる
		switch(m_SceneID)
		{
			case eCOS_SCENE_ID.eCOS_LIST:
				m_CostumeList.PlayAnimation(false,true);
				break;

			case eCOS_SCENE_ID.eCOS_MOVE:
				m_CostumeMove.PlayAnimation(false,true);
				break;
		}

		//戻るシーンによってはここで一気に戻しても良い(タイトルとかなら一気にもって行きたい)
		if(m_iMoveSceneID == (int)CSceneList.eSCENE.eMANAGE)
		{
			//バックボタンを退避させる
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(false);
		}
	}


	//コルーチンにて描画が終わるまで演出を待たせる処理
	IEnumerator CostumeViewChangeWait(eCOS_SCENE_ID a_NowSceneID, eCOS_SCENE_ID a_NextSceneID)
	{
		// The other view is set up before the current one animates out, so it is ready when its in
		// animation starts.
		switch(a_NowSceneID)
		{
			case eCOS_SCENE_ID.eCOS_LIST:
				SetupCostumeMove();
				m_CostumeList.PlayAnimation(false,false);
				// Waits one frame before polling, giving the out animation started above a frame
				// to begin before IsEndAnimation is checked.
				yield return null;
				while(m_CostumeList.IsEndAnimation() == false)
				{
					yield return null;
				}
				break;
			case eCOS_SCENE_ID.eCOS_MOVE:
				SetupCostumeList();
				m_CostumeMove.PlayAnimation(false,false);
				yield return null;
				while(m_CostumeMove.IsEndAnimation() == false)
				{
					yield return null;
				}
				break;
		}

		//描画終了を確認後入るフェーズ
		switch(a_NextSceneID)
		{
			case eCOS_SCENE_ID.eCOS_LIST:
				m_CostumeList.PlayAnimation(true,false);
				break;
			case eCOS_SCENE_ID.eCOS_MOVE:
				m_CostumeMove.PlayAnimation(true,false);
				break;
		}

		//現在表示しているシーンIDを更新
		m_SceneID = a_NextSceneID;
	}
}
