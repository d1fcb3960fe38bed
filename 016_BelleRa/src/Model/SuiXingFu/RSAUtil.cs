using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;

namespace BelleRa.Model.SuiXingFu
{
    /// <summary>
    /// RSA签名、验签与加密(密钥为Base64的PKCS8私钥与X509公钥)
    /// </summary>
    public static class RSAUtil
    {
        /// <summary>
        /// SHA1withRSA签名，返回Base64
        /// </summary>
        public static string RSASign(string content, string privateKey)
        {
            ISigner signer = SignerUtilities.GetSigner("SHA1withRSA");
            signer.Init(true, PrivateKeyFactory.CreateKey(Convert.FromBase64String(KeyBody(privateKey))));
            byte[] data = Encoding.UTF8.GetBytes(content);
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        /// <summary>
        /// SHA1withRSA验签
        /// </summary>
        public static bool Verify(string content, string sign, string publicKey)
        {
            ISigner signer = SignerUtilities.GetSigner("SHA1withRSA");
            signer.Init(false, PublicKeyFactory.CreateKey(Convert.FromBase64String(KeyBody(publicKey))));
            byte[] data = Encoding.UTF8.GetBytes(content);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.VerifySignature(Convert.FromBase64String(sign));
        }

        /// <summary>
        /// 公钥加密(PKCS1填充)
        /// </summary>
        public static byte[] RSAEncrypt(byte[] data, string publicKey)
        {
            IAsymmetricBlockCipher cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(true, PublicKeyFactory.CreateKey(Convert.FromBase64String(KeyBody(publicKey))));
            return cipher.ProcessBlock(data, 0, data.Length);
        }

        /// <summary>
        /// 应答验签原文：除sign外的非空字段按键名排序，拼成 key=value&amp;key=value
        /// </summary>
        public static string GetSignContent(Dictionary<string, object> data)
        {
            return string.Join("&", data.Where(p => p.Key != "sign" && p.Value != null && p.Value.ToString() != "")
                .OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + ValueText(p.Value)));
        }

        internal static string ValueText(object value)
        {
            if (value is string)
            {
                return (string)value;
            }
            if (value is Newtonsoft.Json.Linq.JValue)
            {
                return value.ToString();
            }
            return JsonConvert.SerializeObject(value, Formatting.None);
        }

        internal static string KeyBody(string key)
        {
            // PEM头尾与换行不属于密钥内容
            StringBuilder sb = new StringBuilder();
            foreach (string line in key.Split('\n'))
            {
                string text = line.Trim();
                if (text.Length > 0 && !text.StartsWith("-----"))
                {
                    sb.Append(text);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 请求签名原文：实体中除sign外的非空属性按名称排序，拼成 key=value&amp;key=value
    /// </summary>
    public static class PackReflectionEntity<T>
    {
        public static string GetEntityToString(T entity)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (System.Reflection.PropertyInfo property in typeof(T).GetProperties())
            {
                values[property.Name] = property.GetValue(entity, null);
            }
            return RSAUtil.GetSignContent(values);
        }
    }
}
