/*
 * Provides RSA encryption and decryption, SHA-1 and MD5 hex digests, and AES decryption for
 * request parameters. The static RSAEncrypt picks one of two embedded base64 public keys by
 * environment and converts it with BouncyCastle into the RSA XML format that
 * RSACryptoServiceProvider loads. The instance RSA methods instead take an XML key from the
 * caller. Most methods catch any exception, log it through LogHelper and return an empty string;
 * MD5ToString returns "" without logging, and AESDecrypt can throw during its setup. The class
 * shares no mutable state, so calls need no order.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using GarviTro.Common;
using QuaviNex.Log;

namespace ObleTra.Common
{
    /// <summary>
    ///     通用方法类。
    ///     1）MD5
    /// </summary>
    public class ParamsSignUtil
    {
        /// <summary>
        /// Base64 of a DER public key, parsed by PublicKeyFactory in RSAEncrypt; used in every
        /// environment except PRO.
        /// </summary>
        private const string PaasPublicKey = "<PAAS_PUBLIC_KEY>";
        private const string PaasProductionPublicKey = "<PAAS_PRODUCTION_PUBLIC_KEY>";

        /// <summary>
        /// RSA的加密函数
        /// </summary>
        /// <param name="encryptString">待加密的字符串</param>
        /// <returns>返回加密后的bytes</returns>
        public static string RSAEncrypt(string encryptString)
        {
            // Null or empty input skips encryption and returns "", the same value a failure
            // returns, so callers cannot tell the two apart.
            String stringValue = "";
            try
            {
                if (!string.IsNullOrEmpty(encryptString))
                {
                    byte[] PlainTextBArray;
                    string paasPublicKey = PaasPublicKey;
                    if (EnvironmentHelper.CurrentEnvironment == EnvironmentType.PRO)
                    {
                        paasPublicKey = PaasProductionPublicKey;
                    }
                    // The cast throws InvalidCastException if the decoded key is not RSA; the
                    // catch below turns that into "".
                    RsaKeyParameters bcPublicKey =
                        (RsaKeyParameters)
                        PublicKeyFactory.CreateKey(Convert.FromBase64String(paasPublicKey));
                    // ToByteArrayUnsigned drops the sign byte BigInteger may add, giving the plain
                    // big-endian modulus and exponent that the RSAKeyValue XML expects.
                    byte[] modulus = bcPublicKey.Modulus.ToByteArrayUnsigned();
                    byte[] exponent = bcPublicKey.Exponent.ToByteArrayUnsigned();
                    String strExponent = Convert.ToBase64String(exponent);
                    String strModulus = Convert.ToBase64String(modulus);
                    string xmlPublicKey = String.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", strModulus, strExponent);
                    // The plaintext bytes depend on the process's default encoding, so the
                    // receiver must decode with the same one.
                    PlainTextBArray = System.Text.Encoding.Default.GetBytes(encryptString);
                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();

                    rsa.FromXmlString(xmlPublicKey);
                    // false selects PKCS#1 v1.5 padding, which limits input to the key size in
                    // bytes minus 11, e.g. 245 bytes for a 2048-bit key; longer input throws and
                    // yields "".
                    byte[] CypherTextBArray = rsa.Encrypt(PlainTextBArray, false);

                    stringValue = Convert.ToBase64String(CypherTextBArray);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(ParamsSignUtil), "RSA加密异常" + ex.Message);
                stringValue = "";
            }
            return stringValue;
        }

        /// <summary>
        /// SHA1 加密，返回小写字符串
        /// </summary>
        /// <param name="content">需要加密字符串</param>
        /// <returns>返回40位小写字符串</returns>
        public static string SHA1(string content)
        {
            return GetSHA1(content, Encoding.UTF8);
        }

        /// <summary>
        /// SHA1 加密字符串
        /// </summary>
        /// <param name="content">源字符串</param>
        /// <param name="encode">字符编码</param>
        /// <returns>加密后字符串，都为小写</returns>
        public static string GetSHA1(string content, Encoding encode)
        {
            try
            {
                // Null content makes GetBytes throw ArgumentNullException, caught below as "".
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                byte[] bytes_in = encode.GetBytes(content);
                byte[] bytes_out = sha1.ComputeHash(bytes_in);
                sha1.Dispose();
                // BitConverter gives uppercase pairs joined by dashes, e.g. "A9-99-3E...";
                // removing dashes and lowering yields 40 lowercase hex characters.
                string result = BitConverter.ToString(bytes_out);
                result = result.Replace("-", "");
                return result.ToLower();
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(ParamsSignUtil), "SHA1异常" + ex.Message);
                return "";
            }
        }

        #region 加密解密

        /// <summary>
        /// HybridRSA加密，返回加密后的内容和密钥
        /// </summary>
        /// <param name="xmlPublicKey">公钥</param>
        /// <param name="EncryptString">需要加密字符串</param>
        /// <returns>返回加密后的bytes</returns>
        public string RSAEncrypt(string xmlPublicKey, byte[] EncryptString)
        {
            try
            {
                // Same PKCS#1 v1.5 encryption as the static overload, but with a caller-supplied
                // XML key and raw bytes, and no environment key selection.
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(xmlPublicKey);
                byte[] CypherTextBArray = rsa.Encrypt(EncryptString, false);
                var resultBytes = Convert.ToBase64String(CypherTextBArray);
                return resultBytes;
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(ParamsSignUtil), "RSA加密异常" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 2 解密: HybridRSA解密,需要解密内容的Key，加密后的密钥用私钥加密，Data数据为用Key加密数据，返回解密后字符
        /// </summary>
        /// <param name="xmlPrivateKey">私钥</param>
        /// <param name="decryptString">需要解密字符串</param>
        /// <returns></returns>
        public string RSADecrypt(string xmlPrivateKey, string decryptString)
        {
            try
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(xmlPrivateKey);
                // This overload expects base64 ciphertext; the byte[] overload below takes the raw
                // ciphertext.
                byte[] PlainTextBArray = Convert.FromBase64String(decryptString);
                Byte[] Decryptbyte = rsa.Decrypt(PlainTextBArray, false);
                // Decrypted bytes are read as UTF-16 little-endian, so the sender must have
                // encrypted UTF-16 text for this to give readable output.
                var EndByte = new UnicodeEncoding().GetString(Decryptbyte);
                return EndByte;
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(ParamsSignUtil), "RSA解密异常" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 2 解密: HybridRSA解密,需要解密内容的Key，加密后的密钥用私钥加密，Data数据为用Key加密数据，返回解密后字符
        /// </summary>
        /// <param name="xmlPrivateKey">私钥</param>
        /// <param name="DecryptString">需要解密字符串</param>
        /// <returns></returns>
        public string RSADecrypt(string xmlPrivateKey, byte[] DecryptString)
        {
            try
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(xmlPrivateKey);
                Byte[] Decryptbyte = rsa.Decrypt(DecryptString, false);
                return new UnicodeEncoding().GetString(Decryptbyte);
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(ParamsSignUtil), "RSA解密异常" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 解密： AES解密
        /// </summary>
        /// <param name="Data">需要解密字符串</param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string AESDecrypt(string Data, string Key)
        {
            string resultString;
            byte[] btKey;
            RijndaelManaged aes = null;
            MemoryStream mStream = null;
            CryptoStream cStream = null;
            // Base64 decoding and the key padding happen outside the try, so invalid base64 or a
            // null Key throw to the caller instead of returning "".
            byte[] byEnc = Convert.FromBase64String(Data);
            btKey = new byte[32];
            // Key is right-padded with spaces to 32 characters, then its UTF-8 bytes are cut to
            // 32, e.g. "abc" becomes "abc" plus 29 spaces; padding guarantees at least 32 bytes,
            // and extra bytes from longer or multibyte keys are dropped.
            Array.Copy(Encoding.UTF8.GetBytes(Key.PadRight(btKey.Length)), btKey, btKey.Length);
            mStream = new MemoryStream(byEnc);
            aes = new RijndaelManaged();
            // ECB mode uses no IV, so only the 256-bit key and PKCS7 padding must match the
            // encrypting side.
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            aes.KeySize = 256;
            aes.Key = btKey;
            cStream = new CryptoStream(mStream, aes.CreateDecryptor(), CryptoStreamMode.Read);
            try
            {
                // PKCS7 plaintext is never longer than its ciphertext, so this buffer is large
                // enough; lenDec then trims it to the bytes the single Read returned.
                byte[] tmpBytes = new byte[byEnc.Length + 32];
                int lenDec = cStream.Read(tmpBytes, 0, byEnc.Length + 32);
                byte[] retBytes = new byte[lenDec];
                Array.Copy(tmpBytes, 0, retBytes, 0, lenDec);
                resultString = Encoding.UTF8.GetString(retBytes);
            }
            catch (Exception ex)
            {
                // A wrong key or corrupt data usually fails the padding check with
                // CryptographicException and ends here as "".
                LogHelper.WriteDebugLog(typeof(ParamsSignUtil), "AES解密异常" + ex.Message);
                resultString = "";
            }
            finally
            {
                // Runs on success and failure alike, closing both streams and clearing the
                // Rijndael object's key material.
                cStream.Close();
                mStream.Close();
                aes.Clear();
            }
            return resultString;
        }

        #endregion

        #region Returns the MD5 ciphertext

        /// <summary>
        /// Returns the MD5 ciphertext.
        /// </summary>
        /// <param name="argString"></param>
        /// <returns></returns>
        public static string MD5ToString(string argString)
        {
            try
            {
                var md5 = new MD5CryptoServiceProvider();
                // Like the static RSAEncrypt, the hashed bytes depend on the default encoding, so
                // the digest must be produced with the same encoding to match.
                var s = Encoding.Default.GetBytes(argString);

                var b = md5.ComputeHash(s);
                int i;
                var ret = string.Empty;

                // Format "x" drops leading zeros, so PadLeft restores them, e.g. 0x0A gives "a"
                // then "0a", for 32 lowercase hex characters in all.
                for (i = 0; i < b.Length; i++)
                    ret = ret + b[i].ToString("x").PadLeft(2, '0');

                return ret;
            }
            catch
            {
                // Any exception, such as a null argString, is swallowed without logging and yields
                // "".
                return "";
            }
        }

        #endregion
    }
}
