using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads and writes AES files with a key and IV built from the two constants below. Every method
/// uses the same pair, so a file only decrypts with the constants it was written with.
/// </summary>
public static class Encryption {

	private const string key_seed = "PLACEHOLDER_KEY_SEED_32_CHARS_00";
	private const string IV_seed = "PLACEHOLDER_IV16";

    public static bool CreateEncryptedFile(string plain_file, string encrypted_file)
    {
        try
        {
            string source = File.ReadAllText(plain_file);
            // The UTF-8 bytes of the seed become the key. AES takes 16, 24 or 32 bytes, so the
            // seed's byte length sets the key size, and any other length makes the Key setter
            // throw.
            byte[] Key = System.Text.Encoding.UTF8.GetBytes(key_seed);
            // The IV must be exactly 16 bytes, the AES block size.
            byte[] IV = System.Text.Encoding.UTF8.GetBytes(IV_seed);
            // An empty source file throws before anything is written, so no output file is created
            // and false is returned.
            File.WriteAllBytes(encrypted_file, EncryptStringToBytes_Aes(source, Key, IV));
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
        return true;
    }

    public static bool CreateUnencryptedFile(string plain_file, string encrypted_file)
    {
        try
        {
            string source = DecryptStringFromBytes_Aes(File.ReadAllBytes(encrypted_file), System.Text.Encoding.UTF8.GetBytes(key_seed), System.Text.Encoding.UTF8.GetBytes(IV_seed));
			File.WriteAllText(plain_file, source);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
        return true;
    }

    public static string[] ReadEncryptedFile(string encrypted_file)
    {
        try
        {
			string source = DecryptStringFromBytes_Aes(File.ReadAllBytes(encrypted_file), System.Text.Encoding.UTF8.GetBytes(key_seed), System.Text.Encoding.UTF8.GetBytes(IV_seed));
			// Splits on '\n' only, so lines from a CRLF file keep a trailing '\r'.
			return source.Split('\n');
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return new string[0];
        }
    }
    /// <summary>
    /// Unlike the other readers, exceptions here reach the caller instead of being logged.
    /// </summary>
    public static string ReadEncryptedFile_ToString (string encrypted_file) {
		string source = DecryptStringFromBytes_Aes(File.ReadAllBytes(encrypted_file), System.Text.Encoding.UTF8.GetBytes(key_seed), System.Text.Encoding.UTF8.GetBytes(IV_seed));
		return source;
    }

	static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
	{
		// Check arguments.
		if (plainText == null || plainText.Length <= 0)
			throw new ArgumentNullException("plainText");
		if (Key == null || Key.Length == 0)
			throw new ArgumentNullException("Key");
		if (IV == null || IV.Length == 0)
			throw new ArgumentNullException("Key");
		byte[] encrypted;

		// Create an AesManaged object
		// with the specified key and IV.
		using (AesManaged aesAlg = new AesManaged())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            // Create an encryptor to perform the stream transform.
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            // Create the streams used for encryption.
            using (MemoryStream msEncrypt = new MemoryStream())
            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
            {
                using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                {
                    //Write all data to the stream.
                    swEncrypt.Write(plainText);
                }
                // Read only after the writer is disposed. Disposing it closes the CryptoStream,
                // which writes the final padded block. ToArray still works on the closed
                // MemoryStream.
                encrypted = msEncrypt.ToArray();
            }
        }

		// Return the encrypted bytes from the memory stream.
		return encrypted;
	}

	static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
	{
		// Check arguments.
		if (cipherText == null || cipherText.Length == 0)
			throw new ArgumentNullException("cipherText");
		if (Key == null || Key.Length == 0)
			throw new ArgumentNullException("Key");
		if (IV == null || IV.Length == 0)
			throw new ArgumentNullException("Key");

		// Declare the string used to hold
		// the decrypted text.
		string plaintext = null;

		// Create an AesManaged object
		// with the specified key and IV.
		using (AesManaged aesAlg = new AesManaged())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            // Create a decryptor to perform the stream transform.
            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            // Create the streams used for decryption.
            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
            using (StreamReader srDecrypt = new StreamReader(csDecrypt))

            {
                // Read the decrypted bytes from the decrypting stream
                // and place them in a string.
                plaintext = srDecrypt.ReadToEnd();
            }
        }

        // A wrong key or IV, or damaged data, usually shows up as a padding CryptographicException
        // during ReadToEnd.
        return plaintext;
	}
}
