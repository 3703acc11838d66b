/*
 * Binds a save file name to a typed parameter object for CSaveDataManager.
 */
using JsonFx.Json;

public class CSaveData<T> : CSaveDataBase where T : CSaveParameter
{
	public CSaveData(string a_FileName, T a_Data)
	{
		m_FileName = a_FileName;
		m_Data = a_Data;
	}
}
