// Stand-in for the game server's master data: the client's tables (data/Download/Table) read as the client reads them, and the server's own (data/Server).
using System.IO;
using UnityEngine;

namespace GameServer
{
	static class MasterData
	{
		/// <summary>A client table, e.g. Table&lt;CMstCharacter&gt;("mst_character").</summary>
		public static T Table<T>(string name) { return Read<T>(Path.Combine("Download", "Table", name + ".json")); }

		/// <summary>A table only the server holds (login bonuses, information, announcements, targets).</summary>
		public static T Server<T>(string name) { return Read<T>(Path.Combine("Server", name + ".json")); }

		static T Read<T>(string path) { return JsonFx.Json.JsonReader.Deserialize<T>(File.ReadAllText(Path.Combine(Resources.ContentDir, path))); }
	}
}
