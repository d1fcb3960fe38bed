using System;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace BelleRa.FuYouPayment
{
    /// <summary>
    /// 把Java格式(Base64的PKCS8)私钥转换为.NET的XML格式
    /// </summary>
    public static class RSAConverter
    {
        public static string RSAPrivateKeyJava2DotNet(string privateKey)
        {
            RsaPrivateCrtKeyParameters key = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey));
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>",
                Convert.ToBase64String(key.Modulus.ToByteArrayUnsigned()),
                Convert.ToBase64String(key.PublicExponent.ToByteArrayUnsigned()),
                Convert.ToBase64String(key.P.ToByteArrayUnsigned()),
                Convert.ToBase64String(key.Q.ToByteArrayUnsigned()),
                Convert.ToBase64String(key.DP.ToByteArrayUnsigned()),
                Convert.ToBase64String(key.DQ.ToByteArrayUnsigned()),
                Convert.ToBase64String(key.QInv.ToByteArrayUnsigned()),
                Convert.ToBase64String(key.Exponent.ToByteArrayUnsigned()));
        }
    }
}
