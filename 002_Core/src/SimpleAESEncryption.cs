using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// AES helper that uses the UTF-8 password bytes directly as the key, truncated or zero-padded to
/// the key size.
/// </summary>
public static class SimpleAESEncryption
{
    public struct AESEncryptedText
    {
        public string IV;
        public string EncryptedText;
    }

    /// <summary>
    /// Encrypt a string into a AES encrypted string.
    /// </summary>
    /// <param name="plainText">"The string to encrypt."</param>
    /// <param name="password">"The password to use during encryption."</param>
    /// <returns>The AESEncryptedText class has EncryptedText (Base64 encoded string) and IV (Base64 encoded string).</returns>
    public static AESEncryptedText Encrypt(string plainText, string password)
    {
        using (var algorithm = Aes.Create())
        {
            // A new random IV is made for each call. It is returned with the ciphertext because
            // Decrypt needs it.
            algorithm.GenerateIV();
            algorithm.Key = ConvertToKeyBytes(algorithm, password);

            byte[] encodedBuffer = Encoding.UTF8.GetBytes(plainText);
            byte[] encryptedBuffer = algorithm.CreateEncryptor().TransformFinalBlock(encodedBuffer, 0, encodedBuffer.Length);

            return new AESEncryptedText()
            {
                IV = Convert.ToBase64String(algorithm.IV),
                EncryptedText = Convert.ToBase64String(encryptedBuffer)
            };
        }
    }

    /// <summary>
    /// Decrypt an AESEncryptedText struct.
    /// </summary>
    /// <param name="encryptedText">"The text to decrypt."</param>
    /// <param name="password">"The password to use while decrypting."</param>
    /// <returns>Returns clear text as string.</returns>
    public static string Decrypt(AESEncryptedText encryptedText, string password)
    {
        return Decrypt(encryptedText.EncryptedText, encryptedText.IV, password);
    }

    /// <summary>
    /// Decrypt an ecrypted string into it's clear text representation.
    /// </summary>
    /// <param name="encryptedText">"The encrypted text to decrypt."</param>
    /// <param name="iv">"The IV created during encryption."</param>
    /// <param name="password">"The password to use during decryption."</param>
    /// <returns>Returns clear text as string.</returns>
    public static string Decrypt(string encryptedText, string iv, string password)
    {
        using (var algorithm = Aes.Create())
        {
            var ivBuffer = Convert.FromBase64String(iv);
            var encryptedBuffer = Convert.FromBase64String(encryptedText);

            // The key must be built the same way as in Encrypt. Both take the key length from the
            // default of Aes.Create.
            byte[] decrypted = algorithm.CreateDecryptor(ConvertToKeyBytes(algorithm, password), ivBuffer).TransformFinalBlock(encryptedBuffer, 0, encryptedBuffer.Length);
            // A wrong password or IV usually throws on padding, or else yields garbled text.
            return Encoding.UTF8.GetString(decrypted);
        }
    }

    private static byte[] ConvertToKeyBytes(SymmetricAlgorithm algorithm, string password)
    {
        // GenerateKey only fixes the key length, and the random key is discarded. With a 32-byte
        // key, "abc" becomes abc plus 29 zero bytes, and a 40-byte password loses its last 8
        // bytes.
        algorithm.GenerateKey();
        var passwordBuffer = Encoding.UTF8.GetBytes(password);

        var keyLength = algorithm.Key.Length;
        if (passwordBuffer.Length != keyLength)
        {
            var correctKeyBuffer = new byte[keyLength];
            Array.Copy(passwordBuffer, correctKeyBuffer, Math.Min(passwordBuffer.Length, correctKeyBuffer.Length));
            passwordBuffer = correctKeyBuffer;
        }

        return passwordBuffer;
    }
}
