/*
 * Drives lip-sync blend shapes on the FACE mesh from per-frame vowel data, either loaded for this
 * character from the lip category or borrowed from another character's pack. LoadMorph or CopyLip
 * resolve blend-shape indexes and the target object; PlayLip or PlayCopyLip start a clock.
 * CalcMorph converts that clock to 60 fps frames, reads the vowel for the frame and has
 * SetLipParam blend toward that vowel's shape. It also zeroes the fixed mouth-expression shapes.
 * Playback stops itself when the data returns -1.
 */
using UnityEngine;
//----------------------------------------------
//	CLip.cs
//----------------------------------------------

public class CLip : CMorphBase
{
	class LipBlendData
	{
		public LipBlendData(string a_blendName,float a_fWeight)
		{
			m_sLipBlendShapeName=a_blendName;
			m_fBlendWeight=a_fWeight;
		}
		public string m_sLipBlendShapeName;
		public float m_fBlendWeight;
	}
	/// <summary>
	/// One entry per eTYPE in enum order, giving the blend shape and target weight for that vowel.
	/// U reuses the o shape at 0.5 and E reuses the a shape at 0.5.
	/// </summary>
	LipBlendData[] m_LipBlendData = new LipBlendData[(int)eTYPE.eMAX]
	{
		new LipBlendData(string.Empty,1.0f),
		new LipBlendData("blend_03_FACE.F_a",1.0f),
		new LipBlendData("blend_03_FACE.F_i",1.0f),
		new LipBlendData("blend_03_FACE.F_o",0.5f),
		new LipBlendData("blend_03_FACE.F_a",0.5f),
		new LipBlendData("blend_03_FACE.F_o",1.0f),
	};

	private int[] m_LipIndexList = null;
	public enum eTYPE
	{
		eSLT = 0,
		eA,
		eI,
		eU,
		eE,
		eO,

		eMAX,
	};

	public enum eSkinType
	{
		eST_FACE = 0,

		eST_MAX,
	}


	// 閉じない母音
	private string[] m_sMouthBlendShapeName = new string[]
	{
		// はあはあ系
		"blend_03_FACE.F_nikkori",
		"blend_03_FACE.F_henoji",
		"blend_03_FACE.F_nanii",
		"blend_03_FACE.F_kiss",
		"blend_03_FACE.F_wahaha",
		"blend_03_FACE.F_otyobo",
		"blend_03_FACE.F_01",
		"blend_03_FACE.F_02",
		"blend_03_FACE.F_03",
		"blend_03_FACE.F_04",
		"blend_03_FACE.F_05",
	};
	private int[] m_MouthIndexList = null;


	/// <summary>
	/// セットアップ
	/// </summary>
	public override void Setup()
	{
		// デフォルトのスキン名称登録
		m_skinNode = new string[(int)eSkinType.eST_MAX]{
			"FACE",
		};
	}
	/// <summary>
	/// 情報を読み込む
	/// </summary>
	public override void LoadMorph(GameObject a_Obj,int a_ID)
	{
		m_State = eState.eST_LoadMorph;

		m_TargetObj = a_Obj;
		m_MorphID = a_ID;

		SetupSkinnedMeshRenderer();
		SetupIndex();

		CResourceManager Resmanager = CResourceManager.Instance;
		//ロード指示
		m_MorphLoadIndex = Resmanager.Load((int)CDefine.FILE_CATEGORY.kLIP, a_ID);

		SaveDefault();
	}

	/// <summary>
	/// Indexes are resolved only on the first call; later calls, even for a different target, reuse
	/// the cached lists.
	/// </summary>
	private void SetupIndex()
	{
		if( m_LipIndexList == null )
		{
			m_LipIndexList = new int[(int)eTYPE.eMAX];
			for( int i=0;i<m_LipIndexList.Length;i++)
			{
                m_LipIndexList[i] = GetBlendShapeIndexFromName( 0, m_LipBlendData[i].m_sLipBlendShapeName );
			}
		}
		if( m_MouthIndexList == null )
		{
			m_MouthIndexList = new int[m_sMouthBlendShapeName.Length];
			for( int i=0;i<m_MouthIndexList.Length;i++)
			{
				m_MouthIndexList[i] = GetBlendShapeIndexFromName (0, m_sMouthBlendShapeName[i]);
			}
		}
	}
	/// <summary>
	/// 解放
	/// </summary>
	public override bool Release()
	{
		base.Release();        

		m_PackData.Release();
		ResetCopyLip();
		return true;
	}
	/// <summary>
	/// 再生
	/// </summary>
	public void PlayLip( float a_fStartTime = 0.0f )
	{
		m_bUseCopyLipData = false;
		m_Time = a_fStartTime;
		m_bPlay = true;
		m_bPause = false;
    }
	/// <summary>
	/// PlayLip clears the copy flag, so it must be set again after that call.
	/// </summary>
	public void PlayCopyLip( float a_fStartTime = 0.0f )
	{
		PlayLip(a_fStartTime);
		m_bUseCopyLipData = true;
    }
	/// <summary>
	/// 停止
	/// </summary>
	public void StopLip()
	{
		m_bPlay = false;

		SetLipParam( 0, 0.0f );
		base.CalcMorph(0.0f);
    }
	public void PauseLip( bool a_bPause )
	{
		m_bPause = a_bPause;
	}

