/*
 * Drives blend-shape morphs on a model's skinned meshes from packed morph data loaded through
 * CResourceManager. Subclasses fill m_skinNode in Setup. LoadMorph then binds the named renderers,
 * requests the data and snapshots the current weights as defaults. Update polls the load and, once
 * the data is in, runs CalcMorph every frame. Set and Reset only record a transition, which
 * CalcMorph blends linearly; weight indices are flattened across nodes in m_skinNode order and use
 * a 0..1 scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMorphBase
{
	protected TextAsset				m_Data;					//!< ロードモーフデータ
	protected float[]				m_Default;				//!< 初期値
	protected GameObject			m_TargetObj;			//!< 適用モデル
	protected int					m_State;				//!< モーフステート
	protected int					m_MorphID;				//!< モーフデータID
	protected int[]					m_PackID;				//!< モーフパックID
	protected string[]				m_skinNode;				//!< 操作対象のスキンノードリスト
	protected List<SkinnedMeshRenderer>	m_skinnedList = new List<SkinnedMeshRenderer>();	//!< メッシュレンダラー
	protected int					m_MorphLoadIndex = -1;	//!< ロードインデックス
	/// <summary>
	/// m_bForced keeps CalcMorph writing the end weights every frame after the blend finishes,
	/// while m_isTrans is true only during the blend; both weight arrays use flattened key indices.
	/// </summary>
	protected struct stTransitionInfo						//!< 状態遷移情報
	{
		public bool m_bForced; 
		public bool m_isTrans;
		public float m_time;
		public float m_totalTime;
		public float[] m_startWeight;
		public float[] m_endWeight;
	}
	protected stTransitionInfo		m_transitionInfo = new stTransitionInfo();

	// コンストラクタ
	public CMorphBase()
	{
	}

	// セットアップ
	public virtual void Setup()
	{
	}
	
	// 解放
	public virtual bool Release()
	{
		Reset( 0.0f );
		// -1 means no load was requested, so there is nothing to unload.
		if( m_MorphLoadIndex != -1 )
		{
			CResourceManager mng = CResourceManager.Instance;
			mng.Unload( m_MorphLoadIndex );
		}
		m_PackID = null;
		
		return (true);
	}
	
	// モーフの読み込み
	public virtual void LoadMorph( GameObject a_Obj, int a_ID )
	{
		// State 1 makes Update poll the resource manager until the data is ready.
		m_State = 1;
		m_TargetObj = a_Obj;
		m_MorphID = a_ID;
		SetupSkinnedMeshRenderer();
		CResourceManager mng = CResourceManager.Instance;
		m_MorphLoadIndex = mng.Load( (int)CDefine.FILE_CATEGORY.kMORPH, m_MorphID );
		// Defaults are read from the meshes' current weights, not from the loaded data, so they
		// can be captured before loading ends.
		SaveDefault();
	}
	
	// 更新
	public void Update()
	{
		CResourceManager mng = CResourceManager.Instance;
		switch( m_State )
		{
		case 0: // 初期化
			break;
		case 1: // 読み込み
			if( mng.IsLoadEnd( m_MorphLoadIndex) )
			{
				m_Data = mng.GetData( m_MorphLoadIndex ) as TextAsset;
				m_State++;
			}
			break;
		case 2: // 更新
			CalcMorph( Time.deltaTime );
			break;
		}
	}
	
	// ロード終了したか
	public bool IsLoadEnd()
	{
		if( m_State == 0 || m_State >= 2 ) {
			return true;
		}
		return false;
	}
	
	//遷移計算
	protected virtual bool CalcMorph( float a_fDeltaTime )
	{
		bool retBool = false;
		
		// A forced transition stays active after completion: with m_time at or past m_totalTime
		// the rate is 1 and the end weights are rewritten each frame.
		if( m_transitionInfo.m_isTrans || m_transitionInfo.m_bForced )
		{
			float rate = 0.0f;
			if( m_transitionInfo.m_totalTime == 0.0f || m_transitionInfo.m_time >= m_transitionInfo.m_totalTime ) {
				rate = 1.0f;
				m_transitionInfo.m_isTrans = false;
			} else {
				// Rate is taken before time advances, so the first frame applies rate 0; e.g.
				// totalTime 0.5 with 0.1 s frames gives roughly 0, 0.2, 0.4, 0.6, 0.8, then 1.
				rate = m_transitionInfo.m_time / m_transitionInfo.m_totalTime;
				m_transitionInfo.m_time += a_fDeltaTime;
			}

			//値の計算
			for( int i = 0; i < m_transitionInfo.m_endWeight.Length; i++ )
			{
				// Negative end weights mark neutral keys from Set, and those keys are left as they
				// are.
				if( m_transitionInfo.m_endWeight[i] < 0.0f ){ continue; }
				
				float calcWeight = ( 1.0f - rate ) * m_transitionInfo.m_startWeight[ i ] + m_transitionInfo.m_endWeight[ i ] * rate;
				SetWeight( i, calcWeight );
				retBool = true;
			}
		}
		
		return retBool;
	}

	//! スキンメッシュとメッシュレンダラーのセットアップ
	protected void SetupSkinnedMeshRenderer()
	{
		m_skinnedList.Clear();
		
		// m_skinNode must already be filled by Setup, because foreach over a null array throws.
		foreach( string nodeName in m_skinNode )
		{
			GameObject nodeObj = m_TargetObj.FindDeep( nodeName, true );
			if(nodeObj != null)
			{
				SkinnedMeshRenderer sk = nodeObj.GetComponent<SkinnedMeshRenderer>();
				m_skinnedList.Add( sk );
			}
		}
	}

	//! スキンメッシュレンダラーゲッター
	protected SkinnedMeshRenderer GetSkinnedMeshRenderer( int a_nodeIndex )
	{
		SkinnedMeshRenderer retSkinnedMeshRenderer = null;
		
		if( m_TargetObj != null
		&& m_skinnedList != null
		&& a_nodeIndex < m_skinnedList.Count )
		{
			retSkinnedMeshRenderer = m_skinnedList[ a_nodeIndex ];
		}
		
		return retSkinnedMeshRenderer;
	}

	//! ブレンドシェイプキー数ゲッター
	protected int GetBlendShapeCnt( int a_nodeIndex )
	{
		int retBlendShapeCnt = 0;

		SkinnedMeshRenderer sk = GetSkinnedMeshRenderer( a_nodeIndex );
		if( sk != null ){
			retBlendShapeCnt = sk.sharedMesh.blendShapeCount;
		}

		return retBlendShapeCnt;
	}

	//! ブレンドシェイプキーのウェイトゲッター
	protected float GetWeight( int a_index )
	{
		float retWeight = 0.0f;

		SkinnedMeshRenderer sk = null;
		int blendSum = 0;
		if( m_skinNode != null ){
			// Maps a flattened index to a node and a local key: with node key counts 10 and 5,
			// index 12 lands in node 1 as key 2. An index past all keys leaves sk null and yields
			// 0.
			for( int i=0; i<m_skinNode.Length; ++i )
			{
				int cnt = GetBlendShapeCnt( i );
				if( a_index < blendSum + cnt )
				{
					sk = GetSkinnedMeshRenderer( i );
					a_index -= blendSum;
					break;
				}
				blendSum += cnt;
			}
		}
		if( sk != null )
		{
			retWeight = sk.GetBlendShapeWeight( a_index );
		}
		// Mesh weights run 0..100, and dividing gives the 0..1 scale the rest of the class uses.
		return retWeight / 100.0f;
	}

	//! ブレンドシェイプキーのウェイトセッター
	protected void SetWeight( int a_index, float a_weight )
	{
		SkinnedMeshRenderer sk = null;
		int blendSum = 0;
		if( m_skinNode != null ){
			for( int i=0; i<m_skinNode.Length; ++i )
			{
				int cnt = GetBlendShapeCnt( i );
				if( a_index < blendSum + cnt )
				{
					sk = GetSkinnedMeshRenderer( i );
					a_index -= blendSum;
					break;
				}
				blendSum += cnt;
			}
		}

		if( sk != null )
		{
			// Scaled back to the mesh's 0..100 range; indices past all keys are ignored.
			sk.SetBlendShapeWeight( a_index, a_weight * 100.0f );
		}
	}

	//! 初期値保存
	protected void SaveDefault()
	{
		int blendSum = GetBlendShapeSum();
		m_Default = new float[blendSum];
		for( int i=0; i<blendSum; ++i )
		{
			m_Default[ i ] = GetWeight( i );
		}
	}
	
	//! 初期値に戻す
	public bool Reset( float a_fTime = 0.0f )
	{
		if( m_Default == null ){ return false; }

		// The transition is not forced, so once the defaults are reached CalcMorph stops writing.
		SetTransitionInfo( m_Default, a_fTime, false );
		
		return true;
	}
	
	//! モーフ値を適用する
	public bool Set( int[] a_ID, float a_fTime = 0.0f )
	{
		// Requires the morph data to be loaded, that is, Update has reached state 2.
		if( m_Data == null || a_ID == null || a_ID.Length <= 0 ){ return false; }
		
		m_PackID = a_ID;
		int blendSum = GetBlendShapeSum();
		float[] weightArray = new float[ blendSum ];
		int cnt = 0;
		for( int i=0; i<m_PackID.Length; ++i ){
			if( m_PackID[i] > CMorphData.GetDataNum( m_Data.bytes ) ){ continue; }
			
			// Pack entry i drives node i, and cnt is the flattened offset of that node's first
			// key.
			int locBlendSum = GetBlendShapeCnt( i );
			
			if( m_PackID[i] <= 0 ) {
				//0ならニュートラル
				for( int c = cnt; c < cnt + locBlendSum; c++ )
				{
					// -1 marks the key as neutral, so CalcMorph leaves it untouched.
					weightArray[ c ] = -1.0f;
				}
			} else {
				//0以外なら値を適用
				int index = m_PackID[i] - 1;

				//遷移設定は後でまとめて行うためTemp配列に保存
				for( int c = cnt; c < cnt + locBlendSum; c++ )
				{
					// Pack IDs are 1-based, so ID 3 reads row 2 of the data.
					weightArray[ c ] = CMorphData.GetData( m_Data.bytes, index, c );
				}
			}
			cnt += locBlendSum;
		}
		
		//一括で遷移指示
		SetTransitionInfo( weightArray, a_fTime, true );
		return true;
	}
	
	//! モーフの遷移が終了したか
	public bool IsEnd()
	{
		return ( !m_transitionInfo.m_isTrans );
	}
	
	//! 割り当てられたパックIDゲッター
	public int[] GetPackID()
	{
		return m_PackID;
	}

	//! 適用オブジェクトのセッター
	public void SetTargetObj( GameObject a_Target )
	{
		m_TargetObj = a_Target;
		SetupSkinnedMeshRenderer();
	}

	//! 状態遷移情報の初期化
	protected void InitTransitionInfo()
	{
		m_transitionInfo.m_isTrans = false;
		m_transitionInfo.m_bForced = false;
		m_transitionInfo.m_time = 0.0f;
		m_transitionInfo.m_totalTime = 0.0f;
		m_transitionInfo.m_startWeight = null;
		m_transitionInfo.m_endWeight = null;
	}

	//! 状態遷移情報セッター
	protected void SetTransitionInfo( float[] a_weightArray, float a_fTime, bool a_bForce )
	{
		m_transitionInfo.m_isTrans = true;
		m_transitionInfo.m_bForced = a_bForce;
		m_transitionInfo.m_time = 0.0f;
		m_transitionInfo.m_totalTime = a_fTime;
		// Start weights are read from the meshes now, so a new Set during a blend starts from the
		// partly blended pose.
		m_transitionInfo.m_startWeight = new float[a_weightArray.Length];
		m_transitionInfo.m_endWeight = new float[a_weightArray.Length];
		for( int i = 0; i < a_weightArray.Length; i++ )
		{
			m_transitionInfo.m_startWeight[i] = GetWeight( i );
			m_transitionInfo.m_endWeight[i] = a_weightArray[i];
		}

		//時間0はすぐ反映
		if( a_fTime == 0.0f ) {
			// With zero time CalcMorph sees m_totalTime 0 and applies rate 1 at once.
			CalcMorph( 0.0f );
		}
	}

	//! 遷移スキップ
	public void SkipTransition()
	{
		if( !m_transitionInfo.m_isTrans ){ return; }

		//情報の更新開始
		m_transitionInfo.m_time = m_transitionInfo.m_totalTime;
		// Setting m_time equal to m_totalTime makes CalcMorph apply rate 1 and end the blend.
		CalcMorph( Time.deltaTime );
	}

	//! ブレンドシェイプキーの総数をもらう
	protected int GetBlendShapeSum()
	{
		int blendSum = 0;
		if( m_skinNode != null ){
			for( int i=0; i<m_skinNode.Length; ++i )
			{
				blendSum += GetBlendShapeCnt( i );
			}
		}

		return blendSum;
	}

	//! 名前でブレンドシェイプキーのインデックス取得
	public int GetBlendShapeIndexFromName( int a_nodeIndex, string a_name )
	{
		int index = -1;
		SkinnedMeshRenderer sk = null;
		if( m_skinNode != null ){
			int blendSum = 0;
			// Sums the key counts of earlier nodes to turn the local key index into a flattened
			// one; returns -1 when the name is not on that node.
			for( int i=0; i<a_nodeIndex; ++i )
			{
				blendSum += GetBlendShapeCnt( i );
			}
			sk = GetSkinnedMeshRenderer( a_nodeIndex );
			if( sk != null ){
				Mesh mesh = sk.sharedMesh;
				for( int j=0; j<GetBlendShapeCnt( a_nodeIndex ); ++j ){
					if( mesh.GetBlendShapeName( j ).Equals( a_name ) ){
						index = blendSum + j;
						break;
					}
				}
			}
		}
		return index;
	}
}
