/*
 * Holds one save file's name and data object and converts the data to and from JSON with JsonFx.
 * SetJsonData replaces the data object instead of filling the old one.
 */
using JsonFx.Json;

public abstract class CSaveDataBase
{
	protected string m_FileName;

	protected CSaveParameter m_Data;

	public string GetFileName()
	{
		return m_FileName;
	}

	public CSaveParameter GetData()
	{
		return m_Data;
	}

	public string GetJsonData()
	{
		return JsonWriter.Serialize(m_Data);
	}

	public void SetJsonData<T>(string a_Json) where T : CSaveParameter
	{
		m_Data = JsonReader.Deserialize<T>(a_Json);
	}
}
