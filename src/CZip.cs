/*
 * Wraps SharpZipLib for zip work. Compression packs a directory into an archive file. The
 * Decompression overloads open a file or byte array as a stream and pass it to one of three shared
 * routines: one extracts entries under a destination directory, one returns the bytes of a file
 * entry, and one returns a file entry decoded as UTF-8 text. Extraction checks each entry path
 * with IsInsideDirectory and skips any entry that would land outside the destination.
 */
using UnityEngine;
using System.IO;

public class CZip 
{
	/* ********************************************
		(de)compression　圧縮と圧縮解除指令
		
		デフォルトでは圧縮対象ディレクトリが基準になって
		Out側にもディレクトリが自動的に作成される
		
		そうではなく、フォルダそのままを圧縮する場合は
		SharpZipLibでは無理。
	******************************************** */
	public static void Compression(string a_srcPath , string a_destPath , bool a_bRecurse = true)
	{
		ICSharpCode.SharpZipLib.Zip.FastZip 	fz = new ICSharpCode.SharpZipLib.Zip.FastZip();
	
		fz.CreateEmptyDirectories = true;
		
		// The two null arguments pass no file or directory filter, and the flag set above keeps
		// empty directories in the archive.
		fz.CreateZip(a_destPath, a_srcPath, a_bRecurse, (string)null , (string)null); // 再帰的に圧縮する場合はtrue、ファイルだけにする場合はfalse
	}

	public static void Decompression(string a_srcPath , string a_destPath)
	{
		FileStream fs = new FileStream(a_srcPath, FileMode.Open, FileAccess.Read);
		DecompressionCommon(fs , a_destPath);
		fs.Close();
	}

	public static void Decompression(byte[] a_srcData , string a_destPath)
	{
		MemoryStream	ms = new MemoryStream(a_srcData);
		DecompressionCommon(ms , a_destPath);
		ms.Close();
	}

	public static byte[] Decompression(string a_srcPath)
	{
		byte[] ret;
		FileStream fs = new FileStream(a_srcPath, FileMode.Open, FileAccess.Read);
		ret = DecompressionMemoryCommon(fs);
		fs.Close();
		
		return ret;
	}

	public static byte[] Decompression(byte[] a_srcData)
	{
		byte[] ret;
		MemoryStream	ms = new MemoryStream(a_srcData);
		ret = DecompressionMemoryCommon(ms);
		ms.Close();
		
		return ret;
	}
	
	public static string DecompressionString(string a_srcPath)
	{
		string ret;
		FileStream fs = new FileStream(a_srcPath, FileMode.Open, FileAccess.Read);
		ret = DecompressionStringCommon(fs);
		fs.Close();
		
		return ret;
	}

	public static string DecompressionString(byte[] a_srcData)
	{
		string ret;
		MemoryStream	ms = new MemoryStream(a_srcData);
		ret = DecompressionStringCommon(ms);
		ms.Close();
		
		return ret;
	}

	public static void DecompressionCommon(Stream a_stream , string a_destPath)
	{
		Debug.Log ("Zip:Decompression:Start!");
			
		//zipファイルの展開
		ICSharpCode.SharpZipLib.Zip.ZipInputStream zis = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(a_stream);

		ICSharpCode.SharpZipLib.Zip.ZipEntry ze;
		//zipアーカイブから、エントリを取り出しては書き出しを繰り返す
		while ((ze = zis.GetNextEntry()) != null)
		{
			//エントリが圧縮ファイルの場合
			if (!ze.IsDirectory)
			{
				string getFileName = Path.GetFileName(ze.Name);
				// The directory part of the entry name is joined to a_destPath, so entry
				// "a/b/c.txt" with destination "out" is written to "out/a/b/c.txt".
				string getDirName  = Path.Combine(a_destPath, Path.GetDirectoryName(ze.Name));
				string getFilePath = Path.Combine(getDirName , getFileName);
				if (!IsInsideDirectory(a_destPath, getFilePath))
				{
					Debug.LogWarning("Zip:Decompression:Entry outside destination skipped:" + ze.Name);
					continue;
				}
				// Creating the parent directory first lets a file entry arrive before its
				// directory entry.
				Directory.CreateDirectory(getDirName);
				FileStream fs = new FileStream(getFilePath, FileMode.Create, FileAccess.Write);

				// Entry data is copied in 2048-byte chunks until Read returns 0 at the end of the
				// entry.
				byte[] buffer = new byte[2048];
				int size;

				//zipアーカイブから読み取ったデータを、ファイルに書き出す
				while ((size = zis.Read(buffer, 0, buffer.Length)) > 0)
				{
					fs.Write(buffer, 0, size);
				}
				fs.Close();
			}
			//エントリが圧縮フォルダの場合
			else
			{
				// For a directory entry such as "a/b/", GetDirectoryName drops the trailing
				// separator and yields "a/b", which is then created under the destination.
				string getDirName  = Path.Combine(a_destPath, Path.GetDirectoryName(ze.Name));
				if (!IsInsideDirectory(a_destPath, getDirName))
				{
					Debug.LogWarning("Zip:Decompression:Entry outside destination skipped:" + ze.Name);
					continue;
				}
				Directory.CreateDirectory(getDirName);
			}
		}
		Debug.Log ("Zip:Decompression:End!");
		zis.Close();
	}

