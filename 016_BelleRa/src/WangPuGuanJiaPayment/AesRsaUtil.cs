using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;

namespace BelleRa.WangPuGuanJiaPayment
{
    /// <summary>
    /// 网谱管家报文加解密：报文用AES(ECB/PKCS7)加密，AES密钥用RSA加密后作为signature传递
    /// </summary>
    public static class AesRsaUtil
    {
        /// <summary>
        /// 私钥解密Base64密文，返回UTF-8文本
        /// </summary>
        public static string RSADecrypt(string data, string privateKey)
        {
            IAsymmetricBlockCipher cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(false, PrivateKeyFactory.CreateKey(Convert.FromBase64String(BelleRa.Model.SuiXingFu.RSAUtil.KeyBody(privateKey))));
            byte[] bytes = Convert.FromBase64String(data);
            return Encoding.UTF8.GetString(cipher.ProcessBlock(bytes, 0, bytes.Length));
        }

        /// <summary>
        /// AES加密，返回Base64
        /// </summary>
        public static string encryptData(string data, string key)
        {
            using (ICryptoTransform transform = CreateAes(key).CreateEncryptor())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(transform.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// AES解密Base64密文，返回UTF-8文本
        /// </summary>
        public static string decryptData(string data, string key)
        {
            using (ICryptoTransform transform = CreateAes(key).CreateDecryptor())
            {
                byte[] bytes = Convert.FromBase64String(data);
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key);
            return aes;
        }
    }
}
