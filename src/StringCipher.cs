/*
 * Symmetric string encryption with Rijndael using one fixed key and IV, turning UTF-8 text into
 * Base64 and back. Encrypt and Decrypt return null on any failure inside their try, and the
 * OrEmpty wrappers turn that null into an empty string unless allowNull is true.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class StringCipher
{
	private static string Key
	{
		get
		{
			return "REPLACE_WITH_32_BYTE_AES_KEY_000";
		}
	}

	private static string InitVector
	{
		get
		{
			return "REPLACE_IV_16B__";
		}
	}

	public static string Encrypt(string text)
	{
		// The UTF-8 byte lengths of Key and InitVector must suit Rijndael's defaults: a key of 16,
		// 24 or 32 bytes and a 16-byte IV for the 128-bit block.
		byte[] key = Encoding.UTF8.GetBytes(Key);
		byte[] iv = Encoding.UTF8.GetBytes(InitVector);
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		string result = null;
		Rijndael rijndael = Rijndael.Create();
		try
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(key, iv), CryptoStreamMode.Write))
				{
					cryptoStream.Write(bytes, 0, bytes.Length);
					cryptoStream.FlushFinalBlock();
					result = Convert.ToBase64String(memoryStream.ToArray());
				}
			}
		}
		catch
		{
		}
		rijndael.Clear();
		return result;
	}

	public static string EncryptOrEmpty(string text, bool allowNull)
	{
		string encrypted = Encrypt(text);
		if (!allowNull)
		{
			if (encrypted != null)
			{
				return encrypted;
			}
			return string.Empty;
		}
		return encrypted;
	}

	public static string Decrypt(string text)
	{
		byte[] key = Encoding.UTF8.GetBytes(Key);
		byte[] iv = Encoding.UTF8.GetBytes(InitVector);
		// Base64 parsing runs before the try, so malformed input throws FormatException instead of
		// returning null.
		byte[] buffer = Convert.FromBase64String(text);
		string result = null;
		Rijndael rijndael = Rijndael.Create();
		try
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateDecryptor(key, iv), CryptoStreamMode.Write))
				{
					cryptoStream.Write(buffer, 0, buffer.Length);
					cryptoStream.FlushFinalBlock();
					result = Encoding.UTF8.GetString(memoryStream.ToArray());
				}
			}
		}
		catch
		{
		}
		rijndael.Clear();
		return result;
	}

	public static string DecryptOrEmpty(string text, bool allowNull)
	{
		string decrypted = Decrypt(text);
		if (!allowNull)
		{
			if (decrypted != null)
			{
				return decrypted;
			}
			return string.Empty;
		}
		return decrypted;
	}
}
