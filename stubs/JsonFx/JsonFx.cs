// Stand-in for JsonFx.Json: JsonReader and JsonWriter, handing on to Newtonsoft.Json over public fields and properties.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			MissingMemberHandling = MissingMemberHandling.Ignore,
			NullValueHandling = NullValueHandling.Ignore,
		};

		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, s_Settings);
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value);
		}
	}
}
