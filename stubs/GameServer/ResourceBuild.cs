// Stand-in for the data server's build: makes the files the client downloads from the plain files of data/ (file lists, tables, JSON resources, help pages), encrypting with CComposite where the client decrypts; a file is built again only when its sources change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace GameServer
{
	/// <summary>One file the client downloads: its name (fl_name, dl_name), bytes and lower-case sha1; voice files go in the voice list.</summary>
	public class Download
	{
		public string m_Name;
		public byte[] m_Bytes;
		public string m_Hash;
		public bool m_Voice;
	}

	/// <summary>
	/// What data/ turns into, walking the file lists as the client reads them (CResourceManager):
	/// - a category list that InitList names with a bundle: "FileList/&lt;bundle&gt;.unity3d" holding "&lt;resource&gt;.txt" from data/Download/FileList/;
	/// - a table entry (category 12): "&lt;path&gt;&lt;resource&gt;.enc", the JSON data/Download/&lt;path&gt;&lt;resource&gt;.json encrypted;
	/// - a JSON entry (category 11): "&lt;path&gt;&lt;bundle&gt;.unity3d" (a zip, as the AssetBundle stand-in reads it) holding "&lt;resource&gt;.bytes", that JSON encrypted;
	/// - a sound entry with an external file (categories 3, 16): its cue sheet "sound/[voice/]&lt;name&gt;.acb" and ".awb", saved by the client under
	///   ExternalFile/Sound/External/[Voice/]; data/ ships no audio and the CRI stand-in reads none, so a cue sheet is a blank holding its name;
	/// - each folder of data/Download/Html/ that holds files: "html/&lt;folder path&gt;.zip", which the client unpacks into ExternalFile/Html/.
	/// </summary>
	public static class ResourceBuild
	{
		const string kSoundDir = "Sound/External/";
		const string kVoiceDir = "Sound/External/Voice/";

		/// <summary>How one download is made: a zip of its parts, or its single part as is.</summary>
		class Plan
		{
			public string m_Name;
			public bool m_Zip;
			public bool m_Voice;
			/// <summary>Entry name in the zip, source file (null: a blank holding the download's name), encrypt.</summary>
			public List<Tuple<string, string, bool>> m_Parts = new List<Tuple<string, string, bool>>();
		}

		static Dictionary<string, KeyValuePair<string, Download>> s_Built = new Dictionary<string, KeyValuePair<string, Download>>();

		static string ContentDir { get { return Resources.ContentDir; } }

		/// <summary>data/Download: the plain sources of what is only downloaded.</summary>
		public static string DownloadDir { get { return Path.Combine(ContentDir, "Download"); } }

		/// <summary>Every download, sorted by name (ordinal).</summary>
		public static List<Download> All()
		{
			SortedDictionary<string, Plan> plans = new SortedDictionary<string, Plan>(StringComparer.Ordinal);
			byte[] init = File.ReadAllBytes(Path.Combine(ContentDir, "Resources", "FileList", "InitList.txt"));
			string common = CFileListData.GetCommonPath(init);
			foreach (int category in Indices(init))
			{
				string path = common + CFileListData.GetDirectoryName(init, category);
				string resource = CFileListData.GetResourceName(init, category);
				string bundle = CFileListData.GetAssetBundleName(init, category);
				string source = bundle.Length > 0 ? Source(path + resource + ".txt") : Path.Combine(ContentDir, "Resources", path + resource + ".txt");
				if (!File.Exists(source))
				{
					Debug.LogWarning("ResourceBuild: no list for category " + category + ": " + source);
					continue;
				}
				if (bundle.Length > 0) Add(plans, path + bundle + ".unity3d", true, false, resource + ".txt", source, false);
				AddEntries(plans, category, File.ReadAllBytes(source));
			}
			AddHtml(plans, Path.Combine(DownloadDir, "Html"), "html/");
			List<Download> all = new List<Download>();
			foreach (Plan plan in plans.Values) all.Add(Build(plan));
			return all;
		}

		/// <summary>The download of that name, or null.</summary>
		public static Download Find(string name)
		{
			foreach (Download d in All())
				if (d.m_Name == name) return d;
			return null;
		}

		static string Source(string path) { return Path.Combine(DownloadDir, path); }

		/// <summary>The entry numbers of a file list (CFileListData's layout: comments, the common path, then one entry a line).</summary>
		static List<int> Indices(byte[] list)
		{
			List<int> indices = new List<int>();
			bool common = false;
			foreach (string line in Encoding.UTF8.GetString(list).TrimStart('\uFEFF').Split('\n'))
			{
				if (line.StartsWith("#")) continue;
				if (!common)
				{
					common = true;
					continue;
				}
				int index;
				string[] field = line.Split('\t');
				if (field.Length >= 3 && int.TryParse(field[0].Trim(), out index)) indices.Add(index);
			}
			return indices;
		}

		static void AddEntries(SortedDictionary<string, Plan> plans, int category, byte[] list)
		{
			string common = CFileListData.GetCommonPath(list);
			foreach (int index in Indices(list))
			{
				string path = common + CFileListData.GetDirectoryName(list, index);
				string resource = CFileListData.GetResourceName(list, index);
				string bundle = CFileListData.GetAssetBundleName(list, index);
				if (category == (int)CDefine.FILE_CATEGORY.kTABLE && bundle.Length == 0)
				{
					Add(plans, path + resource + ".enc", false, false, null, Source(path + resource + ".json"), true);
				}
				else if (category == (int)CDefine.FILE_CATEGORY.kJSON && bundle.Length > 0)
				{
					Add(plans, path + bundle + ".unity3d", true, false, resource + ".bytes", Source(path + resource + ".json"), true);
				}
				else if ((category == (int)CDefine.FILE_CATEGORY.kSOUND || category == (int)CDefine.FILE_CATEGORY.kFIXEDSOUND) && bundle.Length > 0)
				{
					string sheet = path + bundle;
					bool voice = sheet.StartsWith(kVoiceDir, StringComparison.Ordinal);
					if (voice) sheet = "sound/voice/" + sheet.Substring(kVoiceDir.Length);
					else if (sheet.StartsWith(kSoundDir, StringComparison.Ordinal)) sheet = "sound/" + sheet.Substring(kSoundDir.Length);
					else
					{
						Debug.LogWarning("ResourceBuild: a downloaded sound must be under " + kSoundDir + ": " + sheet);
						continue;
					}
					Add(plans, sheet + ".acb", false, voice, null, null, false);
					Add(plans, sheet + ".awb", false, voice, null, null, false);
				}
			}
		}

		/// <summary>One zip a folder that holds files, its entries under the folder's name.</summary>
		static void AddHtml(SortedDictionary<string, Plan> plans, string dir, string name)
		{
			if (!Directory.Exists(dir)) return;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
				Add(plans, name.TrimEnd('/') + ".zip", true, false, Path.GetFileName(dir) + "/" + Path.GetFileName(file), file, false);
			string[] subs = Directory.GetDirectories(dir);
			Array.Sort(subs, StringComparer.Ordinal);
			foreach (string sub in subs) AddHtml(plans, sub, name + Path.GetFileName(sub) + "/");
		}

		static void Add(SortedDictionary<string, Plan> plans, string name, bool zip, bool voice, string entry, string source, bool encrypt)
		{
			if (source != null && !File.Exists(source))
			{
				Debug.LogWarning("ResourceBuild: missing " + source + " for " + name);
				return;
			}
			Plan plan;
			if (!plans.TryGetValue(name, out plan)) plans.Add(name, plan = new Plan { m_Name = name, m_Zip = zip, m_Voice = voice });
			foreach (var part in plan.m_Parts)
				if (part.Item1 == entry) return;
			plan.m_Parts.Add(Tuple.Create(entry, source, encrypt));
		}

		/// <summary>The plan's file, from the cache while its sources are unchanged (an encryption is new each time, so the hash sent in the list must stay the file's).</summary>
		static Download Build(Plan plan)
		{
			List<KeyValuePair<string, byte[]>> parts = new List<KeyValuePair<string, byte[]>>();
			StringBuilder stamp = new StringBuilder(plan.m_Name);
			foreach (var part in plan.m_Parts)
			{
				byte[] plain = part.Item2 == null ? Encoding.UTF8.GetBytes("CRI cue sheet stand-in: " + plan.m_Name) : File.ReadAllBytes(part.Item2);
				parts.Add(new KeyValuePair<string, byte[]>(part.Item1, plain));
				stamp.Append('\n').Append(part.Item1).Append(part.Item3).Append(Sha1(plain));
			}
			KeyValuePair<string, Download> cached;
			if (s_Built.TryGetValue(plan.m_Name, out cached) && cached.Key == stamp.ToString()) return cached.Value;

			CComposite composite = new CComposite();
			for (int i = 0; i < parts.Count; i++)
				if (plan.m_Parts[i].Item3) parts[i] = new KeyValuePair<string, byte[]>(parts[i].Key, composite.Encrypt(Encoding.UTF8.GetString(parts[i].Value).TrimStart('\uFEFF')));
			byte[] bytes = plan.m_Zip ? Zip(parts) : parts[0].Value;
			Download d = new Download { m_Name = plan.m_Name, m_Bytes = bytes, m_Hash = Sha1(bytes), m_Voice = plan.m_Voice };
			s_Built[plan.m_Name] = new KeyValuePair<string, Download>(stamp.ToString(), d);
			return d;
		}

		public static byte[] Zip(List<KeyValuePair<string, byte[]>> files)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipOutputStream zip = new ZipOutputStream(ms))
			{
				foreach (var file in files)
				{
					zip.PutNextEntry(new ZipEntry(file.Key));
					zip.Write(file.Value, 0, file.Value.Length);
					zip.CloseEntry();
				}
			}
			return ms.ToArray();
		}

		public static string Sha1(byte[] data)
		{
			StringBuilder sb = new StringBuilder(40);
			foreach (byte b in SHA1.HashData(data)) sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}
}