	/// <summary>
	/// 口パクの切り替え
	/// </summary>
	/// <param name="a_id"></param>
	public void ChangeLip(int a_id)
	{
		m_LipID = a_id;
	}

	/// <summary>
	/// 計算
	/// </summary>
	protected override bool CalcMorph(float a_fDeltaTime)
	{
		if (!m_bPlay)
		{
			return false;
		}

		// 時間を足す
		if( !m_bPause )
		{
			m_Time += a_fDeltaTime;
		}
		// Seconds become a 60 fps frame number: 1.5 s gives frame 90.
		int frame = (int)( m_Time * 60.0f );	// フレームに変換

		int delta = GetLipDelta( frame );
		int data = GetLipData( frame );
		if (data == -1)
		{
			StopLip();
			return false;
		}

        // The transition takes 30% of the frames until the next change, clamped to 0.01 to 0.08 s.
        // For example, 10 frames gives 0.05 s, and 30 frames gives 0.15 s, clamped to 0.08 s.
        var transitionTime = delta*m_fLipTransitionPercentage/60.0f;

        if (transitionTime > m_fLipTransitionTimeMax)
        {
            transitionTime = m_fLipTransitionTimeMax;
        }
        else if (transitionTime < m_fLipTransitionTimeMin)
        {
            transitionTime = m_fLipTransitionTimeMin;
        }

		// 口を閉じないフェード
		if ((m_LipType == (int)eTYPE.eI && data == (int)eTYPE.eSLT) ||
			(m_LipType == (int)eTYPE.eSLT && data == (int)eTYPE.eI))
		{
			transitionTime = m_fLipTransitionTimeMin;
		}
		if ((m_LipType == (int)eTYPE.eE && data == (int)eTYPE.eSLT) ||
			(m_LipType == (int)eTYPE.eSLT && data == (int)eTYPE.eE))
		{
			transitionTime = m_fLipTransitionTimeMin;
		}

		// 検知
		SetLipParam(data, transitionTime);

		// 口の形のブレンドシェイプはウエイトを0にする
		int iMorphSum = GetBlendShapeSum();
		for (int index = 0; index < iMorphSum; index++)
		{
			for (int i = 0; i < m_MouthIndexList.Length; i++)
			{
				if (index == m_MouthIndexList[i])
				{
					SetWeight(index, 0.0f);
				}
			}
		}

        return base.CalcMorph(a_fDeltaTime);
	}

    /// <summary>
    /// 
    /// </summary>
    /// <param name="a_lipType"></param>
    /// <param name="a_fTime"></param>
    private void SetLipParam( int a_lipType, float a_fTime )
    {
        // Returns early when the vowel has not changed, so a transition starts only on a change
        // and is not restarted every frame.
        if (m_LipIndexList == null || m_LipType == a_lipType)
        {
            return;
        }

        m_LipType = a_lipType;
        int iMorphSum = GetBlendShapeSum();
        // Shapes not in the lip table get -1. The current vowel's shape gets its table weight, and
        // the other lip shapes get 0.
        float[] fWeightList = new float[iMorphSum];
        for (int BlendCount = 0; BlendCount < iMorphSum; BlendCount++)
        {
            bool bTarget = false;
            fWeightList[BlendCount] = -1.0f;
            for (int i = 0; i < m_LipIndexList.Length; i++)
            {
                if (BlendCount == m_LipIndexList[i])
                {
                    bTarget = true;
                    break;
                }
            }
            if (bTarget)
            {
                if (BlendCount == m_LipIndexList[m_LipType])
                {
                    fWeightList[BlendCount] = m_LipBlendData[m_LipType].m_fBlendWeight;
                }
                else
                {
                    fWeightList[BlendCount] = 0.0f;
                }
            }
        }
        SetTransitionInfo(fWeightList, a_fTime, true);
    }

