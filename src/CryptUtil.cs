using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the save files (AES, CBC). Decrypting leaves the padding bytes in place: the caller
/// finds where its data ends by the marker it wrote before encrypting.
/// </summary>
public class CryptUtil
{
	private const string PASSWORD = "tsuchinoko-save";
	private const int BLOCK = 16;

	public static byte[] Encrypt(byte[] bytes)
	{
		// Zero bytes fill the last block.
		byte[] padded = new byte[(bytes.Length + BLOCK - 1) / BLOCK * BLOCK];
		bytes.CopyTo(padded, 0);
		using (Aes aes = CreateAes())
		{
			return aes.EncryptCbc(padded, aes.IV, PaddingMode.None);
		}
	}

	public static byte[] Decrypt(byte[] bytes)
	{
		using (Aes aes = CreateAes())
		{
			return aes.DecryptCbc(bytes, aes.IV, PaddingMode.None);
		}
	}

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(PASSWORD));
		aes.Key = hash;
		aes.IV = MD5.HashData(hash);
		return aes;
	}
}
