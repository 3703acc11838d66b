//----------------------------------------------
//	CMorphData.cs
//      モーフ(表情)パックデータの読み出し
//----------------------------------------------

/// <summary>
/// Reads a morph resource in place. Layout (little endian): int32 pack count, int32 key count,
/// then for each pack one float32 weight (0..1) per blend-shape key. A key the data does not hold
/// reads as -1, which CMorphBase leaves untouched.
/// </summary>
public class CMorphData
{
	private const int kHEADER_SIZE = 8;

	/// <summary>
	/// パック数
	/// </summary>
	public static int GetDataNum(byte[] a_Bytes)
	{
		if (a_Bytes == null || a_Bytes.Length < kHEADER_SIZE)
		{
			return 0;
		}
		return System.BitConverter.ToInt32(a_Bytes, 0);
	}

	/// <summary>
	/// キー数(1パックあたり)
	/// </summary>
	private static int GetKeyNum(byte[] a_Bytes)
	{
		if (a_Bytes == null || a_Bytes.Length < kHEADER_SIZE)
		{
			return 0;
		}
		return System.BitConverter.ToInt32(a_Bytes, 4);
	}

	/// <summary>
	/// 指定パック(0から)の指定キーのウエイト
	/// </summary>
	public static float GetData(byte[] a_Bytes, int a_iIndex, int a_iKey)
	{
		int num = GetDataNum(a_Bytes);
		int keyNum = GetKeyNum(a_Bytes);
		if (a_iIndex < 0 || a_iIndex >= num || a_iKey < 0 || a_iKey >= keyNum)
		{
			return -1.0f;
		}
		int offset = kHEADER_SIZE + (a_iIndex * keyNum + a_iKey) * 4;
		if (offset + 4 > a_Bytes.Length)
		{
			return -1.0f;
		}
		return System.BitConverter.ToSingle(a_Bytes, offset);
	}
}
