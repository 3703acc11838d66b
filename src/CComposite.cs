/*
 * Encrypts text with AES under a fixed key and decrypts it back: Encrypt puts a fresh random IV in
 * front of the ciphertext of the UTF-8 text, and Decrypt takes the first 16 bytes as that IV.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 保存データ・テーブル・リソースリストの暗号化と復号。AES (CBC) で、先頭16バイトが IV。
/// </summary>
public class CComposite
{
	// 暗号鍵 (32バイト)
	private static readonly byte[] m_Key = Encoding.ASCII.GetBytes("k7Qw2mZp9xLc4vRt8nBy3hJd6sFg1aUe");

	public byte[] Encrypt(string a_Text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = m_Key;
			aes.GenerateIV();
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(aes.IV, 0, aes.IV.Length);
				using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					byte[] data = Encoding.UTF8.GetBytes(a_Text);
					cs.Write(data, 0, data.Length);
				}
				// This is read after the CryptoStream is disposed, which writes the final padded
				// block.
				return ms.ToArray();
			}
		}
	}

	public string Decrypt(byte[] a_Data)
	{
		using (Aes aes = Aes.Create())
		{
			byte[] iv = new byte[16];
			// Input shorter than 16 bytes throws here.
			System.Array.Copy(a_Data, iv, 16);
			aes.Key = m_Key;
			aes.IV = iv;
			using (MemoryStream ms = new MemoryStream(a_Data, 16, a_Data.Length - 16))
			using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
			using (StreamReader sr = new StreamReader(cs, Encoding.UTF8))
			{
				return sr.ReadToEnd();
			}
		}
	}
}
