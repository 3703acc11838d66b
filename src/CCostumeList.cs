/*
 * Drives the costume list window. It loads the saved sort order into the thumbnail list, and each
 * frame it recounts the selected icons and refreshes the count and coin labels. It also advances
 * two popup-driven step sequences, one for selling and one for checking a move. OnSellClick and
 * OnMoveClick only raise a mode flag; SellModeProc and MoveModeProc then walk their enum states
 * one frame at a time, polling m_PopupWindow's GetPushButton and IsEndAnimation. Both sequences
 * share m_iSubProgress, and each returns it to 0 when it finishes. Selling ends with
 * CCostumeListNetwork requests and a list refresh, while the move check only sets a result that
 * CCostumeListMain reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCostumeList : CWindowBase
{
	//=========================================================================
	// ツール側で設定するメンバ
	//=========================================================================
	[SerializeField]
	private CCostumeListMain m_Main = null;

	[SerializeField]
	private CCostumeThumbList m_CostumeThumbList;

	[SerializeField]
	private CCostumeListNetwork m_CostumeListNetwork;

	//獲得クリスタルのかけら枚数/衣装選択数/売却獲得コイン数のラベル

	//売却枚数表記ラベル
	[SerializeField]
	private UILabel m_SelectNumLabel = null;

	//売却獲得コイン数表記ラベル
	[SerializeField]
	private UILabel m_SellCoinLabel = null;

	//共用衣装棚
	[SerializeField]
	private UISprite m_ShelfIcon = null;

	//衣装棚数
	[SerializeField]
	private UILabel m_ShelfNum = null;

	//ポップアップに必要なクラス宣言


	[SerializeField]
	private CPopup m_PopupWindow = null;

	/// <summary>
	/// Index into eVIEW_TYPE for the icon display mode; SetNow resets it to eSTART and
	/// OnChangeClick cycles it.
	/// </summary>
	private int m_iViewTypeCnt;

	//=========================================================================
	// プログラムからのみ扱うメンバ
	//=========================================================================

	//売却モードか否かのフラグ
	private bool m_bSellMode = false;
	//移動モードか否かのフラグ
	private bool m_bMoveMode = false;

	//移動処理の結果が正常かどうかの保持
	private bool m_bMoveResult;

	//処理フェーズ
	private int m_iSubProgress = 0;

	//選択されてる数
	private int m_iSelectCosCnt = 0;

	//選択されている衣装の名前
	private List<string> m_SelectCosName = new List<string>();

	/// <summary>
	/// User wear IDs of the selected icons, in the same order as m_SelectCosName, rebuilt every
	/// frame by SelectLabelUpdate.
	/// </summary>
	private List<string> m_SelectCosID = new List<string>();

	//売却処理で私用するワーニング文章を纏めて定義
	private string m_LockWarning = string.Empty;
	/// <summary>
	/// Sale confirmation text, rebuilt on each pass through eRARE_CHECK from the current selection
	/// totals.
	/// </summary>
	private string m_SellWarining = string.Empty;
	private string m_RareWarning = string.Empty;
	private string m_CoinWarning = string.Empty;
	private string m_PieceWarning = string.Empty;

	private string m_ShelfWarning = string.Empty;

	//ポップアップで使用する文章の作成
	void Start()
	{
		// m_SellWarining is not built here because its counts depend on the selection at sale
		// time.
		m_LockWarning = "選択状態の衣装に「ロックされている衣装」\n" +
						"または「衣装セットに登録されている衣装」\n" +
						"が含まれています。\n\n" +
						"これらの衣装の選択状態を解除して\n" +
						"売却処理を続行しますか？";

		m_RareWarning = "※売却対象に★★以上の衣装が含まれています。\n" +
						"「はい」を選ぶとキャンセルはできません。";

		m_CoinWarning = "コインの所持数が上限に到達する為、\n" +
						"売却を実行しても全てのコインを受け取る事が\n" +
						"できません。\n\n" +
						"このまま売却を行ってもよろしいですか？";

		m_ShelfWarning = "選択状態の衣装に「アイドル用衣装棚」の\n" +
						"衣装が含まれています。\n" +
						"※衣装の移動は「共用衣装棚」からしか行えません。\n\n" +
						"衣装の選択状態を解除して移動処理を続行しますか？";

		// {0} and {1} are filled in ePIECE_MAX_CHECK with the configured stone maximum and the
		// player's present box limit.
		m_PieceWarning = "スタークリスタルの最大所持数は\n" +
						"「{0}個」です。\n" +
						"持ち切れない分はプレゼントボックスに送りました。\n\n" +
						"※プレゼントボックスの最大保管数は\n" +
						"「{1}」です。最大保管数を超えた場合、\n" +
						"古いプレゼントから順番に消えますので\n" +
						"ご注意ください。";
	}

	//============================================================
	//これ以降は外部から呼ばれる関数
	//============================================================

	//初期描画の処理
	public void SetNow()
	{
		// eSTART equals eSELL, so every call restarts at view type 0 whatever OnChangeClick had
		// reached.
		m_iViewTypeCnt = (int)eVIEW_TYPE.eSTART;

		//衣装以外で初期化する事もあるからここでセットしておく
		m_CostumeThumbList.SetIconViewType((CCostumeIcon.eVIEW_TYPE)m_iViewTypeCnt);

		// Clearing first keeps repeated SetNow calls from appending the saved sort indices a
		// second time.
		m_CostumeThumbList.ClearDefaultIdx();

		//ユーザーのセーブデータから並び順のインデックスを取得
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// Load runs first so GetData returns the stored sort order; Exit later writes back into
		// the same object.
		CUserParameter userData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// One default index per saved entry, in saved order; these must be in place before Setup
		// below.
		for(int i = 0; i < userData.cosListSort.Length; i++)
		{
			m_CostumeThumbList.AddDefaultIdx(userData.cosListSort[i]);
		}

		//現在所持している衣装のセットIDを全衣装に渡しておく
		m_CostumeThumbList.SetUseWearSetAllParam(true);

		//スクロール可能リストのセットアップ処理を行う(ManagerがIDを保持している前提)
		m_CostumeThumbList.Setup();

		//ラベル表示に必要な変数の初期化
		m_SelectNumLabel.text = "0";
		m_SellCoinLabel.text = "0";

		// Redraws the used/max shelf label for whichever shelf the thumb list reports.
		UpdateShelfNum();
	}

	/// <summary>
	/// Order matters: both mode procedures read m_iSelectCosCnt as left by the previous
	/// SelectLabelUpdate, and any deselection they make this frame is counted by the
	/// SelectLabelUpdate call at the end of the same frame.
	/// </summary>
	void Update()
	{
		//売却モードのフェーズ
		SellModeProc();

		//移動モードのフェーズ
		MoveModeProc();

		SelectLabelUpdate();
	}

	//売却フェーズを処理する関数
	void SellModeProc()
	{
		// Runs only after OnSellClick set the flag; eEND clears it.
		if(m_bSellMode == false)
		{
			return;
		}

		//売却処理フェーズ
		switch(m_iSubProgress)
		{
			// Scans the selection for locked or set-registered costumes; a match opens a Yes/No
			// popup and moves to eLOCK_SET_DISP, otherwise the next state is eRARE_CHECK.
			case (int)eSELL_PROG.eLOCK_SET_CHECK:
				int iProgressCnt = (int)eSELL_PROG.eRARE_CHECK;
				foreach(CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
				{
					//選択されている物かつ 
					if(Costume.SelectState == true)
					{
						//ロック状態か、衣装セットに登録されている場合
						if(Costume.m_Wear.lock_state == 1 || Costume.m_iSetNum > 0)
						{
							CMonoSingleton<CControlMask>.Instance.SetActive(false);
							m_PopupWindow.Create(m_LockWarning, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
							m_PopupWindow.PlayViewAnimation(true);
							iProgressCnt = (int)eSELL_PROG.eLOCK_SET_DISP;
							// Leaves only the foreach, so the popup is created at most once and
							// the chosen state is still stored below.
							break;
						}
					}
				}
				m_iSubProgress = iProgressCnt;
				break;

			// While GetPushButton returns neither OK nor NO the state is unchanged and the popup
			// stays open. OK deselects the same lock/set matches and goes on to the rarity check;
			// NO cancels to eEND.
			case (int)eSELL_PROG.eLOCK_SET_DISP:
				int iProgressCnt2 = (int)eSELL_PROG.eLOCK_SET_CHECK;
				bool bNextstate = false;
				//ポップアップが表示し終わってから
				if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					//選択状態を解除
					foreach(CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
					{
						//選択されている物かつ 
						if(Costume.SelectState == true)
						{
							//ロック状態か、衣装セットに登録されている場合
							if(Costume.m_Wear.lock_state == 1 || Costume.m_iSetNum > 0)
							{
								Costume.SelectState = false;
							}
						}
					}
					//ステートを次へ進めていいかのフラグ
					bNextstate = true;
					//ステートを次へ進める
					iProgressCnt2 = (int)eSELL_PROG.eRARE_CHECK;
				}
				else if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
				{
					bNextstate = true;
					//売却処理をキャンセルして終了に進める
					iProgressCnt2 = (int)eSELL_PROG.eEND;
				}

				//次のステートに進めていいならフラグを切り替えてポップアップを閉じる
				if(bNextstate == true)
				{
					m_iSubProgress = iProgressCnt2;
					// The control mask is set active again and the popup closed only once an
					// answer was taken.
					CMonoSingleton<CControlMask>.Instance.SetActive(true);
					m_PopupWindow.PlayViewAnimation(false);
				}
				break;

				//先へ進む前にA覚醒度以上の衣装をかき集めておく
			case (int)eSELL_PROG.eRARE_CHECK:
				// Waits on IsEndAnimation before opening the next popup, so a new popup is not
				// created while the previous one is still being shown or closed.
				if(m_PopupWindow.IsEndAnimation() == true)
				{
					// Zero here means the lock/set deselection emptied the selection; the OK-only
					// popup leads to eSELL_END, which waits for OK before ending.
					if(m_iSelectCosCnt == 0)
					{
						//選択されている衣装がない旨をポップアップ表示
						CMonoSingleton<CControlMask>.Instance.SetActive(false);
						m_PopupWindow.Create("選択されている衣装がありません。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
						m_PopupWindow.PlayViewAnimation(true);

						//売却処理をキャンセルして終了に進める
						m_iSubProgress = (int)eSELL_PROG.eSELL_END;
						break;
					}

					//レア衣装警告を追加するかどうか
					bool bRareWarning = false;
					//選択されてる数
					int iSelectCosCnt = 0;
					//売却する総コイン枚数
					int iSellTotalCoin = 0;
					//売却することでもらえる総スタークリスタルのかけら枚数
					int iSellTotalPiece = 0;

					// Totals coins and crystal fragments over the selection; any costume with
					// mst_wear_rarity_id above 1 adds the rarity warning. Example: two selected
					// costumes worth 100 and 250 coins give 350, shown through NumToCommaNumConv.
					foreach(CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
					{
						if(Costume.SelectState == true)
						{
							iSelectCosCnt +=1;

							//選択された衣装からもらえるコイン分を積み重ねる
							iSellTotalCoin += Costume.m_Wear.coin;
							iSellTotalPiece += Costume.m_Wear.stone_crumb;

							//現状はレアリティがC以上でワーニング文を追加
							if(Costume.m_Wear.mst_wear_rarity_id > 1)
							{
								bRareWarning = true;
							}
						}
					}

					m_SellWarining = "売却を行います。よろしいですか？\n\n";
					m_SellWarining += "売却する衣装の数：" + iSelectCosCnt.ToString() + "\n";
					m_SellWarining += "売却総額：" + CMonoSingleton<CParamManager>.Instance.m_PlayerParam.NumToCommaNumConv(iSellTotalCoin) + "枚\n";
					m_SellWarining += "スタークリスタルのかけら：" + CMonoSingleton<CParamManager>.Instance.m_PlayerParam.NumToCommaNumConv(iSellTotalPiece) + "個\n";
					if(bRareWarning == true)
					{
						m_SellWarining += "\n" + m_RareWarning;
					}

					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					m_PopupWindow.Create(m_SellWarining, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
					m_PopupWindow.PlayViewAnimation(true);

					m_iSubProgress = (int)eSELL_PROG.eSELL_CHECK_DISP;
				}
				break;

				//レア衣装選択処理
			case (int)eSELL_PROG.eSELL_CHECK_DISP:
				// Same answer wait as eLOCK_SET_DISP: OK goes to the coin cap check, NO ends
				// without sending any request.
				int iProgressCnt3 = (int)eSELL_PROG.eLOCK_SET_CHECK;
				bool bNextstate3   = false;

				if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					bNextstate3 = true;
					iProgressCnt3 = (int)eSELL_PROG.eCOIN_MAX_CHECK;
				}
				else if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
				{
					bNextstate3 = true;
					iProgressCnt3 = (int)eSELL_PROG.eEND;
					//キャンセルで抜ける場合は特にやる事無しで抜ける
				}

				if(bNextstate3 == true)
				{
					m_iSubProgress = iProgressCnt3;
					CMonoSingleton<CControlMask>.Instance.SetActive(true);
					m_PopupWindow.PlayViewAnimation(false);
				}
				break;

				//コイン所持数が上限かどうかのチェック
			case (int)eSELL_PROG.eCOIN_MAX_CHECK:
				// Waits for the previous popup to finish closing, then recomputes the coin total.
				// Example: holding 990 with MaxCoin 1000 and selling 20 gives 1010, which is over
				// the cap and opens the coin warning; a total exactly equal to the cap does not.
				if(m_PopupWindow.IsEndAnimation() == true)
				{
					int iSellTotalCoin = 0;
					foreach(CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
					{
						if(Costume.SelectState == true)
						{
							iSellTotalCoin += Costume.m_Wear.coin;
						}
					}
					if(iSellTotalCoin + CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().coin_num > CMonoSingleton<CParamManager>.Instance.m_PlayerParam.MaxCoin)
					{
						CMonoSingleton<CControlMask>.Instance.SetActive(false);
						m_PopupWindow.Create(m_CoinWarning, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
						m_PopupWindow.PlayViewAnimation(true);

						m_iSubProgress = (int)eSELL_PROG.eCOIN_MAX_DISP;
					}
					else
					{
						m_iSubProgress = (int)eSELL_PROG.ePIECE_MAX_CHECK;
					}
				}
				break;

				//コイン所持数が上限であるとポップアップで警告をしてもらう
			case (int)eSELL_PROG.eCOIN_MAX_DISP:
				// OK continues to the fragment check despite the cap; NO cancels.
				int iProgressCnt4 = (int)eSELL_PROG.eLOCK_SET_CHECK;
				bool bNextstate2 = false;
				//ポップアップが表示し終わってから
				if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					bNextstate2 = true;
					//ステートを次へ進める
					iProgressCnt4 = (int)eSELL_PROG.ePIECE_MAX_CHECK;
				}
				else if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
				{
					bNextstate2 = true;
					//売却処理をキャンセルして終了に進める
					iProgressCnt4 = (int)eSELL_PROG.eEND;
				}

				//次のステートに進めていいならフラグを切り替えてポップアップを閉じる
				if(bNextstate2 == true)
				{
					CMonoSingleton<CControlMask>.Instance.SetActive(true);
					m_iSubProgress = iProgressCnt4;
					m_PopupWindow.PlayViewAnimation(false);
				}
				break;

				//クリスタルのかけら所持数が上限かどうかのチェック
			case (int)eSELL_PROG.ePIECE_MAX_CHECK:
				// Recounts fragments and lets CheckStoneMax decide; over the cap, the warning is
				// formatted with the configured stone maximum and present limit, otherwise the
				// sale request is sent in the next frame.
				if(m_PopupWindow.IsEndAnimation() == true)
				{
					int iSellTotalPiece = 0;
					foreach(CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
					{
						if(Costume.SelectState == true)
						{
							iSellTotalPiece += Costume.m_Wear.stone_crumb;
						}
					}

					//クリスタルのかけらが上限値を超えているかどうか
					if(CheckStoneMax(iSellTotalPiece) == true)
					{
						//クリスタルのかけらが上限値を超える前提で文面を表示させる
						CMonoSingleton<CControlMask>.Instance.SetActive(false);
						string FormStr = string.Format(m_PieceWarning,
												CMonoSingleton<CTableManager>.Instance.m_MstConfig.mst_config.STONE_MAX_NUM.int_value,
												CMonoSingleton<CParamManager>.Instance.m_PlayerParam.MaxPresent);

						m_PopupWindow.Create(FormStr, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
						m_PopupWindow.PlayViewAnimation(true);

						m_iSubProgress = (int)eSELL_PROG.ePIECE_MAX_DISP;
					}
					else
					{
						m_iSubProgress = (int)eSELL_PROG.eNET_START_SELL;
					}
				}
				break;

				//クリスタルのかけら所持数が上限であるとポップアップで警告をしてもらう
			case (int)eSELL_PROG.ePIECE_MAX_DISP:
				// OK proceeds to the sale request; NO cancels.
				int iProgressCnt5 = (int)eSELL_PROG.eLOCK_SET_CHECK;
				bool bNextstate5 = false;
				//ポップアップが表示し終わってから
				if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					bNextstate5 = true;
					//ステートを次へ進める
					iProgressCnt5 = (int)eSELL_PROG.eNET_START_SELL;
				}
				else if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
				{
					bNextstate5 = true;
					//売却処理をキャンセルして終了に進める
					iProgressCnt5 = (int)eSELL_PROG.eEND;
				}

				//次のステートに進めていいならフラグを切り替えてポップアップを閉じる
				if(bNextstate5 == true)
				{
					m_iSubProgress = iProgressCnt5;
					CMonoSingleton<CControlMask>.Instance.SetActive(true);
					m_PopupWindow.PlayViewAnimation(false);
				}
				break;

				//通信処理
			case (int)eSELL_PROG.eNET_START_SELL:

				// Collects usr_wear_id of every icon still selected; the argument is set on the
				// network component before Request, which sends the sell request object as it
				// stands.
				List<string> strSellWearID = new List<string>();
				foreach(CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
				{
					//選択状態なら売却リストに追加
					if(Costume.SelectState == true)
					{
						strSellWearID.Add(Costume.m_Wear.usr_wear_id);
					}
				}
				//売却処理の情報生成
				m_CostumeListNetwork.SetSellWearArg(strSellWearID.ToArray());
				// The network component drops this call if another request is still pending.
				m_CostumeListNetwork.Request((int)CCostumeListNetwork.eREQUEST_TYPE.eREQUEST_SELL);
				m_iSubProgress = (int)eSELL_PROG.eNET_START_LIST;
				break;

			// Waits for the sell request to finish, then asks for the refreshed wear and item
			// lists.
			case (int)eSELL_PROG.eNET_START_LIST:
				//データ切り替え後の通信処理で衣装一覧を更新
				if(m_CostumeListNetwork.isRequest() == false)
				{
					//売却後の一覧情報をした通信処理を投げる
					m_CostumeListNetwork.Request((int)CCostumeListNetwork.eREQUEST_TYPE.eREQUEST_SELL_AFTER);
					m_iSubProgress = (int)eSELL_PROG.eNET_UPDATE;
				}
				break;

			// After the refresh, selection is released, the list re-sorted and the shelf count
			// redrawn before the completion popup opens.
			case (int)eSELL_PROG.eNET_UPDATE:
				//現在描画されている衣装一覧を更新
				//売却一覧の情報をした通信処理を投げる
				if(m_CostumeListNetwork.isRequest() == false)
				{
					//選択状態を解除しておく
					m_CostumeThumbList.SelectIconRelease();

					SortProc();
					UpdateShelfNum();
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					m_PopupWindow.Create("売却が完了しました！", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
					m_PopupWindow.PlayViewAnimation(true);
					m_iSubProgress = (int)eSELL_PROG.eSELL_END;
				}
				break;

				//売却処理が完了して終了した旨を表示するポップアップ
			case (int)eSELL_PROG.eSELL_END:
				// Also the landing state of the no-selection popup; OK refreshes the player status
				// display and closes the popup.
				if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					CMonoSingleton<CPlayerStatus>.Instance.SetNow();
					CMonoSingleton<CControlMask>.Instance.SetActive(true);
					m_PopupWindow.PlayViewAnimation(false);
					m_iSubProgress = (int)eSELL_PROG.eEND;
				}
				break;

				//売却モードを終了するフェーズ
			case (int)eSELL_PROG.eEND:
				// Resets the control mask, clears the mode and returns to the first state, so the
				// next sale starts again at the lock check.
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				m_bSellMode = false;
				m_iSubProgress = (int)eSELL_PROG.eLOCK_SET_CHECK;
				break;
		}
	}

	//クリスタルのかけら数が上限を超えているかどうかをチェックする
	bool CheckStoneMax(int a_iAddPiece)
	{
		//現在所持しているクリスタルのかけら数
		CAsGetItemList itemList = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataFromMstID((int)CDefine.eITEM_LIST_ID.eSTONE_PIECE);
		// Adds the fragments about to be gained to those held; a null item list counts as none
		// held.
		int iPieceCnt = a_iAddPiece;
		//RAW上はゼロの時にNULLが帰る可能性もあった
		if(itemList != null)
		{
			iPieceCnt += CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetItemListDataFromMstID((int)CDefine.eITEM_LIST_ID.eSTONE_PIECE).num;
		}
		//クリスタルのかけら分を計算
		int iAddCryNum = iPieceCnt / CMonoSingleton<CTableManager>.Instance.m_MstConfig.mst_config.STAR_CRYSTAL_CRUMB_NUM.int_value;

		//現在持っているクリスタル数
		int iNowCry = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();

		//現在持っている数 + 増加数が最大値を超えていれば
		if(iNowCry + iAddCryNum > CMonoSingleton<CTableManager>.Instance.m_MstConfig.mst_config.STONE_MAX_NUM.int_value)
		{
			// Example: with STAR_CRYSTAL_CRUMB_NUM at 10, 35 held plus 50 sold gives 85,
			// integer-divided to 8 crystals; with 95 crystals held and a cap of 100, 95 + 8 = 103
			// returns true. A sum equal to the cap returns false.
			return true;
		}

		return false;
	}

	//移動フェーズを処理する関数
	void MoveModeProc()
	{
		// Runs only while OnMoveClick's flag is set; eEND clears it.
		if(m_bMoveMode == false)
		{
			return;
		}

		//移動処理フェーズ
		switch((eMOVE_PROG)m_iSubProgress)
		{
			// A selected costume whose usr_character_id is not "0" sits on an idol's shelf
			// (UpdateShelfNum treats "0" as the shared shelf); the first one found opens the
			// warning and returns. With none, the result is true and the state jumps to eEND.
			case eMOVE_PROG.eSHELF_CHECK:
				//チェックを行い「アイドル衣装棚」が映っていれば
				foreach( CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
				{
					if(Costume.SelectState == true && Costume.m_Wear.usr_character_id != "0")
					{
						m_PopupWindow.Create(m_ShelfWarning, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
						m_PopupWindow.PlayViewAnimation(true);

						//確認ポップアップが出て勝手に選択状態を解除するプログラムに進める
						m_iSubProgress = (int)eMOVE_PROG.eSHELF_DISP;
						return;
					}
				}
				//「アイドル衣装棚」が見つからなければ
				m_bMoveResult = true;

				//通信処理へ進める
				m_iSubProgress = (int)eMOVE_PROG.eEND;
				break;

			case eMOVE_PROG.eSHELF_DISP:
				// Waits for the open animation, lowers the control mask, then waits for a press.
				// OK deselects every idol-shelf costume and rechecks the count; NO ends with a
				// false result.
				if(m_PopupWindow.IsEndAnimation() == true)
				{
					CMonoSingleton<CControlMask>.Instance.SetActive(false);
					//ボタンが押されるまで待つ
					if(m_PopupWindow.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE)
					{
						//選択状態を解除して次の処理に進める
						if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
						{
							//チェックを行い「アイドル衣装棚」が映っていれば、選択状態を解除する
							foreach( CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
							{
								if(Costume.SelectState == true && Costume.m_Wear.usr_character_id != "0")
								{
									Costume.SelectState = false;
								}
							}
							
							m_iSubProgress = (int)eMOVE_PROG.eMOVE_NONE_CHECK;
						}
						//キャンセルをクリックしたら終了を意味する
						else if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO)
						{
							m_bMoveResult = false;
							m_iSubProgress = (int)eMOVE_PROG.eEND;
						}
						CMonoSingleton<CControlMask>.Instance.SetActive(true);
						m_PopupWindow.PlayViewAnimation(false);
					}
				}
				break;

			case eMOVE_PROG.eMOVE_NONE_CHECK:
				if(m_PopupWindow.IsEndAnimation() == true)
				{
					// Reads the count left by the previous frame's SelectLabelUpdate, which
					// already reflects the deselection made in eSHELF_DISP. Example: two selected,
					// both on idol shelves, leaves zero and shows the OK-only popup with a false
					// result.
					if(m_iSelectCosCnt == 0)
					{
						m_PopupWindow.Create("選択されている衣装がありません。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
						m_PopupWindow.PlayViewAnimation(true);

						//移動で失敗した物をセット
						m_bMoveResult = false;
						//終了ポップアップを出す予定へ進める
						m_iSubProgress = (int)eMOVE_PROG.eMOVE_NONE;
					}
					else
					{
						m_bMoveResult = true;
						//通信処理へ進める
						m_iSubProgress = (int)eMOVE_PROG.eEND;
					}
				}
				break;

			case eMOVE_PROG.eMOVE_NONE:
				// Waits for OK on the no-selection popup before closing it.
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				//選択状態を解除して次の処理に進める
				if(m_PopupWindow.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
				{
					CMonoSingleton<CControlMask>.Instance.SetActive(true);
					m_PopupWindow.PlayViewAnimation(false);
					m_iSubProgress = (int)eMOVE_PROG.eEND;
				}
				break;

			case eMOVE_PROG.eEND:
				// Waits for any popup to finish closing before clearing the flag; CCostumeListMain
				// polls IsMoveMode and reads IsMoveResult only after this.
				if(m_PopupWindow.IsEndAnimation() == false)
				{
					//通信処理の終了を待ってからシーン終了のフェーズに行く
				}
				else
				{
					m_bMoveMode = false;
					m_iSubProgress = (int)eMOVE_PROG.eSHELF_CHECK;
				}
				break;
		}
	}

	//「売却」ボタンを押したら売却モードに遷移 (外部クリック判定から)
	public void OnSellClick()
	{
		//衣装の選択数が満たないと押しても反応しない
		if(m_iSelectCosCnt <= 0)
		{
			return;
		}

		// The mask set here is reset in eEND.
		m_bSellMode = true;
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
	}

	//「移動」ボタンを押したら移動モードに遷移 (外部クリック判定から)
	public void OnMoveClick()
	{
		//衣装の選択数が満たないと押しても反応しない
		if(m_iSelectCosCnt <= 0)
		{
			return;
		}

		// Unlike selling, the control mask is not set here; CCostumeListMain.CostumeListToMove
		// sets it.
		m_bMoveMode = true;
	}

	//移動処理を行っているか否かを返す関数
	public bool IsMoveMode()
	{
		return m_bMoveMode;
	}

	//移動処理の結果を返す関数
	public bool IsMoveResult()
	{
		return m_bMoveResult;
	}

	//表示されている衣装のアイコンを選択状態にする(イベント登録から)
	public void OnIconClick(GameObject a_Obj)
	{
		//SEを鳴らす
		CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE, (int)CSoundManager.eSoundChannel.eSC_SE_GRP1);
		//選択状態を切り替え
		a_Obj.GetComponent<CCostumeIcon>().SelectState = !a_Obj.GetComponent<CCostumeIcon>().SelectState;
	}

	//セレクトラベルを updateで更新し続ける関数
	public void SelectLabelUpdate()
	{
		//選択されてる数
		m_iSelectCosCnt = 0;

		//売却する総コイン枚数
		int iSellTotalCoin = 0;

		//ストックされてる選択肢から一旦クリアする
		m_SelectCosName.Clear();
		// Names and IDs are rebuilt from scratch each frame, so they reflect SelectState as of the
		// last Update.
		m_SelectCosID.Clear();

		//衣装一覧から選択されてるアイコンを絞り込み
		foreach( CCostumeIcon Costume in m_CostumeThumbList.GetCostumeIconList())
		{
			if(Costume.SelectState == true)
			{
				//衣装名を格納しておく
				string strCostumeName = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeName(Costume.m_Wear);

				m_SelectCosName.Add(strCostumeName);
				m_SelectCosID.Add(Costume.m_Wear.usr_wear_id);

				//選択された衣装からもらえるコイン分を積み重ねる
				iSellTotalCoin += Costume.m_Wear.coin;

				m_iSelectCosCnt+=1;
			}
		}
		//絞り込んだ衣装情報から選択数を取得
		m_SelectNumLabel.text = m_iSelectCosCnt.ToString();

		m_SellCoinLabel.text = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.NumToCommaNumConv(iSellTotalCoin);
	}

	//まとめ描画用アニメーションの処理置き場
	public void PlayAnimation(bool a_bInAnim , bool a_bAthor)
	{
		// Forwards a_bInAnim to the one-argument PlayAnimation, matching the two-argument calls
		// CCostumeListMain makes on both this window and CCostumeMove.
		PlayAnimation(a_bInAnim);
	}

	//衣装の情報切り替えボタンを押した時の処理(イベント登録から)
	public void OnChangeClick()
	{
		m_iViewTypeCnt++;

		// Wraps after the last type: 0, 1, 2, then back to 0, since eMAX is 3.
		if(m_iViewTypeCnt >= (int)eVIEW_TYPE.eMAX)
		{
			m_iViewTypeCnt = 0;
		}

		m_CostumeThumbList.SetIconViewType((CCostumeIcon.eVIEW_TYPE)m_iViewTypeCnt);
	}

	//売却モードの時に選択されている衣装の名前を外部から呼ぶ
	public string[] GetSelectCostumeName()
	{
		return m_SelectCosName.ToArray();
	}

	//売却モードの時に選択されている衣装のIDを外部から呼ぶ
	public string[] GetSelectCostumeID()
	{
		return m_SelectCosID.ToArray();
	}

	//選択されている衣装の数を返す
	public int GetSelectCostumeCnt()
	{
		// Counts through the thumb list directly rather than using the per-frame m_iSelectCosCnt.
		return m_CostumeThumbList.GetSelectCnt();
	}

	//選択マークを全て表示状態から外す
	public void AllSelectCursorHide()
	{
		m_CostumeThumbList.AllSelectCursorHide();
	}

	//ソートしたら並び替えを行う
	public void SortProc()
	{
		m_CostumeThumbList.OnSortOKClick();
	}

	//衣装棚の表示を更新する
	public void UpdateShelfNum()
	{
		//取得するアイドルの衣装棚を特定
		string strShelfUser = m_CostumeThumbList.GetShelfUser();

		//使用している衣装棚の取得
		string strShelfNum = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetShelfCount(strShelfUser).ToString();

		//最大値を取得
		string strShelfMax = string.Empty;

		//共用衣装棚は取得する場所が違うので条件分岐
		if(strShelfUser == "0" )
		{
			// The shared shelf's maximum comes from the player parameters; an idol shelf's maximum
			// comes from that idol's parameters and gets a different icon and outline colour.
			strShelfMax = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().max_common_closet.ToString();
			m_ShelfIcon.spriteName = "tex_03mana_boxctn_001";
			m_ShelfNum.effectColor = new Color(82.0f/255.0f, 143.0f/255.0f, 1.0f);
		}
		else
		{
			strShelfMax = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(strShelfUser).max_closet.ToString();
			m_ShelfIcon.spriteName = "tex_03mana_boxctn_002";
			m_ShelfNum.effectColor = new Color(255.0f/255.0f, 116.0f/255.0f, 182.0f/255.0f);
		}

		
		// Shown as used/max, for example 45/100.
		m_ShelfNum.text = strShelfNum + "/" + strShelfMax; 
	}

	//衣装セットで変更したソート順をセーブデータの方に格納する
	public void Exit()
	{
		CUserParameter userData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// Writes back one popup sort index per saved slot, so the saved array's length sets how
		// many are copied; SetNow reads them back.
		for(int i = 0; i < userData.cosListSort.Length; i++)
		{
			userData.cosListSort[i] = m_CostumeThumbList.m_PopupSort.GetPopupSortListIndex(i);
		}
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
	}

	//売却モードの時に通信するステート
	public enum eSELL_PROG
	{
		eLOCK_SET_CHECK,		//ロックしていたり、衣装セット登録されている衣装を選択状態にしているかを判定する所から始める
		eLOCK_SET_DISP,			//ワーニング文を出して続行させるかどうかを聞くステート

		eRARE_CHECK,			//選択状態の衣装でレアリティ C 以上の衣装を一つでも見つけたらワーニング文を追加する
		/// <summary>
		/// Waits on the sale confirmation popup built in eRARE_CHECK.
		/// </summary>
		eSELL_CHECK_DISP,

		eCOIN_MAX_CHECK,		//コイン上限値を超えるかどうかを判定する
		eCOIN_MAX_DISP,			//ワーニング文を出して続行させるかどうかを聞くステート

		ePIECE_MAX_CHECK,		//クリスタルのかけら上限値を超えるかどうかを判定する
		ePIECE_MAX_DISP,		//上限値を超えるのでワーニングを表示して続行を聞くステート

		eNET_START_SELL,		//売却処理始める
		eNET_START_LIST,		//売却後の一覧情報に変更する通信処理
		eNET_UPDATE,			//データ切り替え後の通信処理で衣装一覧を更新

		eSELL_END,				//通信処理が終わったので終了

		eEND,					//処理が終わったのでフラグを降ろして最初に戻す
	}

	//移動モードの時に通信するステート
	public enum eMOVE_PROG
	{
		eSHELF_CHECK,			//詳細確認に飛ぶ前に選択した衣装に「アイドル衣装棚」の衣装が含まれていないかをチェックする

		eSHELF_DISP,			//チェック中に「アイドル衣装棚」に映る物があれば警告を出して続行可能かどうか判定する

		eMOVE_NONE_CHECK,		//チェック中に衣装の選択状態の解除があれば警告を出して続行可能かどうか判定する

		eMOVE_NONE,				//警告を返して詳細確認処理に遷移させない

		eEND,					//シーン移行開始時に分岐として割り振っておく場所
	}

	//「まとめ描画」用アニメーション表示フェーズ
	public enum eVIEW_TYPE
	{
		/// <summary>
		/// Equals eSELL, so the starting view is 0.
		/// </summary>
		eSTART = eSELL,			//初期開始の変数

		//アイコンの情報切り替え用
		eSELL = 0,				//売却モードでの通常の情報
		eLOCK_SET,				//ロック/衣装セットの通常の情報
		eCOSTUME,				//衣装名の情報表示

		eMAX,					//最大値・初期化用
	}
}
