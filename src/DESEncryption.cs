/*
 * Encrypts a string's UTF-8 bytes with DES under a caller-supplied key and IV and returns Base64,
 * and Decrypt reverses each step. SecurePlayerPrefs calls both with the same key and IV, so its
 * values round-trip.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public static class DESEncryption
 {
     public static string Encrypt(string plainText, byte[] key, byte[] iv)
	{
		byte[] toEncryptArray = Encoding.UTF8.GetBytes(plainText);
		DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
		
		using (MemoryStream mStream = new MemoryStream())
		{
			using (CryptoStream cStream = new CryptoStream(mStream, provider.CreateEncryptor(key, iv), CryptoStreamMode.Write))
			{
				cStream.Write(toEncryptArray, 0, toEncryptArray.Length);
				// Writes the padded final block. Reading mStream before this would leave the last
				// block out.
				cStream.FlushFinalBlock();
				
				// ToArray runs inside the using blocks, before the streams are disposed.
				return Convert.ToBase64String(mStream.ToArray());
			}
		}
	}
	
	public static string Decrypt(string cipherText, byte[] key, byte[] iv)
	{
		byte[] toDecryptArray = Convert.FromBase64String(cipherText);
		DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
		
		using (MemoryStream mStream = new MemoryStream(toDecryptArray))
		{
			using (CryptoStream cStream = new CryptoStream(mStream, provider.CreateDecryptor(key, iv), CryptoStreamMode.Read))
			{
				// The ciphertext length bounds the plaintext length because padding only adds
				// bytes. Any part of the buffer that is not filled stays zero.
				byte[] decryptedArray = new byte[toDecryptArray.Length];
				
				// With throwOnEndOfStream false, this stops at end of stream without throwing. For
				// example, 5 plaintext bytes make 8 cipher bytes, and 5 are read here.
				cStream.ReadAtLeast(decryptedArray, decryptedArray.Length, false);
				
				// Trimming removes the unused zero bytes. It would also strip NUL characters at
				// either end of the original text.
				return Encoding.UTF8.GetString(decryptedArray).Trim("\0".ToCharArray());
			}
		}
	}
 
}
