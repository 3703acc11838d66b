//ユニティーライブラリ
using UnityEngine;

//自作ライブラリ

public class CResultEvent : CWindowBase
{
	//	[	ステートの内容	]
	private enum eSTATE
	{
		/// <summary>
		/// StartFunc jumps straight to eICON_SETUP and Update then steps forward, except that the
		/// reward-point animation and the popup hand control back and forth until eEND.
		/// </summary>
		eSTART = 0,
		eRESOURCE_LOAD,
		eRESOURCE_WAIT,
		eICON_SETUP,
		ePOINT_ANIM,
		eREWORD_POINT_ANIM,
		ePOPUP,
		eEND,
	}
	
	//	リザルトで見やすくするための構造体
	public struct stEventResultParameter
	{
		/// <summary>
		/// StartFunc treats TotalPoint minus GetPoint minus CosPoint as the event total before this
		/// live.
		/// </summary>
		public int m_GetPoint;								//	獲得ポイントの変数
		public int m_CosPoint;								//	衣装のポイント
		public int m_TotalPoint;							//	現在の合計ポイント
		/// <summary>
		/// When this is null, StartFunc and Update fall back to NextReward for the icon and the
		/// search.
		/// </summary>
		public CAsLiveGetItem[] m_NowReward;				//	今の報酬
		public CAsLiveGetItem[] m_NextReward;				//	次の報酬
	}

	////////////////////////////////////////////////////
	//	[	登録データ	]
	////////////////////////////////////////////////////
	[SerializeField]											//	ウインドウスライドイン
	private CResultUpWindow		m_ResultUpWindow		= null;	
	[SerializeField]											//	報酬獲得表示クラス
	private CRewordPopup			m_RewordPopup			= null;
	[SerializeField]
	private UILabel				m_GetPoint				= null;	//	獲得ポイント表示用
	[SerializeField]
	private UILabel				m_CosPoint				= null;	//	衣装体験ポイント表示用
	[SerializeField]
	private UILabel				m_NextItemName			= null;	//	次の報酬の名前
	[SerializeField]									
	private UILabel				m_NextItemPoint			= null;	//	次の報酬までの距離
	[SerializeField]										
	private CIconItem			m_IconItem				= null;	//	[	アイテム   ]	アイコン
	[SerializeField]										
	private CIconCoin			m_IconCoin				= null;	//	[	コイン	   ]	アイコン
	[SerializeField]										
	private CIconCostume			m_IconCostume			= null;	//	[	衣装	   ]	アイコン
	[SerializeField]										
	private CIconCostumeExpItem	m_IconCosExpItem		= null;	//	[	限界突破用	]	アイコン
	///	------------------------------------------------	
	

	/////////////////////////////////////////////////////
	//	[	算定に使う変数達	]
	////////////////////////////////////////////////////
	private int m_CalcCosPoint				= 0;	//	衣装の体験ポイントの計算用
	/// <summary>
	/// Shown in the get-point label. PointAnimation adds the costume bonus into it, and
	/// RewordPointAnimation then drains it toward zero.
	/// </summary>
	private int m_CalcGetPoint				= 0;	//	獲得ポイントの計算用
	/// <summary>
	/// Points still needed for the next reward as displayed; reaching zero opens the popup.
	/// </summary>
	private int m_CalcNextItemPoint			= 0;	//	次のアイテムの計算用
	/// <summary>
	/// Per-frame step for both animations: roughly one thirtieth of the amount being drained, never
	/// below 1.
	/// </summary>
	private int m_CalcPoint					= 0;	//	ポイント進める数の計算用
	/// <summary>
	/// Index into NowReward of the reward the popup shows; raised by one each time a popup closes.
	/// </summary>
	private int m_GetItemCount				= 0;	//	獲得した報酬の数を参照するカウンタ
	/// <summary>
	/// Set to one point above the last matched reward, so the next windowed search moves past it.
	/// </summary>
	private int m_SearchPointStart			= 0;	//	報酬選出開始インデックス
	private int m_SearchPointEnd			= 0;	//	報酬選出終了インデックス
	/// -----------------------------------------------


