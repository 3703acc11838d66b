using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save of the live in progress: score, judgements, note inputs and animation state.
/// </summary>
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
	/// Indexed [3][4][4] as built in Clear; the last index is the judge type read by GetJudgeNum.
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
	/// Layout: 13 bytes per note, then a 9-byte zero terminator, then six ints, each offset by the
	/// masked seed: score, max combo and judge counts 3 to 0. Example: two notes give 26 + 9 + 24 =
	/// 59 bytes.
	/// </summary>
	public byte[] GetInputByte()
	{
		byte[] array = null;
		int num = 0;
		List<byte[]> list = new List<byte[]>();
		// Throws if input_data is null.
		for (int i = 0; i < input_data.Count; i++)
		{
			byte[] @byte = input_data[i].GetByte();
			list.Add(@byte);
			num += @byte.Length;
		}
		byte[] byte2 = BitConverter.GetBytes(0f);
		byte[] byte3 = BitConverter.GetBytes(0f);
		byte[] byte4 = BitConverter.GetBytes(false);
		num += byte2.Length;
		num += byte3.Length;
		num += byte4.Length;
		CMusicParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		int judgeNum = GetJudgeNum(3);
		int judgeNum2 = GetJudgeNum(2);
		int judgeNum3 = GetJudgeNum(1);
		int judgeNum4 = GetJudgeNum(0);
		// Masking the seed to 30 bits leaves headroom below int.MaxValue before the score is
		// added.
		int value = data.m_Seed & 1073741823;
		value += (int)data.score;
		int value2 = data.m_Seed & 1073741823;
		value2 += data.max_combo;
		byte[] bytes = BitConverter.GetBytes(value);
		byte[] bytes2 = BitConverter.GetBytes(value2);
		byte[] bytes3 = BitConverter.GetBytes(judgeNum);
		byte[] bytes4 = BitConverter.GetBytes(judgeNum2);
		byte[] bytes5 = BitConverter.GetBytes(judgeNum3);
		byte[] bytes6 = BitConverter.GetBytes(judgeNum4);
		num += bytes.Length;
		num += bytes2.Length;
		num += bytes3.Length;
		num += bytes4.Length;
		num += bytes5.Length;
		num += bytes6.Length;
		// num is at least 33 here, so array is always set.
		if (num != 0)
		{
			int num2 = 0;
			array = new byte[num];
			for (int j = 0; j < list.Count; j++)
			{
				list[j].CopyTo(array, num2);
				num2 += list[j].Length;
			}
			byte2.CopyTo(array, num2);
			num2 += byte2.Length;
			byte3.CopyTo(array, num2);
			num2 += byte3.Length;
			byte4.CopyTo(array, num2);
			num2 += byte4.Length;
			bytes.CopyTo(array, num2);
			num2 += bytes.Length;
			bytes2.CopyTo(array, num2);
			num2 += bytes2.Length;
			bytes3.CopyTo(array, num2);
			num2 += bytes3.Length;
			bytes4.CopyTo(array, num2);
			num2 += bytes4.Length;
			bytes5.CopyTo(array, num2);
			num2 += bytes5.Length;
			bytes6.CopyTo(array, num2);
			num2 += bytes6.Length;
		}
		// Logged only when input_data has notes.
		if (input_data.Count > 0)
		{
			UnityEngine.Debug.Log("One Data Byte:" + input_data[0].GetByte().Length);
		}
		UnityEngine.Debug.Log("All Note Num:" + list.Count);
		UnityEngine.Debug.Log("Ret Note Length:" + array.Length);
		UnityEngine.Debug.Log("Ret Note size:" + num);
		return array;
	}

	/// <summary>
	/// Sums judge type a_Judge over all judge_count rows and columns, starting from the masked
	/// seed. Example: seed 5 and counts 2 and 3 give 10.
	/// </summary>
	private int GetJudgeNum(int a_Judge)
	{
		int num = 0;
		CMusicParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		num = (data.m_Seed & 0x3FFFFFFF);
		for (int i = 0; i < judge_count.Length; i++)
		{
			for (int j = 0; j < judge_count[i].Length; j++)
			{
				num += judge_count[i][j][a_Judge];
			}
		}
		return num;
	}

	/// <summary>
	/// Reuses existing lists rather than replacing them.
	/// </summary>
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
