/*
 * Runs the login bonus presentation as a per-frame state machine. Play arms it, a network request
 * fetches the bonus data, and then the wear table, render texture and character model are prepared
 * and the reward atlases load. One panel per bonus entry then plays in turn, each step advancing
 * m_Progress only when its wait is over. Nothing advances while CLoginBonusNetwork reports a
 * request in flight. A render-texture fade brackets the panels, and LateUpdate ends it.
 */
using System.Collections.Generic;
using UnityEngine;

public class  CLoginBonus : MonoBehaviour
{
	public CLoginBonusPanel m_Base;
	public CLoginBonusBlack m_Black;
	public GameObject       m_CtrlMask;
	public GameObject       m_AttachRoot;

	public GameObject m_Model;
	public CLoginBonusChara m_Chara;
	public CRenderTexture m_RenderTexture;
	private enum ePROG
	{
		eINIT = 0,
		eSTART,
		eTABLE,		//テーブルリクエスト
		eCREATE,		//生成
		eCHARA,		//キャラ作成
		eRESOURCE,		//リソース
		ePLAY,			//再生
		ePLAY_WAIT,		//再生待ち
		eEND,			//終ワり
		eMAX
	};
	
	/// <summary>
	/// One panel per bonus entry, played in index order via m_iNowPanel.
	/// </summary>
	private List<CLoginBonusPanel> m_Panel = new List<CLoginBonusPanel>();
		
	private ePROG	m_Progress;
	
	private int		m_iNowPanel;

	/// <summary>
	/// Set by StartRenderTex and cleared by UpdateRenderTex once the fade stops; eEND waits for it
	/// to be false.
	/// </summary>
	private bool m_bRenderingStart;
	/// <summary>
	/// Model layer saved before SetRenderObject so UpdateRenderTex can restore it.
	/// </summary>
	private int m_iBackupLayerNum;

	//---------------------------------------
	//ロード項目
	
	private int m_iLoadProgress;
	private int m_iLoadOffset;
	private List<int> m_iLoadID = new List<int>();
	
	private List <UIAtlas> m_ThumAtlas = new List<UIAtlas>();			//アトラスリスト
	private List <int>	   m_ThumAtlasNum = new List <int>();			//アトラスリスト (asset_numberで一致する順になっている）
	
	//---------------------------------------
	
	void Start()                             
	{                                        
		m_Panel.Clear();                     
		                                     
		m_iLoadID.Clear();                   
		m_ThumAtlas.Clear();                 
		
		m_ThumAtlasNum.Clear();

		m_Progress        = ePROG.eINIT;
		
		m_iNowPanel = 0;

		m_bRenderingStart = false;
		m_iBackupLayerNum = 0;
		m_iLoadProgress = 0;
		m_iLoadOffset   = 0;
	}

	void Update()
	{
		//リクエスト中進めない
		if( GetComponent<CLoginBonusNetwork>().isRequest() == true )
		{
			return ;
		}

		//進行
		switch( m_Progress )
		{
		case ePROG.eINIT:
			break;
		case ePROG.eSTART:
			GetComponent<CLoginBonusNetwork>().Request(0);
			m_Progress++;
			break;
		// Progress is advanced with ++, so the enum order is the run order: after eTABLE comes
		// eCREATE, then eCHARA.
		case ePROG.eTABLE:
				// With no bonus entries the mask is dropped and the machine returns to idle, so no
				// table, model or panel is created.
				if( CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetLoginBonusDataMax() == 0 )
				{
					//一つもないんならこのまま終了
					m_CtrlMask.SetActive(false);
					m_Progress = ePROG.eINIT;
					break;
				}

				//テーブル取る
				CMonoSingleton<CRenderTexFadeManager>.Instance.m_RenderCamera = m_RenderTexture.m_RenderCamera;
				CMonoSingleton< CTableManager >.Instance.LoadRequest(CTableManager.eTABLE_TYPE.eMST_WEAR);	//装備
				m_Progress++;
			break;
		// Reached straight after eTABLE: it waits for the table load and the render texture, then
		// requests the character model.
		case ePROG.eCREATE:
				//テーブル読み終わり
				if( CMonoSingleton<CTableManager>.Instance.isLoad() == true )
				{
					break;
				}


				// Retried every frame until it reports true, so the character load starts only
				// once the screen-sized texture exists.
				if( CMonoSingleton<CRenderTexFadeManager>.Instance.CreateRenderTex(Screen.width, Screen.height) == false )
				{
					//作成終わってない
					break;
				}
				
				//キャラ生成
				m_Chara.LoadRequest();
				m_Progress++;
			break;
		// Reached after eCREATE has called LoadRequest, so it waits until the character load
		// finishes.
		case ePROG.eCHARA:
			if(m_Chara.IsLoad() == true)
			{
				break;
			}
			
			m_Progress++;
			break;
		// LoadResource does one step per frame and returns true only after every atlas has loaded,
		// so CreatePanel sees complete, index-aligned atlas lists.
		case ePROG.eRESOURCE:
			//ロード項目
			if( LoadResource() == false )
			{
				break;
			}

			//生成！
			CreatePanel();
			m_Progress++;
			break;
		case ePROG.ePLAY:
			// Only the first panel starts the fade: ToInt32(false) is 0, which StartRenderTex
			// treats as fade in, over 0.5 seconds.
			if( m_iNowPanel == 0 )
			{
				StartRenderTex(System.Convert.ToInt32(false), 0.5f);
			}
			m_CtrlMask.SetActive(false);
			m_Panel[m_iNowPanel].Play();
			m_Black.PlayAnimation(true);
			m_Progress++;
			break;
		case ePROG.ePLAY_WAIT:
			//終ワルのを待つ！
			if( m_Panel[m_iNowPanel].IsPlay() == true )
			{
				//まだだ！
				break;
			}
		
			//次のパネルへ
			m_iNowPanel++;
			
			//パネルがあるなら再び再生へ
			if( m_Panel.Count > m_iNowPanel )
			{
				// With 3 panels, indexes 0 and 1 loop back here to ePLAY and index 2 falls through
				// to the fade out.
				m_Progress = ePROG.ePLAY;
				break;
			}
			
			// ToInt32(true) is 1, so this fades out over 0.2 seconds while the black overlay plays
			// its out animation.
			StartRenderTex(System.Convert.ToInt32(true), 0.2f);
			m_Black.PlayAnimation(false);
			//次の項目、おわり
			m_Progress++;
			break;
		case ePROG.eEND:
			//黒消すの待ち
			if( IsEndAnimation() == false )
			{
				break;
			}

			// The fade ends in LateUpdate, so release waits for UpdateRenderTex to clear this
			// flag.
			if( m_bRenderingStart == true)
			{
				break;
			}

			ReleasePanel();
			ReleaseResource();
			m_Chara.Release();

			m_Progress= ePROG.eINIT;
			break;
		}
	}
	
