/*
 * Owns five save slots, one per eDATA_TYPE, each pairing a fixed file name with a parameter
 * object. Save turns a slot into JSON, encrypts it with CComposite and writes it under
 * Application.persistentDataPath. Load reverses these steps and replaces the slot's object.
 * OnInitialize creates the slots, so it must run before any other call, and the append slot is
 * written on quit.
 */
using System;
using System.IO;
using UnityEngine;

public class CSaveDataManager : CMonoSingleton<CSaveDataManager>
{
	public enum eDATA_TYPE
	{
		eUSER_DATA = 0x0,
		eMUSIC_DATA = 0x1,
		eRESOURCE_DATA = 0x2,
		ePARTYTRACK_DATA = 0x3,
		eAPPEND_DATA = 0x4,
		eTYPE_MAX = 0x5,
	}

	private CSaveDataBase[] m_Data;

	private CComposite m_Composite = new CComposite();

	/// <summary>
	/// Set only when Read throws; a missing file leaves it false.
	/// </summary>
	private bool m_LastReadFailed;

	private string[] m_FileNameList = new string[5]
	{
		"6f6af23ygz5cagsr6_wwbabbgd5tmsh7.enc",
		"yicugr8tgetf5titt29hh25i_axu8fjk.enc",
		"dz2pr3ka4b3n93hw53d5jrwy_irsc9xh.enc",
		"pkpxme9iieczw2trpdkngf9h8gc4kiek.enc",
		"gdrpwny4m6cnb34fm2kf3ritgj758hxf.enc"
	};

	public override void OnInitialize()
	{
		m_Data = new CSaveDataBase[5];
		m_Data[0] = new CSaveData<CUserParameter>(m_FileNameList[0], new CUserParameter());
		m_Data[1] = new CSaveData<CMusicParameter>(m_FileNameList[1], new CMusicParameter());
		m_Data[2] = new CSaveData<CResourceParameter>(m_FileNameList[2], new CResourceParameter());
		m_Data[3] = new CSaveData<CPartyTrackResource>(m_FileNameList[3], new CPartyTrackResource());
		m_Data[4] = new CSaveData<CAppEndParameter>(m_FileNameList[4], new CAppEndParameter());
	}

	public void CreateData()
	{
		// A slot whose file was missing counts as read, so its defaults are written out; only a
		// slot whose read threw is left unsaved.
		Load<CUserParameter>(eDATA_TYPE.eUSER_DATA);
		bool userOk = !m_LastReadFailed;
		Load<CMusicParameter>(eDATA_TYPE.eMUSIC_DATA);
		bool musicOk = !m_LastReadFailed;
		Load<CResourceParameter>(eDATA_TYPE.eRESOURCE_DATA);
		bool resourceOk = !m_LastReadFailed;
		if (userOk)
		{
			Save(eDATA_TYPE.eUSER_DATA);
		}
		if (musicOk)
		{
			Save(eDATA_TYPE.eMUSIC_DATA);
		}
		if (resourceOk)
		{
			Save(eDATA_TYPE.eRESOURCE_DATA);
		}
		CMonoSingleton<CParamManager>.Instance.m_OptionParam.LoadFile();
	}

	public void Save(eDATA_TYPE a_Type)
	{
		Write(m_Data[(int)a_Type]);
	}

	public void Load<T>(eDATA_TYPE a_Type) where T : CSaveParameter
	{
		Read<T>(m_Data[(int)a_Type]);
	}

	/// <summary>
	/// Returns the slot's current object, or null when T does not match the slot's type. A later
	/// Load replaces the object, so references taken before that go stale.
	/// </summary>
	public T GetData<T>(eDATA_TYPE a_Type) where T : CSaveParameter
	{
		return m_Data[(int)a_Type].GetData() as T;
	}

	private bool Write(CSaveDataBase a_Data)
	{
		try
		{
			string path = UnityEngine.Application.persistentDataPath + "/" + a_Data.GetFileName();
			string json = a_Data.GetJsonData();
			byte[] contents = m_Composite.Encrypt(json);
			File.WriteAllBytes(path, contents);
			if (path.Contains(UnityEngine.Application.persistentDataPath))
			{
				return true;
			}
			return true;
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
			return false;
		}
	}

	private bool Read<T>(CSaveDataBase a_Data) where T : CSaveParameter
	{
		bool result = false;
		m_LastReadFailed = false;
		try
		{
			string path = UnityEngine.Application.persistentDataPath + "/" + a_Data.GetFileName();
			// A missing file returns false without an error log and leaves the slot's current
			// object unchanged.
			if (File.Exists(path))
			{
				byte[] bytes = File.ReadAllBytes(path);
				string a_Json = m_Composite.Decrypt(bytes);
				a_Data.SetJsonData<T>(a_Json);
				return true;
			}
			Debug.Log("Not Found File:" + path);
			return false;
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
			m_LastReadFailed = true;
			return false;
		}
	}

	private void OnApplicationQuit()
	{
		Save(eDATA_TYPE.eAPPEND_DATA);
	}
}
