/*
 * Keeps strings in PlayerPrefs under MD5-hashed entry names, with DES-encrypted values and a
 * companion checksum entry. SetString writes two entries: the ciphertext under MD5(key), and
 * MD5(ciphertext + SecretKey) under MD5(key + "CHECKSUM"). GetString reads both, recomputes the
 * checksum and decrypts only on a match. Otherwise it returns the default. Save passes through to
 * PlayerPrefs.Save to write pending entries.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public static class SecurePlayerPrefs
{
	#region Private Members
	private static byte[] Key = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
	private static byte[] IV = { 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
	private static string SecretKey = "CHANGE_ME_SECRET";
	
	#endregion
	
	#region Public Functions
	
	/// <summary>
	/// Encrypts the value, generates the hash and stores them in PlayerPrefs
	/// </summary>
	public static void SetString(string key, string value)
	{
		string md5Key = GenerateMD5(key);
		string encryptedValue = DESEncryption.Encrypt(value, Key, IV);
		
		PlayerPrefs.SetString(md5Key, encryptedValue);
		
		// A separate entry name per key keeps the checksum from colliding with the value entry.
		string md5KeyChecksum = GenerateMD5(key + "CHECKSUM");
		// Binds the checksum to SecretKey, so a changed ciphertext without a matching checksum
		// fails the check in GetString.
		string md5EncValue = GenerateMD5(encryptedValue + SecretKey);
		
		PlayerPrefs.SetString(md5KeyChecksum, md5EncValue);
	}
	
	/// <summary>
	/// Returns the value from PlayerPrefs by decrypting it.
	/// Returns the default value if the stored value is missing or tampered with
	/// </summary>
	public static string GetString(string key, string defaultValue = "")
	{
		string md5Key = GenerateMD5(key);
		string md5KeyChecksum = GenerateMD5(key + "CHECKSUM");
		
		// A missing entry of either kind gives the default. A value stored with plain PlayerPrefs
		// under the raw key is never found here, because entry names are hashed.
		if(!PlayerPrefs.HasKey(md5Key) || !PlayerPrefs.HasKey(md5KeyChecksum))
			return defaultValue;
		
		string encryptedValue = PlayerPrefs.GetString(md5Key);
		
		string md5EncValue = GenerateMD5(encryptedValue + SecretKey);
		
		string retrievedChecksum = PlayerPrefs.GetString(md5KeyChecksum);
		
		// Compares the Base64 strings of both hashes. A mismatch returns the default instead of
		// throwing.
		if(!md5EncValue.Equals(retrievedChecksum))
			return defaultValue;
		
		return DESEncryption.Decrypt(encryptedValue, Key, IV);
	}
	#endregion
	
	#region Private Functions
	
	/// <summary>
	/// Generates the Base64-encoded MD5 hash of the text
	/// </summary>
	private static string GenerateMD5(string text)
	{
		// A new MD5 instance is created per call. The 16-byte hash becomes a 24-character Base64
		// string used as an entry name or checksum.
		MD5 md5 = MD5.Create();
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		byte[] hash = md5.ComputeHash(bytes);
		return Convert.ToBase64String(hash);
	}

    public static void Save()
    {
        PlayerPrefs.Save();
    }
	#endregion
}
