/*
 * Finds the root of the full persistentDataPath and reads its free bytes through DriveInfo; any
 * exception is logged as a warning and gives 0.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// 端末ストレージの情報。保存先 (Application.persistentDataPath) のあるドライブの空き容量を返す。
/// </summary>
public class CStorage
{
	/// <summary>
	/// 空き容量 (byte)。取得できなければ 0
	/// </summary>
	public long GetAvailableSize()
	{
		try
		{
			string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
			return new DriveInfo(root).AvailableFreeSpace;
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("CStorage:GetAvailableSize:" + e.Message);
			return 0;
		}
	}
}