	/////////////////////////////////////////////////////
	//	[	リソースデータ	]
	////////////////////////////////////////////////////
	private int m_GetItemID			= 0;						//	シートから持ってくるNextItemがこれによって変わる
	private System.Collections.Generic.List<int> m_RewardHandle
		= new System.Collections.Generic.List<int>();	//	アイコンハンドラ
	/// -------------------------------------------------

	/////////////////////////////////////////////////////
	//	[	ローカル変数	]
	////////////////////////////////////////////////////
	private int m_State = 0;								//	ステートマシン
	private stEventResultParameter m_EventResultParameter;	//	Setupした構造体を保持しておく
	/// --------------------------------------------------

	////////////////////////////////////////////////////
	//	[	処理関数群		]
	///////////////////////////////////////////////////
	/*
	//	初期実行関数
	//	-----	引数	-----	//
	//	stEventResultParameter	a_Param	リザルトのパラメータ
	//	-----	返し	-----	//
	//	true では問題なし
	*/
	public	bool	StartFunc( stEventResultParameter a_Param )
	{
		// The state is set first so the next Update starts with the icon setup.
		m_State = (int)eSTATE.eICON_SETUP;

		m_EventResultParameter		= a_Param;

		m_ResultUpWindow.Setup();

		CMstEventReward l_Conv = CTableManager.Instance.m_MstEventReward;
		//  イベントＩＤ
		int l_nID = CParamManager.Instance.m_EventParam.m_SelectMstEventID;

		//  次に取得できる報酬の検索条件の決定
		m_SearchPointStart = m_EventResultParameter.m_TotalPoint - m_EventResultParameter.m_GetPoint - m_EventResultParameter.m_CosPoint;
		// The search window covers the points earned by this live. With total 500, get 120 and
		// costume 30, it runs from 350 to 500.
		m_SearchPointEnd = m_EventResultParameter.m_TotalPoint;

		CAsLiveGetItem l_Item;

		//  次に取得できる報酬の情報を取ってくる
		CMstEventReward.CMstEventRewardData l_Data = null;

		//  今回貰った報酬の情報から該当する報酬を　”ポイントsearch範囲内から”　検索
		if ( m_EventResultParameter.m_NowReward != null )
		{
			// If rewards were earned, look for the first one inside that window. Otherwise look
			// for the next reward from the current total upward, passing -1 as the upper bound.
			l_Item = m_EventResultParameter.m_NowReward[ m_GetItemCount ];
			l_Data = l_Conv.GetData(l_nID, l_Item.mst_reward_type_id, l_Item.obj_id, m_SearchPointStart, m_SearchPointEnd);
		}
		else
		{
			l_Item = m_EventResultParameter.m_NextReward[ m_GetItemCount ];
			l_Data = l_Conv.GetData(l_nID, l_Item.mst_reward_type_id, l_Item.obj_id, m_SearchPointEnd, -1);
		}

		//  取得できない場合
		//  今回貰った報酬を検索開始位置を外して探す
		if ( l_Data == null )
		{
			// If the windowed search finds nothing, it is retried with the lower bound set to -1.
			m_SearchPointStart = -1;
			l_Data = l_Conv.GetData ( l_nID, l_Item.mst_reward_type_id, l_Item.obj_id, m_SearchPointStart, m_SearchPointEnd );
		}


		// The next search begins one point above the matched reward.
		m_SearchPointStart = l_Data.point + 1;

		m_GetItemID = l_Data.id;

		m_NextItemName.text = l_Data.name;


		//アニメーションように保持しておく
		m_CalcGetPoint				= m_EventResultParameter.m_GetPoint;	
		m_CalcCosPoint				= m_EventResultParameter.m_CosPoint;	
		// The distance is the reward's point value minus the total before this live. A reward at
		// 400 with a start of 350 shows 50.
		m_CalcNextItemPoint			= l_Data.point - (m_EventResultParameter.m_TotalPoint - m_EventResultParameter.m_GetPoint - m_EventResultParameter.m_CosPoint );

		//初期描画
		m_GetPoint.text				= m_CalcGetPoint.ToString();
		m_CosPoint.text				= m_CalcCosPoint.ToString();
		m_NextItemPoint.text		= m_CalcNextItemPoint.ToString();

		// The costume bonus drains in about 30 frames: 95 points give a step of 3, and anything
		// under 30 gives the minimum of 1.
		m_CalcPoint					= m_CalcCosPoint / 30;
		if( m_CalcPoint < 1 )
		{
			m_CalcPoint				= 1;
		}
		return true;
	}

