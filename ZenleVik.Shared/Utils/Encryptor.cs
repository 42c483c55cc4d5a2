/*
 * Encrypts text to AES bytes and decrypts it back with the caller's key and IV. Decryption gives
 * back the original text only with the same key and IV.
 */
using System.IO;
using System.Security.Cryptography;

namespace ZenleVik.Utils
{
    /// <summary>
    /// AES encryption of text, the format of the registration file.
    /// </summary>
    public static class Encryptor
    {
        public static byte[] EncryptStringToBytes_Aes(string plainText, byte[] key, byte[] iv)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
            using (MemoryStream ms = new MemoryStream())
            {
                // Both streams are closed before ToArray, which writes the final padded block into
                // ms; reading ms any earlier would lose that block.
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                using (StreamWriter sw = new StreamWriter(cs))
                {
                    sw.Write(plainText);
                }

                return ms.ToArray();
            }
        }

        public static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] key, byte[] iv)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
            using (MemoryStream ms = new MemoryStream(cipherText))
            using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
            using (StreamReader sr = new StreamReader(cs))
            {
                // A wrong key or IV, or damaged bytes, usually makes the padding check throw a
                // CryptographicException here.
                return sr.ReadToEnd();
            }
        }
    }
}