	private void LateUpdate()
	{
		UpdateRenderTex();
	}

	/// <summary>
	/// Ignored unless idle, so calls during a run do not restart it.
	/// </summary>
	public void Play()
	{
		//再生中なら抜ける
		if( m_Progress != ePROG.eINIT )
		{
			return;
		}
		
		m_CtrlMask.SetActive(true);
		m_Progress = ePROG.eSTART;
	}
	
	public bool IsPlay()
	{
		return !(m_Progress == ePROG.eINIT);
	}
	
	/// <summary>
	/// One step per call, chosen by m_iLoadProgress: 0 collects distinct nonzero resource_id
	/// values, 1 starts a load, 2 polls it and loops back to 1 or moves on, and 3 resets to 0 and
	/// reports done. For resource_ids 5, 5, 0, 7 it loads 5 then 7, keeping m_ThumAtlas aligned
	/// with m_ThumAtlasNum. With nothing to load, it returns true at step 0 and stays there.
	/// </summary>
	private bool LoadResource()
	{
		CResourceManager Resource = CMonoSingleton<CResourceManager>.Instance;
		
		bool bFound = false;
		int  i;
		
		int LoadID = 0;
		
		switch(m_iLoadProgress)
		{
		case 0:
			
			m_iLoadOffset = 0;
			m_iLoadID.Clear();

			m_ThumAtlas.Clear();
			m_ThumAtlasNum.Clear();
			
			//重複しないアトラス作る
			for( i = 0 ; i < CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetLoginBonusDataMax() ; i++	)
			{
				//reward_idと、アトラスのidが異なるので
				bFound = true;
				
				for( int j = 0 ; j < m_ThumAtlasNum.Count ; j++ )
				{
					if( CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetLoginBonusData(i).resource_id == m_ThumAtlasNum[j] )
					{
						bFound = false;
						break;
					}
				}
				
				if( bFound == true && CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetLoginBonusData(i).resource_id != 0 )
				{
					m_ThumAtlasNum.Add( CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetLoginBonusData(i).resource_id );
				}
			}
			
			//読み込みが０だったらすぐに終わり
			if( m_ThumAtlasNum.Count == 0 )
			{
				return true;
			}
			
			m_iLoadProgress++;
			break;
			
		case 1:
			LoadID = Resource.Load((int)CDefine.FILE_CATEGORY.k2D,m_ThumAtlasNum[m_iLoadOffset]);
			
			m_iLoadID.Add(LoadID);
			
			m_iLoadProgress++;
			break;
			
		case 2:
			if(Resource.IsLoadEnd(m_iLoadID[m_iLoadOffset])	   )
			{
				GameObject Obj = Resource.GetData(m_iLoadID[m_iLoadOffset]) as GameObject;
				m_ThumAtlas.Add(Obj.GetComponent<UIAtlas>());
				
				m_iLoadOffset++;
				
				if(m_iLoadOffset < (m_ThumAtlasNum.Count))
				{
					m_iLoadProgress = 1;
				}
				else
				{
					m_iLoadProgress++;
				}
			}
			break;
			
		case 3:
			m_iLoadProgress = 0;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// m_iLoadID itself is cleared at the next LoadResource step 0.
	/// </summary>
	private void ReleaseResource()
	{
		CResourceManager Resource = CMonoSingleton<CResourceManager>.Instance;
		
		for( int i = 0 ; i < m_iLoadID.Count ; i++	)
		{
			Resource.Unload(m_iLoadID[i]);
		}
	}
	
	/// <summary>
	/// Destroys any leftover panels, then clones m_Base once per bonus entry under m_AttachRoot at
	/// zero local position and unit scale.
	/// </summary>
	private void CreatePanel()
	{
		if( m_Panel.Count > 0 )
		{
			for( int i = 0 ; i < m_Panel.Count ; i++ )
			{
				DestroyImmediate(m_Panel[i].gameObject);
			}
			
			m_Panel.Clear();
		}
		
		CLoginBonusPanel Panel;
		CLoginParam LoginParam = CMonoSingleton<CParamManager>.Instance.m_LoginParam;
		
		for( int i = 0 ; i < LoginParam.GetLoginBonusDataMax() ; i++ )
		{
			Panel = Instantiate(m_Base) as CLoginBonusPanel;
			Panel.gameObject.SetActive(true);
			Panel.transform.parent = m_AttachRoot.transform;

			Panel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			Panel.transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);
			
			Panel.Setup(LoginParam.GetLoginBonusData(i), m_ThumAtlas, m_ThumAtlasNum);
			
			m_Panel.Add(Panel);
		}
	}
	
	/// <summary>
	/// Resetting m_iNowPanel to 0 lets the next run's first panel fade in again.
	/// </summary>
	private void ReleasePanel()
	{
		for( int i = 0 ; i < m_Panel.Count ; i++ )
		{
			DestroyImmediate(m_Panel[i].gameObject);
		}
		
		m_Panel.Clear();
		
		m_iNowPanel = 0;
	}
	
	/// <summary>
	/// With no panels, this depends on the black overlay alone.
	/// </summary>
	public bool IsEndAnimation()
	{
		if( m_Black.IsEndAnimation() == false )
		{
			return false;
		}

		for( int i = 0 ; i < m_Panel.Count ; i++ )
		{
			if( m_Panel[i].IsEndAnimation() == false )
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Value 0 fades in; any other value fades out. It raises the fade camera depth to 100, renders
	/// m_Model into the texture, and shows the model only in the fade-in state.
	/// </summary>
	public void StartRenderTex(int a_iFadeInOutNum, float a_fFadeTime)
	{
		CRenderTexFadeManager manager = CMonoSingleton<CRenderTexFadeManager>.Instance;
		
		CMonoSingleton<CRenderTexFadeManager>.Instance.SetCameraDepth(100);
		
		if (a_iFadeInOutNum == 0)
		{
			manager.FadeIn(a_fFadeTime, 0);
		}
		else
		{
			manager.FadeOut(a_fFadeTime, 0);
		}
		m_RenderTexture.StartRendering();
		
		m_iBackupLayerNum = m_Model.layer;
		m_RenderTexture.SetRenderObject(m_Model);
		
		if (manager.m_eRenderTexState == CRenderTexFadeManager.eRENDER_TEX_STATE.eRENDER_TEX_FADE_IN )
		{
			m_Model.SetActive(true);
		}
		manager.gameObject.SetActive(true);
		
		m_bRenderingStart = true;
	}
	
	/// <summary>
	/// Once the manager stops fading, this drops the depth to 0, stops rendering, restores the
	/// model layer, hides the model after a fade out and resets the state to none.
	/// </summary>
	private void UpdateRenderTex()
	{
		if(m_bRenderingStart == false)
		{
			return;
		}
		CRenderTexFadeManager manager = CMonoSingleton<CRenderTexFadeManager>.Instance;
		//フェード中じゃなかったら終わらせる
		if (manager.IsFade() == false)
		{
			CMonoSingleton<CRenderTexFadeManager>.Instance.SetCameraDepth(0);
			
			m_RenderTexture.EndRendering();
			manager.gameObject.SetActive(false);
			
			m_bRenderingStart = false;
			
			m_Model.SetLayer(m_iBackupLayerNum, true);
			
			if (manager.m_eRenderTexState == CRenderTexFadeManager.eRENDER_TEX_STATE.eRENDER_TEX_FADE_OUT)
			{
				m_Model.SetActive( false );
			}

			manager.m_eRenderTexState = CRenderTexFadeManager.eRENDER_TEX_STATE.eRENDER_TEX_FADE_NONE;
		}

	}
}
