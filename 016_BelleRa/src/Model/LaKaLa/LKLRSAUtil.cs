using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace BelleRa.Model.LaKaLa
{
    /// <summary>
    /// RSA私钥加载与签名(私钥为Base64的PKCS8)
    /// </summary>
    public static class LKLRSAUtil
    {
        /// <summary>
        /// 加载私钥
        /// </summary>
        public static RSACryptoServiceProvider LoadPrivateKey(string privateKey, string charset)
        {
            RsaPrivateCrtKeyParameters key = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.CreateKey(
                Convert.FromBase64String(BelleRa.Model.SuiXingFu.RSAUtil.KeyBody(privateKey)));
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(DotNetUtilities.ToRSAParameters(key));
            return rsa;
        }

        /// <summary>
        /// SHA256withRSA签名，返回Base64
        /// </summary>
        public static string RSASign(string content, string privateKey)
        {
            RSACryptoServiceProvider rsa = LoadPrivateKey(privateKey, "utf8");
            return Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(content), CryptoConfig.MapNameToOID("SHA256")));
        }
    }
}