	private static bool IsInsideDirectory(string a_basePath, string a_targetPath)
	{
		// Both paths are made absolute, and the base gets a trailing separator so that "/outer/f"
		// does not match base "/out". "/out/x/f" matches, and "/out" itself passes through the
		// equality check. The comparison is ordinal, so it is case-sensitive.
		string basePath = Path.GetFullPath(string.IsNullOrEmpty(a_basePath) ? "." : a_basePath);
		string targetPath = Path.GetFullPath(string.IsNullOrEmpty(a_targetPath) ? "." : a_targetPath);
		string separator = Path.DirectorySeparatorChar.ToString();
		if (!basePath.EndsWith(separator, System.StringComparison.Ordinal))
		{
			basePath += separator;
		}
		return targetPath.StartsWith(basePath, System.StringComparison.Ordinal) ||
		       string.Equals(targetPath + separator, basePath, System.StringComparison.Ordinal);
	}

	public static byte[] DecompressionMemoryCommon(Stream a_stream)
	{
		byte[] ret = null;
		
		Debug.Log ("Zip:Decompression:Start!");
			
		//zipファイルの展開
		ICSharpCode.SharpZipLib.Zip.ZipInputStream zis = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(a_stream);

		ICSharpCode.SharpZipLib.Zip.ZipEntry ze;
		//zipアーカイブから、エントリを取り出しては書き出しを繰り返す
		while ((ze = zis.GetNextEntry()) != null)
		{
			//エントリが圧縮ファイルの場合
			if (!ze.IsDirectory)
			{
				MemoryStream ms = new MemoryStream();
				
				byte[] buffer = new byte[2048];
				int size;

				//zipアーカイブから読み取ったデータを、ms に書き出す
				while ((size = zis.Read(buffer, 0, buffer.Length)) > 0)
				{
					ms.Write(buffer, 0, size);
				}
				// Each file entry overwrites ret, so the result is the last file entry's bytes, or
				// null if the archive holds no file entries.
				ret = ms.ToArray();
				ms.Close();
			}
		}
		Debug.Log ("Zip:Decompression:End!");
		zis.Close();
		
		return ret;
	}

	public static string DecompressionStringCommon(Stream a_stream)
	{
		string ret = string.Empty;
		
		Debug.Log ("Zip:Decompression:Start!");
			
		//zipファイルの展開
		ICSharpCode.SharpZipLib.Zip.ZipInputStream zis = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(a_stream);

		ICSharpCode.SharpZipLib.Zip.ZipEntry ze;
		//zipアーカイブから、エントリを取り出しては書き出しを繰り返す
		while ((ze = zis.GetNextEntry()) != null)
		{
			//エントリが圧縮ファイルの場合
			if (!ze.IsDirectory)
			{
				MemoryStream ms = new MemoryStream();
				
				byte[] buffer = new byte[2048];
				int size;

				//zipアーカイブから読み取ったデータを、ms に書き出す
				while ((size = zis.Read(buffer, 0, buffer.Length)) > 0)
				{
					ms.Write(buffer, 0, size);
				}
				// As in the byte version, the last file entry wins, and an archive with no file
				// entries yields an empty string.
				ret = System.Text.Encoding.GetEncoding("utf-8").GetString(ms.ToArray());
				ms.Close();
			}
		}
		Debug.Log ("Zip:Decompression:End!");
		zis.Close();
		
		return ret;
	}
}
