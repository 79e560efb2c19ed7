/*
 * Groups device checks with hashing and encryption helpers. Encrypt derives a 32-byte key with
 * PBKDF2-HMAC-SHA256 from a fixed prefix plus data1 and a fixed salt, appends the current Unix
 * time to data2 and returns SimpleFernet's token, or null on any exception. HashMD5 returns a
 * lowercase hex digest, and Check_jailbroken looks for files typical of jailbroken devices. In the
 * editor, ticking enEditor runs Encrypt once on the two inspector strings.
 */
using System.Linq;
using UnityEngine;
using LorlaRo.Common;
using System;
using System.Security.Cryptography;
using System.IO;

public class SecurityManager : MonoBehaviour
{
    [Header("Editor")]
    public bool enEditor = false;
    public string enEditorD1;
    public string enEditorD2;

    void OnValidate()
    {
        if (enEditor)
        {
            // OnValidate runs on inspector edits; resetting the flag makes the checkbox a one-shot
            // trigger.
            Encrypt(enEditorD1, enEditorD2);
            enEditor = false;
        }
    }

    protected void Start()
    {

        BuildMode buildMode = AppSettingManager.Main.BuildMode;

    }

    private bool Check_jailbroken()
    {
        // Any one of these paths existing counts as jailbroken.
        string[] jailbreakPaths = {
                    "/Applications/Cydia.app",
                    "/private/var/lib/cydia",
                    "/private/var/tmp/cydia.log",
                    "/System/Library/LaunchDaemons/com.saurik.Cydia.Startup.plist",
                    "/usr/libexec/sftp-server",
                    "/usr/bin/sshd",
                    "/usr/sbin/sshd",
                    "/Applications/FakeCarrier.app",
                    "/Applications/SBSettings.app",
                    "/Applications/WinterBoard.app"
                };
        int i;
        bool jailbroken = false;
        // A file-system exception is logged and the method returns false, because a match would
        // already have ended the loop.
        try
        {
            for (i = 0; i < jailbreakPaths.Length; i++)
            {
                if (File.Exists(jailbreakPaths[i]))
                {
                    jailbroken = true;
                    break;
                }
            }
        }
        catch (Exception exception)
        {
            Debug.LogError(exception.Message);
        }
        return jailbroken;
    }

    public bool IsEmulatorAndroid()
    {
        return false;
    }

    public bool IsEmulatorAndroidSelderex()
    {
        return false;
    }

    public bool HaveNotASIM()
    {
        return false;
    }

    public static string HashMD5(string stringToHash)
    {

        byte[] ue = new System.Text.UTF8Encoding().GetBytes(stringToHash);

        // MD5 yields 16 bytes, so the loop builds 32 hex digits.
        byte[] hashBytes = System.Security.Cryptography.MD5.Create().ComputeHash(ue);

        string hashString = "";
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Convert.ToString(b, 16) drops leading zeros, so each byte is padded, e.g. 0x0a
            // becomes "0a" instead of "a".
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

    public static string Encrypt(string data1, string data2 = "")
    {
        // Each character becomes one byte; Convert.ToByte throws for characters above 255.
        byte[] salt = "SALT_PLACEHOLDER".Select(x=> Convert.ToByte(x)).ToArray();

        // Appending the time makes equal inputs in different seconds encrypt different text, e.g.
        // data2 "x" at time 12345 becomes "x12345".
        long ut = ((DateTimeOffset)DateTime.Now).ToUnixTimeSeconds();

        data2 = data2 + ut;

        int iterationCOunt = 426;

        string passwordtemp = "PASSWORD_PREFIX_PLACEHOLDER" + data1;

        System.Security.Cryptography.Rfc2898DeriveBytes testeVal = new System.Security.Cryptography.Rfc2898DeriveBytes(passwordtemp, salt, iterationCOunt);

        string returnString = null;
        try
        {
            // The key comes from the local routine below: 426 iterations, 32 bytes, password as
            // UTF-8.
            var key = PBKDF2Sha256GetBytes(new System.Text.UTF8Encoding(false).GetBytes(passwordtemp), salt, iterationCOunt);

            var bytes = new System.Text.UTF8Encoding(false).GetBytes(data2);

            DateTime? testExpire = null;

            returnString = SimpleFernet.EncryptFernet(key, bytes, testExpire, null, false);

            return returnString;
        }
        catch (Exception e)
        {
            // Any exception is logged and null is returned, so callers must expect null.
            Debug.LogFormat("Error: {0}", e);
            returnString = null;
            return returnString;
        }

    }


    #region Implementations
    /// <summary>
    /// Caller is responsible for clearing <paramref name="password"/> and <paramref name="salt"/> memory.
    /// </summary>
    public static byte[] PBKDF2Sha256GetBytes(byte[] password, byte[] salt, int iterationCount)
    {
        // The output is fixed at 32 bytes, exactly one SHA-256 block.
        int dklen = 32;
        using (var hmac = new HMACSHA256(password))
        {
            // HashSize is in bits: 256 gives 32 bytes, so keyLength = ceil(32 / 32) = 1 and the
            // block loop runs once.
            int hashLength = hmac.HashSize / 8;
            if ((hmac.HashSize & 7) != 0)
                hashLength++;
            int keyLength = dklen / hashLength;
            if (dklen > (0xFFFFFFFFL * hashLength) || dklen < 0)
                throw new ArgumentOutOfRangeException("dklen");
            if (dklen % hashLength != 0)
                keyLength++;
            byte[] extendedkey = new byte[salt.Length + 4];
            Buffer.BlockCopy(salt, 0, extendedkey, 0, salt.Length);
            using (var ms = new MemoryStream())
            {
                for (int i = 0; i < keyLength; i++)
                {
                    // The 1-based block index is appended big-endian after the salt, e.g. block 1
                    // adds 00 00 00 01.
                    extendedkey[salt.Length] = (byte)(((i + 1) >> 24) & 0xFF);
                    extendedkey[salt.Length + 1] = (byte)(((i + 1) >> 16) & 0xFF);
                    extendedkey[salt.Length + 2] = (byte)(((i + 1) >> 8) & 0xFF);
                    extendedkey[salt.Length + 3] = (byte)(((i + 1)) & 0xFF);
                    byte[] u = hmac.ComputeHash(extendedkey);
                    Array.Clear(extendedkey, salt.Length, 4);
                    // f starts as the first hash; each later round hashes the previous one and
                    // XORs it into f, giving U1 xor U2 xor ... xor Uc.
                    byte[] f = u;
                    for (int j = 1; j < iterationCount; j++)
                    {
                        u = hmac.ComputeHash(u);
                        for (int k = 0; k < f.Length; k++)
                        {
                            f[k] ^= u[k];
                        }
                    }
                    ms.Write(f, 0, f.Length);
                    Array.Clear(u, 0, u.Length);
                    Array.Clear(f, 0, f.Length);
                }
                byte[] dk = new byte[dklen];
                ms.Position = 0;
                // Takes the first dklen bytes of the concatenated blocks.
                ms.Read(dk, 0, dklen);
                ms.Position = 0;
                // Stream contents and the salt buffer are overwritten with zeros before the key is
                // returned.
                for (long i = 0; i < ms.Length; i++)
                {
                    ms.WriteByte(0);
                }
                Array.Clear(extendedkey, 0, extendedkey.Length);
                return dk;
            }
        }
    }
    #endregion
}
