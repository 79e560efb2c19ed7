using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Fernet tokens (https://github.com/fernet/spec): version 0x80, big-endian Unix time, IV,
/// AES-128-CBC cipher text with PKCS7 padding and an HMAC-SHA256 of all of these, in URL-safe
/// base64. The 32-byte key is the signing key (first 16 bytes) then the encryption key.
/// </summary>
public static class SimpleFernet
{
    /// <summary>
    /// A null timestamp takes the current UTC time and a null IV a random one; trimEnd drops the
    /// base64 '=' padding.
    /// </summary>
    public static string EncryptFernet(byte[] key, byte[] data, DateTime? timestamp = null, byte[] iv = null, bool trimEnd = false)
    {
        if (iv == null)
        {
            iv = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(iv);
            }
        }

        byte[] signingKey = new byte[16];
        byte[] encryptionKey = new byte[16];
        Buffer.BlockCopy(key, 0, signingKey, 0, 16);
        Buffer.BlockCopy(key, 16, encryptionKey, 0, 16);

        long seconds = new DateTimeOffset((timestamp ?? DateTime.UtcNow).ToUniversalTime()).ToUnixTimeSeconds();

        byte[] cipherText;
        using (var aes = Aes.Create())
        {
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var encryptor = aes.CreateEncryptor(encryptionKey, iv))
            {
                cipherText = encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        using (var token = new MemoryStream())
        {
            token.WriteByte(0x80);
            for (int shift = 56; shift >= 0; shift -= 8)
            {
                token.WriteByte((byte)(seconds >> shift));
            }
            token.Write(iv, 0, iv.Length);
            token.Write(cipherText, 0, cipherText.Length);

            byte[] signed = token.ToArray();
            byte[] hmac;
            using (var sha = new HMACSHA256(signingKey))
            {
                hmac = sha.ComputeHash(signed);
            }
            token.Write(hmac, 0, hmac.Length);

            string text = Convert.ToBase64String(token.ToArray()).Replace('+', '-').Replace('/', '_');
            return trimEnd ? text.TrimEnd('=') : text;
        }
    }
}
