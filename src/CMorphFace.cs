/*
 * Facial morph with a blink layered on top of the base expression transition. Setup binds four
 * nodes (face, brows and two eyes), and Set sends one pack ID to all of them. After the base
 * CalcMorph, a one-key blink transition overrides node 0's blink key, unless one of the listed eye
 * expression keys is above zero. When eye deformation is enabled, its key is set to 1 on every
 * CalcMorph.
 */
using UnityEngine;

public class CMorphFace : CMorphBase
{
	public enum eSkinType		// モーフメッシュ
	{
		eST_FACE = 0,
		eST_MAYU,
		eST_EYE_L,
		eST_EYE_R,
		eST_MAX = 4
	};
	
	//! コンストラクタ
	public CMorphFace()
	{
	}

	//! セットアップ
	public override void Setup()
	{
		m_skinNode = new string[(int)eSkinType.eST_MAX];
		m_skinNode[(int)eSkinType.eST_FACE] = "FACE";
		m_skinNode[(int)eSkinType.eST_MAYU] = "MAYU";
		m_skinNode[(int)eSkinType.eST_EYE_L] = "l_eye";
		m_skinNode[(int)eSkinType.eST_EYE_R] = "r_eye";
	}
	
	//! 瞬き開始
	public void OpenEye(float a_fTime)
	{
		SetBlinkTransitionInfo(true, a_fTime);
	}

	//! 閉じる
	public void CloseEye(float a_fTime)
	{
		SetBlinkTransitionInfo(false, a_fTime);
	}

	//! 遷移計算
	protected override bool CalcMorph( float a_fDeltaTime )
	{
		bool retBool = false;

		//通常遷移計算
		retBool = base.CalcMorph( a_fDeltaTime );

		int index = GetBlinkBlendShapeIndex();
		// The blink is skipped when its key is absent on node 0 or an exception key is active.
		if( index != -1 && !IsException() )
		{
			// The blink key's value is saved as the expression's own eye weight only when the base
			// pass wrote weights this frame; opening the eyes restores that value.
			if( retBool )
			{
				//目の表情を保存
				m_fNormalMorphWeight = GetWeight( index );
			}
			//瞬き遷移計算
			if( m_BlinkTransInfo.m_isTrans || m_BlinkTransInfo.m_bForced )
			{
				float rate = 0.0f;
				if( m_BlinkTransInfo.m_totalTime == 0.0f || m_BlinkTransInfo.m_time >= m_BlinkTransInfo.m_totalTime )
				{
					rate = 1.0f;
					m_BlinkTransInfo.m_isTrans = false;
				}
				else
				{
					rate = m_BlinkTransInfo.m_time / m_BlinkTransInfo.m_totalTime;
					m_BlinkTransInfo.m_time += a_fDeltaTime;
				}

				//目の表情を加味する
				if( m_bOpen )
				{
					// While opening, the target follows the saved expression weight, so an
					// expression change during the blink is picked up.
					m_BlinkTransInfo.m_endWeight[0] = m_fNormalMorphWeight;
				}

				//値の計算
				float calcWeight = ( 1.0f - rate ) * m_BlinkTransInfo.m_startWeight[0] + m_BlinkTransInfo.m_endWeight[0] * rate;
				// Written after the base pass, so for this key it overrides the expression's
				// value.
				SetWeight( index, calcWeight );
				retBool = true;
			}
		}

		//目の目玉回転補正
		if( m_IsDeformEye )
		{
			DeformEye( true );
		}

		return retBool;
	}

	//! 瞬き終了感知
	public bool IsEndBlink()
	{
		return ( !m_BlinkTransInfo.m_isTrans );
	}

	//! 目が開いた状態か
	public bool IsOpenEye()
	{
		return m_bOpen;
	}

	//! 瞬き状態遷移値セッター
	private void SetBlinkTransitionInfo(bool a_bOpen, float a_fTime)
	{
		m_bOpen = a_bOpen;
		// Closing is forced, so the closed weight 1 is rewritten every frame after the blink ends;
		// opening stops writing once done.
		m_BlinkTransInfo.m_bForced = !a_bOpen;
		m_BlinkTransInfo.m_isTrans = true;
		m_BlinkTransInfo.m_time = 0.0f;
		m_BlinkTransInfo.m_totalTime = a_fTime;
		//遷移設定は1つだけ
		m_BlinkTransInfo.m_startWeight = new float[ 1 ];
		m_BlinkTransInfo.m_endWeight = new float[ 1 ];

		float startWeight = 0.0f, endWeight = 0.0f;
		int index = GetBlinkBlendShapeIndex();
		if( a_bOpen )
		{
			//目を開ける場合は、開いて無かったら閉じた状態を保存し、開いた状態に遷移させる

			 //起き抜けの目閉じ状態を考慮
			startWeight = GetWeight( index );
		}
		else
		{
			//目を閉じる場合は、今の目の表情を保存して、目を閉じた状態に遷移させる
			startWeight = GetWeight( index );
			// Closing saves the current eye weight so that a later open returns to it.
			endWeight = 1.0f;
			//目の表情を保存
			m_fNormalMorphWeight = startWeight;
		}

		m_BlinkTransInfo.m_startWeight[0] = startWeight;
		m_BlinkTransInfo.m_endWeight[0] = endWeight;

		//時間0はすぐ反映
		if( a_fTime == 0.0f )
		{
			CalcMorph( 0.0f );
		}
	}
	
