/*
 * Loads an animator controller through CResourceManager, binds it to the target's Animator and
 * switches states by setting bool parameters. LoadMotion requests the data. Update waits for it,
 * runs Setup, which assigns the controller and pauses playback at speed 0, and from then on shapes
 * each layer-0 transition by driving Animator.speed. ChangeMotion sets every parameter to false,
 * sets the target bool and arms that blend.
 */
using UnityEngine;

public class CMotion
{
	private enum eUPDATE_STATE
	{
		eSTATE_NONE = 0,
		eSTATE_LOAD_START,
		eSTATE_UPDATE,
	}

	const float kDEFAULT_TOTALTIME = 0.5f;		//!< デフォルトのモーション遷移切り替え速度
	const float kDEFAULT_HALFTIME = 0.5f;		//!< デフォルトのモショーン遷移切り替え速度二次曲線と一次曲線の割合
	const float kDEFAULT_CENTERPOSITION = 0.5f;	//!< デフォルトのモーション遷移中央位置

	RuntimeAnimatorController	m_ctr;						//!< アニメ再生に使用
	Animator					m_anim;						//!< アニメーター本体
	GameObject					m_TargetObj;				//!< 適用モデル
	int							m_CtrID;					//!< モーションID
	int							m_State;					//!< ステート
	bool						m_isBlending;				//!< ブレンド中かどうか
	bool						m_isCalcBlend;				//!< ブレンド計算中かどうか
	float						m_fBlendTime;				//!< ブレンド時間
	int							m_MotLoadIndex = -1;		//!< ロード用インデックス
	
	float						m_fBlendTotalTime = kDEFAULT_TOTALTIME;		//!< モーション遷移切り替え速度
	float						m_fBlendHalfTime = kDEFAULT_HALFTIME;		//!< モショーン遷移切り替え速度二次曲線と一次曲線の割合
	float						m_fBlendCenterPosition = kDEFAULT_CENTERPOSITION;	//!< モーション遷移中央位置

	public CMotion()
	{}

	//! リソース破棄
	public bool Release()
	{
		// リソース破棄依頼
		CResourceManager mng = CResourceManager.Instance;
		if( m_MotLoadIndex != -1 ){
			mng.Unload( m_MotLoadIndex );
			// Reset so that a second Release does not unload again.
			m_MotLoadIndex = -1;
		}
		return (true);
	}

	//! リソース読み込み開始
	public void LoadMotion( GameObject a_Obj, int a_ID )
	{
		// ID 0 is rejected and leaves the state unchanged.
		if( a_ID == 0 ) {
			Debug.LogError("Error Set MotionID!! Obj:" + a_Obj.name + " MotionID:" + a_ID);
			return;
		}

		m_State = (int)eUPDATE_STATE.eSTATE_LOAD_START;
		m_TargetObj = a_Obj;
		m_CtrID = a_ID;
		// リソース読み込み開始
		CResourceManager mng = CResourceManager.Instance;
		m_MotLoadIndex = mng.Load( (int)CDefine.FILE_CATEGORY.kMOTION, m_CtrID );
	}

	//! 更新
	public void Update()
	{
		CResourceManager mng = CResourceManager.Instance;
		switch( m_State )
		{
		case (int)eUPDATE_STATE.eSTATE_NONE:
			break;
		case (int)eUPDATE_STATE.eSTATE_LOAD_START:
			if( mng.IsLoadEnd( m_MotLoadIndex) )
			{
				Setup();
				m_State++;
			}
			break;
		case (int)eUPDATE_STATE.eSTATE_UPDATE:
			if( m_anim == null ) {
				break;
			}
			//モーション遷移時間計算
			//@warning モーション毎の遷移時間もできるが「Any State -> Any State」条件でのみだそうなのでつかわねー
			//@warning 遷移開始のタイマー開始から以前動いていたモーションが動いていない区間が発生しないをチェック済み(モーショナー)
			if( m_isBlending )
			{
				if( m_anim.IsInTransition(0) )
				{
					// Set once the transition has begun, so a blend that has not started yet is
					// not taken as finished.
					m_isCalcBlend = true;
					m_fBlendTime += Time.deltaTime;
					AnimatorTransitionInfo info = m_anim.GetAnimatorTransitionInfo(0) ;
					float t = (m_fBlendTotalTime == 0.0f) ? 1.0f : m_fBlendTime / m_fBlendTotalTime;
					float angle;
					float sinCenterPosition;
					if(t <= m_fBlendHalfTime) {
						// Up to m_fBlendHalfTime the angle sweeps from -PI/2 to 0, so b rises from
						// 0 to m_fBlendCenterPosition; after that it sweeps from 0 to PI/2 and b
						// rises to 1. With the defaults, t 0.25 gives b about 0.146 and t 0.75
						// about 0.854.
						angle= -Mathf.PI/2 - (-Mathf.PI/2) * (t * (1/m_fBlendHalfTime));
						sinCenterPosition = m_fBlendCenterPosition;
					} else {
						angle= (Mathf.PI/2) * ((t-m_fBlendHalfTime) * (1/(1-m_fBlendHalfTime)));
						sinCenterPosition = 1.0f - m_fBlendCenterPosition;
					}
					float b;
					if(t >= 1.0f) {
						b = 1.0f;
					} else {
						b = Mathf.Sin( angle ) * sinCenterPosition + m_fBlendCenterPosition;
					}
					// Speed comes from the gap between the target b and the transition's current
					// normalized time, divided by the frame time, so a larger gap plays faster.
					m_anim.speed = (b - info.normalizedTime) / Time.deltaTime;
				}
				else if( m_isCalcBlend )
				{
					// The transition is over, so normal speed returns and blending stops.
					m_anim.speed = 1.0f;
					m_isBlending = false;
				}
			}
			break;
		}
	}

