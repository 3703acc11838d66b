using System;

/// <summary>
/// One recorded note input of the current live.
/// </summary>
public class CNoteParameter
{
	public string name;

	public int type;

	public int Frame;

	public float PosX;

	public float PosY;

	public bool IsPress;

	/// <summary>
	/// Packs Frame, PosX and PosY as 4 bytes each and IsPress as 1, in platform byte order: 13
	/// bytes per note.
	/// </summary>
	public byte[] GetByte()
	{
		byte[] array = BitConverter.GetBytes(Frame);
		byte[] array2 = BitConverter.GetBytes(PosX);
		byte[] array3 = BitConverter.GetBytes(PosY);
		byte[] array4 = BitConverter.GetBytes(IsPress);
		int num = array.Length + array2.Length + array3.Length + array4.Length;
		byte[] array5 = new byte[num];
		int num2 = 0;
		array.CopyTo(array5, num2);
		num2 += array.Length;
		array2.CopyTo(array5, num2);
		num2 += array2.Length;
		array3.CopyTo(array5, num2);
		num2 += array3.Length;
		array4.CopyTo(array5, num2);
		return array5;
	}
}
