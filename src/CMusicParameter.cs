/*
 * Holds the state of one rhythm-game play and turns the recorded inputs into a byte buffer. That
 * state covers chart IDs, score, combo, judgement counts, recorded note inputs and note animation
 * snapshots. GetInputByte joins each note's bytes, a fixed terminator, the score, the max combo
 * and four judgement totals. Each of the last six values is offset by the low 30 bits of m_Seed
 * from the music record held by CSaveDataManager. Clear resets every field and reuses existing
 * lists; the constructor calls it, so every collection is non-null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMusicParameter : CSaveParameter
{
	public string log_live_id;

	public int mst_music_id;

	public int mst_style_id;

	public int mst_rhythm_difficulty_id;

	public float score;

	public int combo;

	public int max_combo;

	public float twinkle_gauge;

	/// <summary>
	/// Clear builds this as 3 x 4 x 4. The last index is the judgement kind 0 to 3, which
	/// GetJudgeNum sums across the first two levels.
	/// </summary>
	public int[][][] judge_count;

	public float m_time;

	public int m_RandIndex;

	public int m_Seed;

	public bool m_isLive;

	public List<CNoteParameter> input_data;

	public List<CNoteAnimParameter> note_anim_data;

	public List<CSSNoteAnimParameter> note_ss_data;

	public int m_PrevNum;

	public float m_PrevTime;

	public List<int> m_PrevMarkerType;

	public List<int> m_PrevJudge;

	public List<int> m_PrevInputType;

	public CMusicParameter()
	{
		Clear();
	}

	/// <summary>
	/// Layout: 13 bytes per note, then a 9-byte terminator of two zero floats and a false bool,
	/// then six 4-byte ints. For example, 10 notes give 130 + 9 + 24 = 163 bytes. Byte order is the
	/// platform's, as BitConverter writes it.
	/// </summary>
	public byte[] GetInputByte()
	{
		byte[] inputBytes = null;
		int totalLength = 0;
		List<byte[]> noteBytesList = new List<byte[]>();
		for (int i = 0; i < input_data.Count; i++)
		{
			byte[] noteBytes = input_data[i].GetByte();
			noteBytesList.Add(noteBytes);
			totalLength += noteBytes.Length;
		}
		byte[] terminatorFloat1 = BitConverter.GetBytes(0f);
		byte[] terminatorFloat2 = BitConverter.GetBytes(0f);
		byte[] terminatorBool = BitConverter.GetBytes(false);
		totalLength += terminatorFloat1.Length;
		totalLength += terminatorFloat2.Length;
		totalLength += terminatorBool.Length;
		// Score and max combo come from the saved music record rather than this instance, while
		// the judgement totals come from this instance's judge_count.
		CMusicParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		int judge3Num = GetJudgeNum(3);
		int judge2Num = GetJudgeNum(2);
		int judge1Num = GetJudgeNum(1);
		int judge0Num = GetJudgeNum(0);
		// Masking with 0x3FFFFFFF keeps the low 30 bits, so the offset is never negative. For
		// example, m_Seed 0x40000005 gives 5, and a score of 1234.9 becomes 5 + 1234 = 1239 after
		// truncation.
		int seededScore = data.m_Seed & 1073741823;
		seededScore += (int)data.score;
		int seededMaxCombo = data.m_Seed & 1073741823;
		seededMaxCombo += data.max_combo;
		byte[] scoreBytes = BitConverter.GetBytes(seededScore);
		byte[] maxComboBytes = BitConverter.GetBytes(seededMaxCombo);
		byte[] judge3Bytes = BitConverter.GetBytes(judge3Num);
		byte[] judge2Bytes = BitConverter.GetBytes(judge2Num);
		byte[] judge1Bytes = BitConverter.GetBytes(judge1Num);
		byte[] judge0Bytes = BitConverter.GetBytes(judge0Num);
		totalLength += scoreBytes.Length;
		totalLength += maxComboBytes.Length;
		totalLength += judge3Bytes.Length;
		totalLength += judge2Bytes.Length;
		totalLength += judge1Bytes.Length;
		totalLength += judge0Bytes.Length;
		// totalLength is at least 33 here, so inputBytes is always set.
		if (totalLength != 0)
		{
			int offset = 0;
			inputBytes = new byte[totalLength];
			for (int j = 0; j < noteBytesList.Count; j++)
			{
				noteBytesList[j].CopyTo(inputBytes, offset);
				offset += noteBytesList[j].Length;
			}
			terminatorFloat1.CopyTo(inputBytes, offset);
			offset += terminatorFloat1.Length;
			terminatorFloat2.CopyTo(inputBytes, offset);
			offset += terminatorFloat2.Length;
			terminatorBool.CopyTo(inputBytes, offset);
			offset += terminatorBool.Length;
			scoreBytes.CopyTo(inputBytes, offset);
			offset += scoreBytes.Length;
			maxComboBytes.CopyTo(inputBytes, offset);
			offset += maxComboBytes.Length;
			judge3Bytes.CopyTo(inputBytes, offset);
			offset += judge3Bytes.Length;
			judge2Bytes.CopyTo(inputBytes, offset);
			offset += judge2Bytes.Length;
			judge1Bytes.CopyTo(inputBytes, offset);
			offset += judge1Bytes.Length;
			judge0Bytes.CopyTo(inputBytes, offset);
			offset += judge0Bytes.Length;
		}
		// Logged only when input_data has notes.
		if (input_data.Count > 0)
		{
			UnityEngine.Debug.Log("One Data Byte:" + input_data[0].GetByte().Length);
		}
		UnityEngine.Debug.Log("All Note Num:" + noteBytesList.Count);
		UnityEngine.Debug.Log("Ret Note Length:" + inputBytes.Length);
		UnityEngine.Debug.Log("Ret Note size:" + totalLength);
		return inputBytes;
	}

	/// <summary>
	/// Starts from the same seed offset used for the score, then adds every a_Judge count across
	/// all 3 x 4 rows. For example, an offset of 5 and two hits of kind 2 give 7.
	/// </summary>
	private int GetJudgeNum(int a_Judge)
	{
		int judgeSum = 0;
		CMusicParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		judgeSum = (data.m_Seed & 0x3FFFFFFF);
		for (int i = 0; i < judge_count.Length; i++)
		{
			for (int j = 0; j < judge_count[i].Length; j++)
			{
				judgeSum += judge_count[i][j][a_Judge];
			}
		}
		return judgeSum;
	}

	public void Clear()
	{
		log_live_id = "0";
		mst_music_id = 0;
		mst_style_id = 0;
		mst_rhythm_difficulty_id = 0;
		score = 0f;
		combo = 0;
		max_combo = 0;
		twinkle_gauge = 0f;
		judge_count = new int[3][][];
		for (int i = 0; i < 3; i++)
		{
			judge_count[i] = new int[4][];
			for (int j = 0; j < 4; j++)
			{
				judge_count[i][j] = new int[4];
				for (int k = 0; k < 4; k++)
				{
					judge_count[i][j][k] = 0;
				}
			}
		}
		m_time = 0f;
		m_RandIndex = 0;
		// Existing lists are cleared in place, so any other holder of the same list sees it
		// emptied too.
		if (input_data != null)
		{
			input_data.Clear();
		}
		else
		{
			input_data = new List<CNoteParameter>();
		}
		if (note_anim_data != null)
		{
			for (int l = 0; l < note_anim_data.Count; l++)
			{
				// Each entry's layer list is emptied before the outer list drops the entries.
				note_anim_data[l].layer.Clear();
			}
			note_anim_data.Clear();
		}
		else
		{
			note_anim_data = new List<CNoteAnimParameter>();
		}
		if (note_ss_data != null)
		{
			note_ss_data.Clear();
		}
		else
		{
			note_ss_data = new List<CSSNoteAnimParameter>();
		}
		m_PrevNum = 0;
		m_PrevTime = 0f;
		if (m_PrevMarkerType != null)
		{
			m_PrevMarkerType.Clear();
		}
		else
		{
			m_PrevMarkerType = new List<int>();
		}
		if (m_PrevJudge != null)
		{
			m_PrevJudge.Clear();
		}
		else
		{
			m_PrevJudge = new List<int>();
		}
		if (m_PrevInputType != null)
		{
			m_PrevInputType.Clear();
		}
		else
		{
			m_PrevInputType = new List<int>();
		}
		m_isLive = false;
	}
}
