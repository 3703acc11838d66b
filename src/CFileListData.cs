/*
 * ファイルリストの書式 (CResourceManager が読む初期リストとカテゴリ別リスト)
 *
 * UTF-8 のテキスト。行末は LF (CR は無視)。'#' で始まる行はコメント。
 *
 *   1行目 (コメントを除く最初の行) : 共通パス。空行でもよい。
 *   2行目以降 : 1行1エントリ。タブ区切りで
 *       <番号> TAB <ディレクトリ名> TAB <リソース名> [TAB <アセットバンドル名>]
 *     <番号>          読み出し側が渡すインデックス (0 始まり)。
 *                     カテゴリ別リストではデータID - 1、初期リストではカテゴリID (CDefine.FILE_CATEGORY)。
 *     <ディレクトリ名> 共通パスの後に付くディレクトリ。空でもよい。
 *     <リソース名>    Resources 内のパス末尾 (拡張子なし)、テーブルのファイル名 (".enc" は付けない)、
 *                     またはアセットバンドル内のアセット名。
 *     <アセットバンドル名> 空でなければアセットバンドル (外部ファイル) のエントリ。
 *                     ".unity3d" は付けない。サウンドでは外部ファイル名。
 *   共通パスとディレクトリ名は空でなければ '/' で終わる (無ければ補う)。
 *   番号が無いエントリは全て空文字を返す (IsAssetBundleData の -1 もここに入る)。
 *
 * 例 (カテゴリ別リスト: テーブル)
 *   Data/
 *   3	Table/	mst_config
 *   5	Table/	mst_genre
 *   → データID 4 のパスは "Data/Table/mst_config"
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Reads a file list (the layout above) from a TextAsset's bytes: the common path and, per entry,
/// its directory, resource name and asset bundle name.
/// </summary>
public class CFileListData
{
	// 解析済みリスト
	private class CList
	{
		public string m_sCommonPath = string.Empty;
		public Dictionary<int, string[]> m_Entry = new Dictionary<int, string[]>();
	}

	// エントリ内の並び
	private enum eFIELD
	{
		eDIRECTORY = 0,
		eRESOURCE,
		eASSET_BUNDLE,
		eMAX,
	}

	// 同じバイト列は一度だけ解析する
	private static ConditionalWeakTable<byte[], CList> m_ParseCache = new ConditionalWeakTable<byte[], CList>();

	/// <summary>共通パス</summary>
	public static string GetCommonPath(byte[] a_Data)
	{
		return Parse(a_Data).m_sCommonPath;
	}

	/// <summary>エントリのディレクトリ名</summary>
	public static string GetDirectoryName(byte[] a_Data, int a_Index)
	{
		return GetField(a_Data, a_Index, eFIELD.eDIRECTORY);
	}

	/// <summary>エントリのリソース名 (アセット名)</summary>
	public static string GetResourceName(byte[] a_Data, int a_Index)
	{
		return GetField(a_Data, a_Index, eFIELD.eRESOURCE);
	}

	/// <summary>エントリのアセットバンドル名。アセットバンドルでなければ空文字</summary>
	public static string GetAssetBundleName(byte[] a_Data, int a_Index)
	{
		return GetField(a_Data, a_Index, eFIELD.eASSET_BUNDLE);
	}

	private static string GetField(byte[] a_Data, int a_Index, eFIELD a_Field)
	{
		string[] entry;
		if (!Parse(a_Data).m_Entry.TryGetValue(a_Index, out entry))
		{
			return string.Empty;
		}
		return entry[(int)a_Field];
	}

	private static CList Parse(byte[] a_Data)
	{
		if (a_Data == null)
		{
			return new CList();
		}
		return m_ParseCache.GetValue(a_Data, ParseText);
	}

	private static CList ParseText(byte[] a_Data)
	{
		CList list = new CList();
		bool bCommon = false;
		string text = Encoding.UTF8.GetString(a_Data).TrimStart('\uFEFF');
		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			if (line.StartsWith("#"))
			{
				continue;
			}
			// 最初の行は共通パス
			if (!bCommon)
			{
				list.m_sCommonPath = DirectoryPath(line.Trim());
				bCommon = true;
				continue;
			}
			if (line.Trim().Length == 0)
			{
				continue;
			}
			string[] field = line.Split('\t');
			int index;
			if (field.Length < 3 || !int.TryParse(field[0].Trim(), out index))
			{
				UnityEngine.Debug.LogWarning("CFileListData: bad line: " + line);
				continue;
			}
			string[] entry = new string[(int)eFIELD.eMAX];
			entry[(int)eFIELD.eDIRECTORY] = DirectoryPath(field[1].Trim());
			entry[(int)eFIELD.eRESOURCE] = field[2].Trim();
			entry[(int)eFIELD.eASSET_BUNDLE] = (field.Length > 3) ? field[3].Trim() : string.Empty;
			list.m_Entry[index] = entry;
		}
		return list;
	}

	// 空でなければ '/' で終わらせる
	private static string DirectoryPath(string a_Path)
	{
		if (a_Path.Length > 0 && !a_Path.EndsWith("/"))
		{
			return a_Path + "/";
		}
		return a_Path;
	}
}