	//! 瞬き用ブレンドシェイプキーのインデックスゲッター
	private int GetBlinkBlendShapeIndex()
	{
		return GetBlendShapeIndexFromName( 0, m_sBlinkBlendShapeName );
	}

	//! モーフ顔面メッシュレンダラーゲッター
	public SkinnedMeshRenderer GetBlendShapeRenderer()
	{
		SkinnedMeshRenderer retBlendShapeCnt = null;

		if( m_skinNode != null ){
			int blendSum = 0;
			// Returns the renderer bound at node index m_iEyeSkinType.
			for( int i=0; i<m_iEyeSkinType; ++i )
			{
				blendSum += GetBlendShapeCnt( i );
			}
			retBlendShapeCnt = GetSkinnedMeshRenderer( m_iEyeSkinType );
		}

		return retBlendShapeCnt;
	}

	//! 瞬き目パターン除外判定
	private bool IsException()
	{
		bool retBool = false;

		//目のパックがかぶってるかチェック
		for( int i = 0; i < m_sExceptionBlendShapeName.Length; ++i )
		{
			// Example: if the wink key has weight 0.3, the loop stops and blinking is suppressed.
			// The deformed key is in this list, so eye deformation also suppresses blinking.
			int index = GetBlendShapeIndexFromName( 0, m_sExceptionBlendShapeName[i] );
			if( index != -1 )
			{
				float weight = GetWeight( index );
				if( weight > 0.0f )
				{
					retBool = true;
					break;
				}
			}
		}

		return retBool;
	}
	
	//! モーフ値を適用する
	public bool Set( int a_ID, float a_fTime = 0.0f )
	{
		// The same pack ID goes to all four nodes, in eSkinType order.
		int[] IDs = { a_ID, a_ID, a_ID, a_ID };
		
		return base.Set( IDs, a_fTime );
	}

	//! 目の角度補正するか
	public void SetDeformEye( bool a_bFlag )
	{
		m_IsDeformEye = a_bFlag;
		// Clears the deform key at once; CalcMorph sets it back to 1 each frame while the flag is
		// on.
		DeformEye( false );
	}

	//! 目の表情(補正)用ブレンドシェイプキーのインデックスゲッター
	private int GetDeformEyeBlendShapeIndex()
	{
		return GetBlendShapeIndexFromName( 0, m_sDeformEyeShapeName );
	}

	//! 目(補正)用計算
	private void DeformEye( bool a_bFlag )
	{
		float flag = a_bFlag ? 1.0f : 0.0f;

		int index = GetDeformEyeBlendShapeIndex();
		if( index != -1 )
		{
			SetWeight( index, flag );
		}
	}

	stTransitionInfo	m_BlinkTransInfo = new stTransitionInfo();	//!< 瞬き遷移情報

	bool			m_bOpen = true;								// 目を開けているのか(現在も将来も)
	float			m_fNormalMorphWeight;						//!< モーフ表情ウエイト

	int				m_iEyeSkinType;								//!< 目のメッシュインデックス

	string 			m_sBlinkBlendShapeName = "blend_04_EYE.E_mepati";	//!< 瞬き用ブレンドシェイプキー名
	string[]		m_sExceptionBlendShapeName =						//!< 瞬き強制エラー用ブレンドシェイプキー名
	{
		"blend_04_EYE.E_nikori",
		"blend_04_EYE.E_wink",
		"blend_04_EYE.E_jitome",
		"blend_04_EYE.E_hosomeru",
		"blend_04_EYE.E_smile",
		"blend_04_EYE.E_okori",
		"blend_04_EYE.E_odoroki",
		"blend_04_EYE.E_deformed",
	};

	string			m_sDeformEyeShapeName = "blend_04_EYE.E_deformed";	//!< 目角度補正用ブレンドシェイプキー名

	bool			m_IsDeformEye = false;	//!< 目角度補正するか
}