	/*
	//	Iconセットアップ関数
	//	-----	引数	-----	//
	//	CAsLiveGetItem	a_Param	GetItemクラス構造体
	*/
	public	void	IconSetup( CAsLiveGetItem a_Item )
	{
		//	設定用構造体にぶちこむ
		CIconBase.stCreateIconData l_data = new CIconBase.stCreateIconData();
		// Every field, including the wear lookup, is filled whatever the type. The one struct then
		// goes to whichever icon the switch enables.
		l_data.mst_reward_type_id		= a_Item.mst_reward_type_id;
		l_data.mst_wear_color_id		= a_Item.mst_wear_color_id;
		l_data.mst_wear_data			= CTableManager.Instance.m_MstWear.GetMstWearData( a_Item.obj_id );
		l_data.obj_id					= a_Item.obj_id;
		l_data.num						= a_Item.num;
		l_data.resource_id				= a_Item.resource_id;
		l_data.sprite_name				= a_Item.sprite_name;

		//	違えるパターンだった場合にアクティブライズ
		switch( a_Item.mst_reward_production_type_id )
		{
			// Each case shows one of the four fixed icons and hides the rest. Types 8 and 9 share
			// the item icon, and an unknown type leaves all four as they were.
			case 3:		//	COIN判定

					m_IconCoin.gameObject.SetActive( true );
					m_IconItem.gameObject.SetActive( false );
					m_IconCostume.gameObject.SetActive( false );
					m_IconCosExpItem.gameObject.SetActive( false );

					m_IconCoin.Create( l_data );

					break;	

			case 8:
			case 9:		//	アイテム判定


					m_IconCoin.gameObject.SetActive( false );
					m_IconItem.gameObject.SetActive( true );
					m_IconCostume.gameObject.SetActive( false );
					m_IconCosExpItem.gameObject.SetActive( false );

					m_IconItem.Create( l_data );
					break;

			case 2:	//	Costume判定

					m_IconCoin.gameObject.SetActive( false );
					m_IconItem.gameObject.SetActive( false );
					m_IconCostume.gameObject.SetActive( true );
					m_IconCosExpItem.gameObject.SetActive( false );

					m_IconCostume.Create( l_data );
					break;

			case 1:	//	CostumeStrengthening	衣装限界突破用アイテム

					m_IconCoin.gameObject.SetActive( false );
					m_IconItem.gameObject.SetActive( false );
					m_IconCostume.gameObject.SetActive( false );
					m_IconCosExpItem.gameObject.SetActive( true );

					m_IconCosExpItem.Create( l_data );
					break;

			default:
					break;
		}
	}


	//	終了判定関数
	public	bool	IsEndFunc()
	{
		if( m_State == (int)eSTATE.eEND )
		{
			return true;
		}
		return false;
	}
	/// ---------------------------------------------	///
	
	
	