	/// <summary>
	/// リップデータ
	/// </summary>
	/// <param name="a_frame"></param>
	/// <returns></returns>
	private int GetLipData(int a_frame)
	{
		int ret = -1;

		// Data is read only once the resource has loaded or copy mode is active; otherwise the
		// result is -1, which stops playback.
		if( ( IsLoadEnd() && m_MorphLoadIndex != -1 ) || m_bUseCopyLipData )
		{
			CLipData lipdata = GetLipData();
			if( lipdata != null )
			{
    			ret = lipdata.GetData(a_frame);
    		}
    	}
    	return ret;
    }
	/// <summary>
	/// デルタフレーム
	/// </summary>
	/// <param name="a_frame"></param>
	/// <returns></returns>
	private int GetLipDelta(int a_frame)
	{
		int ret = -1;

		// リソースのロードが終わっていたら
		if( ( IsLoadEnd() && m_MorphLoadIndex != -1 ) || m_bUseCopyLipData )
		{
			// リップデータを取得する
			CLipData lipdata = GetLipData();

			if(lipdata != null)
			{
    			ret = lipdata.GetDeltaFrameNextLip(a_frame);
    		}
		}
		return ret;
	}

	/// <summary>
	/// リップデータ
	/// </summary>
	/// <returns></returns>
	private CLipData GetLipData()
	{
		CLipData data = null;
		int iPackDataIndex = 0;

		if (m_bUseCopyLipData)
		{
    		if(m_CopyPackData != null)
    		{
    			// Lip IDs are 1-based, so lip ID 1 reads pack entry 0.
    			iPackDataIndex = (m_iCopyLipID-1);
    			data = m_CopyPackData.GetData(iPackDataIndex);
    		}
		}
		else
		{
			iPackDataIndex = (m_LipID-1);

			// もし情報がなかったら取得しにいく
			SetupPackData();

			// リップデータ返す
			data = m_PackData.GetData(iPackDataIndex);
		}
		return data;
    }
    private void SetupPackData()
    {
        // パックデータがなかったらロード済みのモーフデータからもってくる
        if( IsLoadEnd() && m_MorphLoadIndex != -1 && !m_PackData.IsData() )
        {
            TextAsset binfile = CResourceManager.Instance.GetData(m_MorphLoadIndex) as TextAsset;
            if( binfile != null )
            {
                m_PackData.Set(binfile.bytes);
            }
        }
    }
	/// <summary>
	/// リップデータ
	/// </summary>
	/// <returns></returns>
	public CLipPackData GetData()
	{
		SetupPackData();
		return m_PackData;
	}
	/// <summary>
	/// リップデータ
	/// </summary>
	/// <returns></returns>
	public int GetLipID()
	{
		return m_LipID;
	}

	/// <summary>
	/// 口パクのコピー
	/// </summary>
	/// <param name="a_target"></param>
	/// <param name="a_lipid"></param>
	public void CopyLip( GameObject a_Obj, CLipPackData a_target, int a_lipid )
	{
		// Borrows another character's pack and lip ID without loading anything; PlayCopyLip must
		// be used to play it.
		m_State = eState.eST_Copy;

		m_TargetObj = a_Obj;
		SetupIndex();

		m_CopyPackData = a_target;
		m_iCopyLipID = a_lipid;

		SaveDefault();
	}
	public void ResetCopyLip()
	{
		m_bUseCopyLipData = false;
	    m_CopyPackData = null;
		m_iCopyLipID = 0;
	}

	/// <summary>
	/// 変数定義
	/// </summary>
	private CLipPackData m_PackData = new CLipPackData();
	private int m_LipID = (int)CLipPackData.eIDSetup.eDefault;

	// リップコピー
	private CLipPackData	m_CopyPackData = null;
	private int m_iCopyLipID = 0;
	private bool m_bUseCopyLipData = false;

	private float m_Time = 0.0f;
	private bool m_bPlay = false;
	private bool m_bPause = false;
	private int m_LipType = 0;
	
	private float m_fLipTransitionPercentage = 0.3f;
	private float m_fLipTransitionTimeMin = 0.01f;
	private float m_fLipTransitionTimeMax = 0.08f;
}
