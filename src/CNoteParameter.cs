/*
 * Holds one recorded note input. GetByte packs Frame, PosX, PosY and IsPress in that order with
 * BitConverter, giving 4 + 4 + 4 + 1 = 13 bytes; name and type are left out. CMusicParameter joins
 * these blocks into its input buffer.
 */
using System;

public class CNoteParameter
{
	public string name;

	public int type;

	public int Frame;

	public float PosX;

	public float PosY;

	public bool IsPress;

	public byte[] GetByte()
	{
		byte[] frameBytes = BitConverter.GetBytes(Frame);
		byte[] posXBytes = BitConverter.GetBytes(PosX);
		byte[] posYBytes = BitConverter.GetBytes(PosY);
		byte[] isPressBytes = BitConverter.GetBytes(IsPress);
		int totalLength = frameBytes.Length + posXBytes.Length + posYBytes.Length + isPressBytes.Length;
		byte[] noteBytes = new byte[totalLength];
		int offset = 0;
		frameBytes.CopyTo(noteBytes, offset);
		offset += frameBytes.Length;
		posXBytes.CopyTo(noteBytes, offset);
		offset += posXBytes.Length;
		posYBytes.CopyTo(noteBytes, offset);
		offset += posYBytes.Length;
		isPressBytes.CopyTo(noteBytes, offset);
		return noteBytes;
	}
}
