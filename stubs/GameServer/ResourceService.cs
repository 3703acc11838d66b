// Stand-in for the game's data server (ResourceService): the resource list, the voice list and the files, from what ResourceBuild makes of data/.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace GameServer
{
	static class ResourceService
	{
		/// <summary>A file goes out in parts of this size; a shorter part (or none) is the last (CGetFileRequest).</summary>
		public const int kPartSize = 1024 * 1024;

		/// <summary>(session, OS, the client's resource version, cluster) → ByteArray: a zip of the list JSON {version, file:[...]}.
		/// The list is always sent whole (never 10001, "latest"): the client compares it with the list it saved, which may be gone.</summary>
		[Target("ResourceService.getResourceList")]
		static CAsResult getResourceList(Call c)
		{
			return c.Ok(new AMF.ByteArray(ListZip(false)));
		}

		/// <summary>(session, cluster) → ByteArray: the voice files' list, as getResourceList.</summary>
		[Target("ResourceService.getVoiceList")]
		static CAsResult getVoiceList(Call c)
		{
			return c.Ok(new AMF.ByteArray(ListZip(true)));
		}

		/// <summary>(session, dl_name, ver, part from 1) → ByteArray of that part; past the end no value (the client's empty last part).
		/// An unknown name answers 10001, a version other than the list's 20003 (the resources changed).</summary>
		[Target("ResourceService.getFile")]
		static CAsResult getFile(Call c)
		{
			Download d = ResourceBuild.Find(c.Str(1));
			int part = c.Int(3);
			if (d == null || part < 1) return c.Fail(StatusCodes.kStatusNoData, "ファイルがありません。");
			if (c.Int(2) != Server.ResourceVersion) return c.Fail(StatusCodes.kStatusResourceDLNeed, "データが更新されました。\nタイトル画面へ戻ります。");
			long offset = (long)(part - 1) * kPartSize;
			if (offset >= d.m_Bytes.Length) return c.Ok(null);
			byte[] bytes = new byte[Math.Min(kPartSize, d.m_Bytes.Length - offset)];
			Array.Copy(d.m_Bytes, offset, bytes, 0, bytes.Length);
			return c.Ok(new AMF.ByteArray(bytes));
		}

		static byte[] ListZip(bool voice)
		{
			List<object> files = new List<object>();
			foreach (Download d in ResourceBuild.All())
			{
				if (d.m_Voice != voice) continue;
				files.Add(new { fl_ininame = d.m_Name, fl_name = d.m_Name, fl_inisize = d.m_Bytes.Length, fl_size = d.m_Bytes.Length, fl_dlhash = d.m_Hash, ver = Server.ResourceVersion, dl_name = d.m_Name });
			}
			string json = JsonConvert.SerializeObject(new { version = Server.ResourceVersion, file = files });
			string name = voice ? "voice_list.json" : "resource_list.json";
			return ResourceBuild.Zip(new List<KeyValuePair<string, byte[]>> { new KeyValuePair<string, byte[]>(name, Encoding.UTF8.GetBytes(json)) });
		}
	}
}
