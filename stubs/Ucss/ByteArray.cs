// Stand-in for AMF's ByteArray: the bytes of a file the data server sends, read out in order.
using System;

namespace AMF
{
	public class ByteArray
	{
		byte[] m_Data;
		uint m_Position;

		public ByteArray(byte[] data) { m_Data = data ?? new byte[0]; }

		public uint Length { get { return (uint)m_Data.Length; } }

		/// <summary>Copies length bytes from the read position into bytes at offset, and moves the position on.</summary>
		public void ReadBytes(byte[] bytes, uint offset, uint length)
		{
			if (m_Position + length > Length) throw new IndexOutOfRangeException("ByteArray: end of data");
			Array.Copy(m_Data, m_Position, bytes, offset, length);
			m_Position += length;
		}
	}
}
