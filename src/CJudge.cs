/*
 * Turns each note hit into a judgement and applies its effects to score, combo, gauge, sound and
 * saved play data. The press and release functions pick a judgement from a note's frame windows.
 * Judge then records it on the button and updates combo and score in an order that makes the score
 * use the combo from before this note. It also starts the judge animation, moves the gauge and
 * updates debug tallies. Score, combo and gauge are written to the saved music parameters after
 * each change, and Recovery reads them back into the displays.
 */
using UnityEngine;


public class CJudge : MonoBehaviour
{
	/// <summary>
	/// The values 0 to 3 index the score, gauge, sound, colour and atlas sprite tables, so their
	/// order has to stay as it is.
	/// </summary>
	public enum eJUDGE
	{
		// ミス
		eMISS,
		// 良い
		eGOOD,
		// 良い
		eGREAT,
		// パーフェクト
		ePERFECT,
	}

	/// <summary>
	/// 判定文字列配列
	/// </summary>
	public string[] JudgeStr =
	{
        // ミス
        "Miss",
        // 良い
        "Good",
        // 良い
        "Great",
        // パーフェクト
        "Perfect",
	};

	/// <summary>
	/// スコア
	/// </summary>
	private float m_Score;

	/// <summary>
	/// コンボ
	/// </summary>
	private int m_ComboNum;

	/// <summary>
	/// Gage
	/// </summary>
	private float m_GageNum;

	/// <summary>
	/// Max Combo
	/// </summary>
	private int m_MaxCombo;

	/// <summary>
	/// ScoreConflict
	/// </summary>
	[HideInInspector]
	public float m_ScoreConf;
	/// <summary>
	/// GageConflict
	/// </summary>
	[HideInInspector]
	public float m_GageConf;
	/// <summary>
	/// SongConflict
	/// </summary>
	[HideInInspector]
	public float m_SongConf;
	/// <summary>
	/// DanceConflict
	/// </summary>
	[HideInInspector]
	public float m_DanceConf;
	/// <summary>
	/// RhythmConflict
	/// </summary>
	[HideInInspector]
	public float m_RhythmComf;
	/// <summary>
	/// 判定オフセット
	/// </summary>
	[HideInInspector]
	public int m_OffsetJudgeFrame = 0;

	/// <summary>
	/// 判定オフセット
	/// </summary>
	public int m_OffsetFrame = -5;

	/// <summary>
	/// スコアクラス
	/// </summary>
	[SerializeField]
	private CMusicScore m_MScore;

	/// <summary>
	/// ゲージクラス
	/// </summary>
	[SerializeField]
	private CMusicGage m_Gage;

    /// <summary>
    /// コンボクラス
    /// </summary>
    [SerializeField]
    private CCombo m_Combo;

    /// <summary>
    /// Only passes the gauge maximum to the gauge display; score and combo are not reset here.
    /// </summary>
    public void Setup(int a_GageMax)
	{
		// ゲージ
		m_Gage.Setup(a_GageMax);
	}

	/// <summary>
	/// レーンクラスから判定してもらう処理
	/// </summary>
	public void Judge(int a_Judge, CNoteButton a_Button)
    {
		a_Button.m_judge_result = a_Judge;

		// ミスだったらコンボを止める
		if (a_Judge == (int)eJUDGE.eMISS)
		{
			// A miss resets the combo before scoring, while a hit is scored before the combo
			// rises. As a result, the combo bonus and m_judge_combo always reflect the streak
			// before this note.
			JudgeCombo(a_Judge, a_Button);
		}

		// スコア加算
		JudgeScore(a_Judge, a_Button);

		// ミス以外だったらコンボ加算
		if (a_Judge != (int)eJUDGE.eMISS)
		{
			JudgeCombo(a_Judge, a_Button);
		}

		// 判定アニメ開始
		SetJudgeAnim(a_Button, a_Judge);

		GaugeJudgeAdd(a_Judge);

		CUserParameter pUserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// With judgeSeType set to 1, each judgement plays its own sound effect, chosen by the
		// judge value.
		if (pUserParam.judgeSeType == 1)
		{
			int[] SeNumList =
			{
				(int)CMusicSeData.eSE.eJUDGE_MISS,
				(int)CMusicSeData.eSE.eJUDGE_GOOD,
				(int)CMusicSeData.eSE.eJUDGE_GREAT,
				(int)CMusicSeData.eSE.eJUDGE_PERFECT
			};

			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSoundID.eSI_SE_MUSIC, SeNumList[a_Judge]);
		}