	////////////////////////////////////////////////////
	//	[	MonoBehaviour	]
	///////////////////////////////////////////////////
	/*
	// Update is called once per frame
	*/
	void Update ()
	{
		switch( m_State )
		{
			case (int)eSTATE.eSTART:		//	開始

				break;

			case (int)eSTATE.eICON_SETUP:	//	アイコンセットアップ

				//	今回もらった　または　次回貰えるのをアイコンに入れる
				if( m_EventResultParameter.m_NowReward != null )
				{
					// Only the first reward is shown here. Later ones are put on the icon by the
					// popup step as each popup closes.
					IconSetup( m_EventResultParameter.m_NowReward[ 0 ] );
				}
				else
				{
					IconSetup( m_EventResultParameter.m_NextReward[ 0 ] );
				}

				//	ステート進める
				m_State++;
				break;

			case (int)eSTATE.ePOINT_ANIM:	//	アニメーション
				// Once the costume bonus has fully moved into the get points, the step is
				// recomputed from the new get total; 300 points give 10 per frame.
				if( this.PointAnimation() )
				{
					//次の報酬までのアニメーション速度を現在の獲得ポイントから決める
					m_CalcPoint				= m_CalcGetPoint / 30;
					if( m_CalcPoint < 1 )
					{
						m_CalcPoint			= 1;
					}

					m_State++;
				}
				break;

			//	報酬もらえるポイントとアニメーション
			case (int)eSTATE.eREWORD_POINT_ANIM:
				// True means the get points are used up. Setting eEND here replaces ePOPUP even
				// when RewordPointAnimation set it in the same frame.
				if( this.RewordPointAnimation() )
				{
					//ステートをすすめる	
					m_State = (int)eSTATE.eEND;
				}
				break;

			//	報酬ポップアップ
			case (int)eSTATE.ePOPUP:

				//	この更新関数をまわしてポップアップの終了を判定
				if( m_RewordPopup.isEnd() )
				{
					//ポイントアニメーション
					m_State = (int)eSTATE.eREWORD_POINT_ANIM;

					//報酬を獲得した数とる
					m_GetItemCount++;

					// After the popup closes, the target moves to the next earned reward, or to
					// NextReward[0] once all earned rewards have been shown. The distance and name
					// are then refreshed and draining resumes.
					CMstEventReward l_Conv = CTableManager.Instance.m_MstEventReward;
					//  次に取得できる報酬の情報
					CMstEventReward.CMstEventRewardData l_Data;
					//イベントＩＤ
					int l_nID = CParamManager.Instance.m_EventParam.m_SelectMstEventID;

					CAsLiveGetItem l_Item;

					//	まだ報酬あったら範囲決めて報酬検索
					if( m_EventResultParameter.m_NowReward != null )
					{
						if( m_EventResultParameter.m_NowReward.Length > m_GetItemCount )
						{
							l_Item = m_EventResultParameter.m_NowReward[ m_GetItemCount ];
							l_Data = l_Conv.GetData ( l_nID, l_Item.mst_reward_type_id, l_Item.obj_id, m_SearchPointStart, m_SearchPointEnd );
						}
						else
						{
							l_Item = m_EventResultParameter.m_NextReward[ 0 ];
							l_Data = l_Conv.GetData ( l_nID, l_Item.mst_reward_type_id, l_Item.obj_id, m_SearchPointEnd, -1 );
						}
					}
					else
					{
						l_Item = m_EventResultParameter.m_NextReward[ 0 ];
						l_Data = l_Conv.GetData ( l_nID, l_Item.mst_reward_type_id, l_Item.obj_id, m_SearchPointEnd, -1 );
					}

					// 次の報酬までの距離 = 次の報酬の　->　point
					//                      今回取得した報酬の　-> point
					m_CalcNextItemPoint = l_Data.point - l_Conv.GetData ( l_nID, m_GetItemID ).point;
					//  次に取得する報酬のポイントから検索を開始する
					m_SearchPointStart = l_Data.point + 1;


					// This is replaced only after the distance above is taken, because that lookup
					// needs the id of the reward just shown. With the next reward at 600 and the
					// shown one at 400, the distance is 200.
					m_GetItemID = l_Data.id;

					m_NextItemName.text = l_Data.name;

					//	アイコンセットアップ
					IconSetup( l_Item );
				}
				break;

			//	終わり
			case (int)eSTATE.eEND:
				break;
		}
	}
	/// ------------------------------------------	///