	//! ロード終了したか
	public bool IsLoadEnd()
	{
		if( m_State == (int)eUPDATE_STATE.eSTATE_NONE || m_State >= (int)eUPDATE_STATE.eSTATE_UPDATE ) {
			return true;
		}
		return false;
	}

	//! セットアップ
	private void Setup()
	{
		// ロード済みデータを参照
		CResourceManager mng = CResourceManager.Instance;
		m_ctr = mng.GetData( m_MotLoadIndex ) as RuntimeAnimatorController;
		if( m_ctr == null ){
			Debug.Log("Not Animation Clip.");
		}
		MotionControllerSetup();
		if( m_anim != null ) {
			// Playback stays paused until PlayMotion or a blend sets the speed.
			m_anim.speed = 0;
		}
	}

	//! 適用オブジェクトのセッター
	public void SetTargetObj( GameObject a_Target )
	{
		m_TargetObj = a_Target;
	}

	//! モーションコントローラのセットアップ
	public void MotionControllerSetup()
	{
		if( m_TargetObj == null )
		{
			Debug.LogError( "[MotionControllerSetup] m_TargetObj null Error" );
			return;
		}
		m_anim = m_TargetObj.GetComponent<Animator>();
		// The target must carry an Animator, because GetComponent returns null otherwise.
		m_anim.runtimeAnimatorController = m_ctr;
	}

	//! モーション変更
	public void ChangeMotion(string a_Name, float a_fTime = -1 )
	{
		if( m_anim == null ) {
			return;
		}
		//ブレンド中の時は遷移できない仕様
		if( m_anim.IsInTransition(0) )
		{
			return;
		}

		//同じモーションの時は遷移できない仕様
		if( m_anim.GetCurrentAnimatorStateInfo(0).IsName(a_Name) )
		{
			return ;
		}

		// モーションブレンド開始を予約
		AllSetBoolParameter( false );
		
		//モーション切り替え時「間」を指定できる
		//0秒切り替えは動きに敏感になり「歩きはじめ」「止まりはじめ」に間が空いてしまう恐れがあるのでデフォで少しあけとく
		if( a_fTime >= 0.0f )
		{
			// A negative time selects kDEFAULT_TOTALTIME (0.5 s); a time of 0 makes t and b equal
			// 1 at once.
			m_fBlendTotalTime = a_fTime;
		}
		else
		{
			m_fBlendTotalTime = kDEFAULT_TOTALTIME;
		}

		m_fBlendTime = 0.0f;
		m_isBlending = true;
		m_isCalcBlend = false;
		
		// Only the new state's bool is true, since all the others were cleared above.
		m_anim.SetBool(a_Name,true);
	}

	//! モーション変更
	public void ChangeMotion( int a_ParamIndex, float a_fTime = -1 )
	{
		if( m_anim == null ) {
			return;
		}
		if( m_anim.parameters != null && a_ParamIndex >= 0 && a_ParamIndex < m_anim.parameters.Length ) {
			// Indexes into Animator.parameters; indices out of range are ignored.
			ChangeMotion( m_anim.parameters[a_ParamIndex].name, a_fTime );
		}
	}

	//! モーション停止
	public void StopMotion()
	{
		if( m_anim == null ) {
			return;
		}
		m_anim.speed = 0.0f;
	}

	//! モーション再生
	public void PlayMotion()
	{
		if( m_anim == null ) {
			return;
		}
		m_anim.speed = 1.0f;
	}

	//! モーションスキップ
	public void SkipMotion( float a_fSkipNormalizedTime )
	{
		if( m_anim == null ) {
			return;
		}
		// ステート情報を取得
		AnimatorStateInfo info = m_anim.GetNextAnimatorStateInfo(0);
		// 再生時間からずらす
		m_anim.Play( info.shortNameHash, 0, a_fSkipNormalizedTime );
	}

	//! モーションスキップ　SkipMotionの再生時間指定版
	public void SkipMotionTime( float a_SkipTime )
	{
		float fSec = 0.0f;
		AnimatorStateInfo stateInfo = m_anim.GetCurrentAnimatorStateInfo( 0 );
		// Seconds divided by the current state's length give a normalized time, e.g. 1.5 s on a 3
		// s state gives 0.5, which SkipMotion then applies to the next state.
		fSec = a_SkipTime / stateInfo.length;
		SkipMotion( fSec );
	}
	

	//! モーションが終わったか
	public bool isMotionEnd( int a_iLoopNum = 1 )
	{
		if( m_anim == null ) {
			return true;
		}
		// Normalized time counts whole loops, so a_iLoopNum 2 ends once it reaches 2.0; having no
		// Animator counts as ended.
		if( m_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= ( 1 * a_iLoopNum ) )
		{
			return true;
		}

		return false;
	}

	//! すべてのモーションのBoolパラメーター値を与えられた値にセットする
	private void AllSetBoolParameter( bool a_bFlag )
	{
		if( m_anim == null || m_anim.parameters == null ) {
			return;
		}
		for( int i = 0; i < m_anim.parameters.Length; i++ )
		{
			// SetBool is issued for every parameter name, whatever its type.
			m_anim.SetBool( m_anim.parameters[i].name, a_bFlag );
		}
	}

	//! パラメータ名ゲッター
	public string GetParamName( int a_iNum )
	{
		return m_anim.parameters[a_iNum].name;
	}

	//! アニメーター取得
	public Animator GetAnimator()
	{
		return m_anim;
	}
}