		//====================================================================================
		// MUSIC_NOTE_DEBUG
		//====================================================================================
		CMusicParameter pMusicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		// These are per-marker, per-note-type tallies for debugging, and the minus one makes note
		// type 1 use slot 0.
		int z0 = a_Button.m_MarkerIndex;
		int z1 = a_Button.m_NoteTypeIndex - 1;
		int z2 = a_Judge;
		pMusicParam.judge_count[z0][z1][z2]++;

		// Judgements at the same frame build up in the m_Prev lists, and a new frame clears them
		// and starts over with one entry.
		if (pMusicParam.m_PrevTime != GetFrame())
		{
			pMusicParam.m_PrevMarkerType.Clear();
			pMusicParam.m_PrevJudge.Clear();
			pMusicParam.m_PrevInputType.Clear();

			pMusicParam.m_PrevMarkerType.Add(a_Button.m_MarkerIndex);
			pMusicParam.m_PrevJudge.Add(a_Judge);
			pMusicParam.m_PrevInputType.Add(a_Button.m_NoteTypeIndex);
			pMusicParam.m_PrevNum = 1;
			pMusicParam.m_PrevTime = GetFrame();
		}
		else
		{
			pMusicParam.m_PrevMarkerType.Add(a_Button.m_MarkerIndex);
			pMusicParam.m_PrevJudge.Add(a_Judge);
			pMusicParam.m_PrevInputType.Add(a_Button.m_NoteTypeIndex);
			pMusicParam.m_PrevNum++;
		}
	}

	/// <summary>
	/// 現在のフレーム数を取得
	/// </summary>
	public int GetFrame()
	{
		float fFrame = CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_BGM, (int)CSoundManager.eSoundID.eSI_BGM_MUSIC) / 1000f;

		int iFrame = CDefine.ChangeFrame(fFrame);

		return iFrame;
	}

	/// <summary>
	/// 押された時の判定
	/// </summary>
	public int PressJudgeFrame(int a_Frame, CNoteButton a_Button)
    {
        int l_Judge = (int) eJUDGE.eMISS;
        bool l_Flg = false;

        // 値を取得しやすくするため、enumで配列を作る
        eJUDGE[] jArray =
            {
            eJUDGE.ePERFECT,
            eJUDGE.eGREAT,
            eJUDGE.eGOOD,
            eJUDGE.eMISS,
        };
		// Row 0 holds window start frames and row 1 holds end frames. Column i is read as
		// jArray[i], so the columns run Perfect, Great, Good, Miss.
		int[,] PressArray = a_Button.m_NoteData.m_PressFrameList;

		//オフセットの調整
		if (m_OffsetJudgeFrame > 0)
		{
			// For example, an offset of 3 moves column 2's start 1 frame earlier and its end 2
			// frames later, and column 1's end 1 frame later. Integer division truncates, so small
			// offsets can leave an edge unchanged.
			PressArray[0, (int)jArray[1]] -= m_OffsetJudgeFrame / 2;
			PressArray[1, (int)jArray[1]] += (m_OffsetJudgeFrame % 2) + (m_OffsetJudgeFrame / 2);
			PressArray[0, (int)jArray[2]] -= (m_OffsetJudgeFrame - 2) / 2;
			PressArray[1, (int)jArray[2]] += (m_OffsetJudgeFrame - 1) / 2;
		}
		else if (m_OffsetJudgeFrame < 0)
		{
			// A negative offset moves the same edges inward. For example, -3 shifts column 2's
			// start 2 frames later and its end 1 frame earlier.
			PressArray[0, (int)jArray[1]] -= ((m_OffsetJudgeFrame - 1) / 2);
			PressArray[1, (int)jArray[1]] += m_OffsetJudgeFrame / 2;
			PressArray[0, (int)jArray[2]] -= ((m_OffsetJudgeFrame - 3) / 4);
			PressArray[1, (int)jArray[2]] += ((m_OffsetJudgeFrame - 2) / 4);
		}

		CUserParameter pUserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// Every edge is shifted by the user's tapTiming plus m_OffsetFrame. For example, with
		// those summing to 0 and windows of Perfect 100-104, Great 98-106 and Good 95-110, frame
		// 105 passes Perfect's start, misses its end, and lands in Great.
		for (int i = 0; i < a_Button.m_NoteData.m_PressFrameList.GetLength(1); ++i)
        {
            if (a_Frame >= PressArray[0, i] + pUserParam.tapTiming + m_OffsetFrame)
            {
                l_Judge = i;
                l_Flg = true;
                break;
            }
        }
        // Starting from the first window whose start has passed, this takes the first window that
        // has not yet ended. Before every window's start or after every window's end the result
        // is Miss, as on release.
        bool l_bStarted = l_Flg;
        l_Flg = false;
        for (int i = l_Judge; l_bStarted && i < a_Button.m_NoteData.m_PressFrameList.GetLength(1); ++i)
        {
			if (a_Frame <= PressArray[1, i] + pUserParam.tapTiming + m_OffsetFrame)
            {
                l_Judge = i;
                l_Flg = true;
                break;
            }
        }

        // 判定内のフレームだった場合
        if (l_Flg)
        {
            // Maps the column found back to its eJUDGE value, so a match in column 3 still yields
            // Miss.
            l_Judge = (int)jArray[l_Judge];
        }
        // 判定よりも大きいフレームだったら
        else
        {
            l_Judge = (int)eJUDGE.eMISS;
        }

        return l_Judge;
    }

    /// <summary>
    /// 離した時の判定
    /// </summary>
    public int ReleaseJudgeFrame(int a_Frame, CNoteButton a_Button)
    {
        int l_Judge = (int)eJUDGE.eMISS;
        bool l_Flg = false;

        // 値を取得しやすくするため、enumで配列を作る
        eJUDGE[] jArray =
            {
            eJUDGE.ePERFECT,
            eJUDGE.eGREAT,
            eJUDGE.eGOOD,
            eJUDGE.eMISS,
        };
        // Uses the same window search and offset adjustment as PressJudgeFrame, applied to the
        // note's release windows.
        int[,] ReleaseArray = a_Button.m_NoteData.m_ReleaseFrameList;

		//オフセットの調整
		if (m_OffsetJudgeFrame > 0)
		{
			ReleaseArray[0, (int)jArray[1]] -= m_OffsetJudgeFrame / 2;
			ReleaseArray[1, (int)jArray[1]] += (m_OffsetJudgeFrame % 2)+(m_OffsetJudgeFrame/2);
			ReleaseArray[0, (int)jArray[2]] -= (m_OffsetJudgeFrame-2) / 2;
			ReleaseArray[1, (int)jArray[2]] += (m_OffsetJudgeFrame - 1) / 2;
		}
		else if (m_OffsetJudgeFrame < 0)
		{
			ReleaseArray[0, (int)jArray[1]] -= ((m_OffsetJudgeFrame-1) / 2);
			ReleaseArray[1, (int)jArray[1]] += m_OffsetJudgeFrame / 2;
			ReleaseArray[0, (int)jArray[2]] -= ((m_OffsetJudgeFrame-3) / 4);
			ReleaseArray[1, (int)jArray[2]] += ((m_OffsetJudgeFrame-2) / 4);
		}

		CUserParameter pUserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		for (int i = 0; i < a_Button.m_NoteData.m_ReleaseFrameList.GetLength(1); ++i)
        {
            if (a_Frame >= ReleaseArray[0, i] + pUserParam.tapTiming + m_OffsetFrame)
            {
                l_Judge = i;
                l_Flg = true;
                break;
            }
        }
        // 判定内のブロック番号
        if (l_Flg)
        {
            l_Flg = false;
            for (int i = l_Judge; i < a_Button.m_NoteData.m_ReleaseFrameList.GetLength(1); ++i)
            {
				if (a_Frame <= ReleaseArray[1, i] + pUserParam.tapTiming + m_OffsetFrame)
                {
                    l_Judge = i;
                    l_Flg = true;
                    break;
                }
            }
        }

        // 判定内のフレームだった場合
        if (l_Flg)
        {
            l_Judge = (int)jArray[l_Judge];
        }
        // 判定よりも大きいフレームだったら
        else
        {
            l_Judge = (int)eJUDGE.eMISS;
        }

        return l_Judge;
    }

    /// <summary>
    /// 判定でスコア加算させる
    /// </summary>
    private int JudgeScore(int a_Judge, CNoteButton a_Button)
    {
        int[] setValue =
        {
            // ミス
            0,
            // 良い
            50,        
            // グレート
            80,
			// パーフェクト
			100,       
		};

		CMusicListParam.CMusicData pMusicListSelectParam = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();

		// ノーツの値に合わせて種類を取得する
		int type = 0;
		int statusType = 0;
		// Picks the status with the largest note value, taking the first one on ties. If no value
		// is above 0, status 0 is used.
		for (int i = 0; i < a_Button.m_NoteData.m_NoteValue.Length; ++i)
		{
			if (type < a_Button.m_NoteData.m_NoteValue[i])
			{
				type = a_Button.m_NoteData.m_NoteValue[i];
				statusType = i;
			}
		}

		// アイドルステータス補正
		float curIdolStatusConf = 
			CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdoleStatusConf(
			(CIdolParam.eSTATUS_PARAM)statusType, 
			pMusicListSelectParam.m_GenreID,
			CMonoSingleton<CTableManager>.Instance.m_MstGenreConflict);

		float skill = m_ScoreConf / 100f;

		// Adds one percent for each full ten combo, so a combo of 25 gives (int)2.5 = 2, which is
		// 0.02.
		float Combo = 0.01f*(int)(m_ComboNum / 10f);

		// For example, a Perfect with status bonus 0.2, m_ScoreConf 10 (giving 0.1) and combo 25
		// (giving 0.02) scores 100 × 1.32 = 132 points.
		float value = setValue[a_Judge]*(curIdolStatusConf+skill+Combo+1.0f);

        // スコアコンフリクトで倍率かけてから
        ScoreAdd(value);

		a_Button.m_judge_score = value;
		a_Button.m_judge_combo = m_ComboNum;

		Debug.Log("type:" + statusType + " m_ComboNum:" + m_ComboNum + " combo:" + Combo + " skill:" + skill + " status:" + curIdolStatusConf + " value:" + value);

		// The score reaches the caller through m_judge_score, and the return value is always 0.
		return 0;
    }

	/// <summary>
	/// スコア乗算
	/// </summary>
	public void ScoreMultiply(float a_Percent)
	{
		// Adds a_Percent percent of the current score, so 1000 with 20 adds 200. A negative
		// percent gives a negative amount, which ScoreAdd turns into 0.
		float add = (m_Score * (1 + a_Percent / 100)) - m_Score;
		ScoreAdd(add);
	}

    /// <summary>
    /// スコアアップデート
    /// </summary>
    public void ScoreAdd(float a_Value)
    {
		// Negative amounts are clamped to 0, so the score never drops through this method.
		if (a_Value < 0)
		{
			a_Value = 0;
		}
        m_Score += a_Value;

        // The display gets the score truncated to an int, while the saved music data keeps the
        // float.
        m_MScore.ScoreUpdate((int)m_Score);

		CMusicParameter pMusicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		pMusicParam.score = m_Score;

		//====================================================================================
		// MUSIC_NOTE_DEBUG
		//====================================================================================
		CMonoSingleton<CMusicNoteDebug>.Instance.SetScore(m_Score);
	}

	/// <summary>
	/// 判定でコンボ加算させる
	/// </summary>
	private void JudgeCombo(int a_Judge, CNoteButton a_Button)
    {
        // Increments first, and then a miss resets the count to 0. The maximum only ever moves
        // upward.
        m_ComboNum++;
        // ミスだったら０に戻す
        if (a_Judge == (int)eJUDGE.eMISS)
        {
            m_ComboNum = 0;
        }

        // 最大コンボ更新したら加算
        if (m_ComboNum >= m_MaxCombo)
        {
            m_MaxCombo = m_ComboNum;
        }

        // At 0 the combo display hides its object.
        m_Combo.ComboUpdate(m_ComboNum);

		CMusicParameter pMusicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		pMusicParam.combo = m_ComboNum;
		pMusicParam.max_combo = m_MaxCombo;

		//====================================================================================
		// MUSIC_NOTE_DEBUG
		//====================================================================================
		CMonoSingleton<CMusicNoteDebug>.Instance.SetCombo(m_MaxCombo);
	}

	/// <summary>
	/// コンフィグ・コンボ復帰
	/// </summary>
	public void Recovery()
	{
		// Restores combo, gauge and score from the saved music data written by JudgeCombo,
		// GaugeAdd and ScoreAdd. m_MaxCombo is left as it is.
		CMusicParameter pMusicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

		m_ComboNum = pMusicParam.combo;
		m_Combo.ComboUpdate(m_ComboNum);

		m_GageNum = pMusicParam.twinkle_gauge;
		m_Gage.Set(m_GageNum);

		m_Score = pMusicParam.score;
		m_MScore.ScoreUpdate((int)m_Score);
	}

	/// <summary>
	/// 判定アニメの更新
	/// </summary>
	private void SetJudgeAnim(CNoteButton a_Object, int a_Judge)
    {
		UISprite hit = a_Object.m_NoteData.m_JudgeSprite;
		// Picks the atlas sprite at the judge value's position, so the atlas sprite list has to
		// begin with the judge sprites in eJUDGE order.
		hit.spriteName = hit.atlas.spriteList[a_Judge].name;

		if (a_Judge == (int)eJUDGE.eMISS)
		{
			a_Object.m_NoteData.m_Animator.SetBool("Miss", true);
		}
		else
		{
			a_Object.m_NoteData.m_Animator.SetBool("Judge", true);
			Color[] color =
			{
				Color.white,
				Color.blue,
				Color.red,
				Color.yellow
			};
			// Only RGB is replaced, so each sprite keeps its alpha. The white entry at index 0
			// goes unused because a miss skips this branch.
			for (int i = 0;i < a_Object.m_HitUISpr.Length;++i)
			{
				Color col = a_Object.m_HitUISpr[i].color;
				col.r = color[a_Judge].r;
				col.g = color[a_Judge].g;
				col.b = color[a_Judge].b;
				a_Object.m_HitUISpr[i].color = col;
			}
		}
	}

    /// <summary>
    /// ゲージのアップデート
    /// </summary>
    private void GaugeJudgeAdd(int a_Judge)
	{
		// ゲージステータスの値の計算をする
		int statusA = 0;
		// The gauge step comes from the start-live data, else from the last-live data, else it is
		// 0, in which case every judgement leaves the gauge unchanged.
		CAsStartLive startLive = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_StartLive;
		if (startLive == null)
		{
			CAsLastLive end = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_LastLive;
			if (end != null)
			{
				statusA = end.twinkle_gauge_change;
			}
			else
			{
				statusA = 0;
			}
		}
		else
		{
			statusA = startLive.twinkle_gauge_change;
		}

		float[] gageJudge =
		{
			// ミス
			-0.5f,
			// 良い
			0.1f,
			// Great
			1.0f,
			// Perfect
			1.2f
		};

		float tmp = 0.0f;
		// For example, a step of 10, a Great and m_GageConf 20 give 10 × 1.0 × 1.2 = 12, while a
		// miss would give -6.
		tmp = (float)statusA * gageJudge[a_Judge] * (1 + m_GageConf / 100);
		// m_GageNum is updated before GaugeAdd so the saved value includes this step.
		m_GageNum += tmp;

		GaugeAdd(tmp);
	}

	/// <summary>
	/// ゲージの加算
	/// </summary>
	public void GaugeAdd(float a_Value)
	{
		// Only the display gauge moves here, and m_GageNum is saved as it stands. Callers adding
		// from outside must update m_GageNum themselves, as GaugeJudgeAdd and GaugeSet do.
		m_Gage.Add(a_Value);

		CMusicParameter pMusicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		pMusicParam.twinkle_gauge = m_GageNum;
	}

	/// <summary>
	/// ゲージのセット
	/// </summary>
	public void GaugeSet(float a_Value)
	{
		// Removes the current amount from the display and then adds the new one, so going from 30
		// to 50 adds -30 and then 50.
		m_Gage.Add(-m_GageNum);
		m_GageNum = a_Value;
		GaugeAdd(m_GageNum);
	}
}