	////////////////////////////////////////////////////
	//	[	ローカル関数群	]
	///////////////////////////////////////////////////

	/*
	//	報酬もらえるポイントとアニメーション
	//	-----	引数	-----	//
	//	無し
	//	-----	返し	-----	//
	//	true アニメーション終了
	//	false アニメーションまだ
	*/
	private bool	RewordPointAnimation()
	{
		// Each frame takes up to m_CalcPoint off both the get points and the distance, stopping
		// early at whichever runs out first.
		bool l_bStop = false;

		int l_AnimeCountMin = 0;
		l_AnimeCountMin += m_CalcPoint;

		//どっちかが減らし終わったら止める
		if( m_CalcNextItemPoint <= l_AnimeCountMin && m_CalcNextItemPoint <= m_CalcGetPoint )
		{
			// If the distance fits in this step and the get points can cover it, the step shrinks
			// to exactly the distance and the popup opens for the reward at m_GetItemCount.
			// Example: step 10, distance 5 and get 80 end at distance 0 and get 75.
			l_AnimeCountMin = m_CalcNextItemPoint;
			m_State			= (int)eSTATE.ePOPUP;
		
			//ここでポップアップのセットアップする
			m_RewordPopup.gameObject.SetActive( true );
			//もらったアイテムの表示
			m_RewordPopup.ItemSet( m_EventResultParameter.m_NowReward[ m_GetItemCount ], m_GetItemID );
			//アニメーションモードに移行
			m_RewordPopup.PlayAnimation( true );
		}

		//獲得ポイントが少なかったらそっちに合わせる感じにする
		if( m_CalcGetPoint <= l_AnimeCountMin )
		{
			// If the get points run out first, only what is left is taken and true is returned.
			// Step 10, distance 25 and get 7 leave the distance at 18.
			l_AnimeCountMin 			= m_CalcGetPoint;

			//シーケンス回りを終わらせる感じのフラグ
			l_bStop						= true;
		}

		//同時に引いてねん
		m_CalcNextItemPoint			-= l_AnimeCountMin;
		m_CalcGetPoint				-= l_AnimeCountMin;

		
		//表示をアップデート
		m_NextItemPoint.text		= m_CalcNextItemPoint.ToString();

		return l_bStop;
	}

	/*
	//	ポイントアニメーション
	//	-----	引数	-----	//
	//	無し
	//	-----	返し	-----	//
	//	true アニメーション終了
	//	false アニメーションまだ
	*/
	private bool	PointAnimation()
	{
		bool l_bStop = false;
		int l_AnimeCountMin = 0;

		l_AnimeCountMin		+= m_CalcPoint;
		// The step is clamped to the remaining costume points, so the counter lands on exactly 0
		// on the frame that reports done.
		if( m_CalcCosPoint <= l_AnimeCountMin )
		{
			l_AnimeCountMin		= m_CalcCosPoint;
			l_bStop				= true;
		}
		//リザルトの値もアニメーションで減らした分増やしておく
		m_CalcGetPoint		+= l_AnimeCountMin;
		// Equal amounts leave the costume total and join the get total, so the sum of the two
		// labels stays fixed.
		m_CalcCosPoint		-= l_AnimeCountMin;

		//表示をアップデート
		m_CosPoint.text		= m_CalcCosPoint.ToString();
		m_GetPoint.text		= m_CalcGetPoint.ToString();

		return l_bStop;
	}

	/// --------------------------------------------	///
}
