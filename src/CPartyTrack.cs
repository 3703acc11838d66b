/*
 * Wraps the Partytrack SDK calls in static state. InitPartyTrack starts the SDK once, and
 * SetPartyTrack then sets the player ID and loads a table of per-event sent flags from save data.
 * Only after both calls does m_State reach 2, which both send methods require. SendPartyTrack
 * sends an event ID taken from a fixed table indexed by PARTYTRACK_TYPE, and for some types
 * records the event as sent.
 */
using UnityEngine;

public class CPartyTrack
{
	private static string m_PlayerID = string.Empty;

	private const int m_version = 1;

	private static byte[] m_partytrack_data;

	/// <summary>
	/// 0 before start, 1 after InitPartyTrack and 2 after SetPartyTrack. Each step returns early
	/// once its level is reached, so repeated calls are ignored.
	/// </summary>
	private static int m_State = 0;

	public enum PARTYTRACK_TYPE
	{
		LOGIN = 0x0,
		IDOL_UNLOCK = 0x1,
		IDOL_CLASS_OPEN = 0x2,
		IDOL_LEVEL_REACH_LV5 = 0x3,
		IDOL_LEVEL_REACH_LV10 = 0x4,
		IDOL_LEVEL_REACH_LV15 = 0x5,
		IDOL_LEVEL_REACH_LV20 = 0x6,
		IDOL_LEVEL_REACH_LV25 = 0x7,
		IDOL_LEVEL_REACH_LV30 = 0x8,
		IDOL_LEVEL_REACH_LV35 = 0x9,
		IDOL_LEVEL_REACH_LV40 = 0xA,
		IDOL_LEVEL_REACH_LV45 = 0xB,
		IDOL_LEVEL_REACH_LV50 = 0xC,
		OPEN_STORY_INITIAL_PLAY = 0xD,
		BUY_STARCRYSTAL1 = 0xE,
		BUY_STARCRYSTAL6 = 0xF,
		BUY_STARCRYSTAL12 = 0x10,
		BUY_STARCRYSTAL30 = 0x11,
		BUY_STARCRYSTAL60 = 0x12,
		BUY_STARCRYSTAL82 = 0x13,
		PLAY_LIVE_10_TIMES = 0x14,
		WEAR_GACHA = 0x15,
		ACCE_GACHA = 0x16,
		PARTYTRACK_TYPE_MAX = 0x17,
	}

	private enum eSTATE
	{
		eSTART = 0x0,
		eINIT_OK = 0x1,
		eSET_OK = 0x2,
	}

	public static void InitPartyTrack()
	{
		if (m_State >= 1)
		{
			return;
		}
		Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");
		m_State = 1;
	}

	public static void SetPartyTrack(string a_PlayerID)
	{
		if (m_State >= 2)
		{
			return;
		}
		m_PlayerID = a_PlayerID;
		Partytrack.setConfigure(Partytrack.ClientID, m_PlayerID);
		CMonoSingleton<CSaveDataManager>.Instance.Load<CPartyTrackResource>(CSaveDataManager.eDATA_TYPE.ePARTYTRACK_DATA);
		CPartyTrackResource data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CPartyTrackResource>(CSaveDataManager.eDATA_TYPE.ePARTYTRACK_DATA);
		if (data != null)
		{
			// Saved data from another version is copied into a new 23-byte table, one byte per
			// type below PARTYTRACK_TYPE_MAX. Data of the current version is used as stored.
			if (data.version != 1)
			{
				m_partytrack_data = new byte[23];
				if (data.m_Data != null)
				{
					for (int i = 0; i < data.m_Data.Length; i++)
					{
						m_partytrack_data[i] = data.m_Data[i];
					}
					for (int j = data.m_Data.Length; j > 23; j++)
					{
						m_partytrack_data[j] = 0;
					}
				}
			}
			else
			{
				m_partytrack_data = data.m_Data;
			}
		}
		// Covers a missing record or missing data; the new table starts with every event unsent.
		if (m_partytrack_data == null)
		{
			m_partytrack_data = new byte[23];
		}
		m_State = 2;
	}

	/// <summary>
	/// A non-zero byte means sent. Out-of-range types, and any type before the table is loaded,
	/// read as not sent.
	/// </summary>
	public static bool IsSendPartyTrack(PARTYTRACK_TYPE a_type)
	{
		if (m_partytrack_data != null)
		{
			int num = (int)a_type;
			if (0 <= num && num < m_partytrack_data.Length)
			{
				return m_partytrack_data[num] != 0;
			}
		}
		return false;
	}

	public static void SendPartyTrack(PARTYTRACK_TYPE a_type)
	{
		if (m_State != 2)
		{
			return;
		}
		int num = (int)a_type;
		if (m_partytrack_data != null && 0 <= num && num < m_partytrack_data.Length && m_partytrack_data[num] == 0)
		{
			// Among the named types, only LOGIN and PLAY_LIVE_10_TIMES reach the default branch
			// that sets the flag and saves the table. The listed types are sent without being
			// recorded, so they pass the sent check again on the next call.
			switch (a_type)
			{
			case PARTYTRACK_TYPE.IDOL_UNLOCK:
			case PARTYTRACK_TYPE.IDOL_CLASS_OPEN:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV5:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV10:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV15:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV20:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV25:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV30:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV35:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV40:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV45:
			case PARTYTRACK_TYPE.IDOL_LEVEL_REACH_LV50:
			case PARTYTRACK_TYPE.OPEN_STORY_INITIAL_PLAY:
			case PARTYTRACK_TYPE.BUY_STARCRYSTAL1:
			case PARTYTRACK_TYPE.BUY_STARCRYSTAL6:
			case PARTYTRACK_TYPE.BUY_STARCRYSTAL12:
			case PARTYTRACK_TYPE.BUY_STARCRYSTAL30:
			case PARTYTRACK_TYPE.BUY_STARCRYSTAL60:
			case PARTYTRACK_TYPE.BUY_STARCRYSTAL82:
			case PARTYTRACK_TYPE.WEAR_GACHA:
			case PARTYTRACK_TYPE.ACCE_GACHA:
				break;
			default:
				m_partytrack_data[num] = 1;
				CPartyTrackResource data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CPartyTrackResource>(CSaveDataManager.eDATA_TYPE.ePARTYTRACK_DATA);
				data.m_Data = m_partytrack_data;
				data.version = 1;
				CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.ePARTYTRACK_DATA);
				break;
			}
			int[] array = new int[23]
			{
				48456, 48696, 48697, 48698, 48699, 48700, 48701, 48702, 48703, 48704,
				48705, 48706, 48707, 48708, 48709, 48710, 48711, 48712, 48713, 48714,
				48715, 48716, 48717
			};
			// Entries follow enum order, so a type's value indexes its event ID directly.
			if (0 <= num && num < array.Length)
			{
				Partytrack.sendEvent(array[num]);
			}
			Debug.Log("PartyTrack 送信 " + a_type);
		}
		else
		{
			Debug.Log("PartyTrack 送信済み " + a_type);
		}
	}

	public static void SendPartyTrackPayment(double a_num)
	{
		// Runs only after SetPartyTrack has finished; otherwise the payment is dropped without any
		// log.
		if (m_State == 2)
		{
			Partytrack.sendPayment("スタークリスタル", 1, "JPY", a_num);
			Debug.Log("PartyTrackPayment 送信 " + a_num);
		}
	}
}
