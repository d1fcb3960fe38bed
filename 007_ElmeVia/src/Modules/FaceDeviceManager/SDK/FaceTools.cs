/*
 * Encrypts and decrypts text with AES using a 128-bit key, ECB mode and PKCS7 padding.
 * EncryptString UTF-8 encodes the plaintext, encrypts it and returns Base64. Decrypt reverses
 * those steps, so output from EncryptString decrypts with the same password. Both methods derive
 * the key the same way, and changing one without the other breaks that round trip.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class FaceTools
    {

        /// <summary>
        /// 字符串加密AES算法
        /// </summary>
        public static string EncryptString(string plainText, string password)
        {
            byte[] encryptBytes;
            string encrypetdStr;

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.KeySize = 128;   // 密钥长度128位
                aesAlg.Mode = CipherMode.ECB;

                aesAlg.Padding = PaddingMode.PKCS7;

                byte[] pwdBytes = Encoding.UTF8.GetBytes(password);
                byte[] keyBytes = new byte[16]; //这个密钥长度是128 bit,当然这个长度是可变的，可以128,192还是256，然后密钥就要和KeySize一致
                // The key is the password's first 16 UTF-8 bytes, zero-filled when shorter. For
                // example, "abc" gives its 3 bytes followed by 13 zero bytes, and passwords
                // sharing their first 16 bytes give the same key. A null password throws in
                // GetBytes.
                Array.Copy(pwdBytes, keyBytes, Math.Min(pwdBytes.Length, 16));

                aesAlg.Key = keyBytes;

                //AES ECB 加密不要 IV

                ICryptoTransform encryptor = aesAlg.CreateEncryptor();
                // The finally block disposes the transform even when encoding or encryption
                // throws.
                try
                {
                    byte[] content = Encoding.UTF8.GetBytes(plainText);

                    // PKCS7 always adds padding up to the next full 16-byte block, so 5 input
                    // bytes become 16 and 16 bytes become 32.
                    encryptBytes = encryptor.TransformFinalBlock(content, 0, content.Length);
                    encrypetdStr = Convert.ToBase64String(encryptBytes);

                    return encrypetdStr;
                }
                finally
                {
                    if (encryptor != null)
                        encryptor.Dispose();
                }
            }
        }

        /// <summary>
        /// 	字符串解密
        /// </summary>
        public static string Decrypt(string cipherContent, string password)
        {
            byte[] cipherBytes;
            // Invalid Base64 throws a FormatException here, before any key is built.
            cipherBytes = Convert.FromBase64String(cipherContent);

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.KeySize = 128;   // 密钥长度128位
                aesAlg.Mode = CipherMode.ECB;
                //AES ECB 解密不要 IV
                aesAlg.Padding = PaddingMode.PKCS7;

                byte[] pwdBytes = Encoding.UTF8.GetBytes(password);
                byte[] keyBytes = new byte[16]; //这个密钥长度是128 bit,当然这个长度是可变的，可以128,192还是256，然后密钥就要和KeySize一致
                Array.Copy(pwdBytes, keyBytes, Math.Min(pwdBytes.Length, 16));

                aesAlg.Key = keyBytes;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor();
                try
                {
                    // A ciphertext whose length is not a multiple of 16 throws. A wrong password
                    // or altered data usually fails the padding check and throws a
                    // CryptographicException.
                    byte[] decryptData = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                    return Encoding.UTF8.GetString(decryptData);
                }
                finally
                {
                    if (decryptor != null)
                        decryptor.Dispose();
                }
            }
        }
    }
}
