/*
 * Computes SHA-1 digests of strings as 40-character uppercase hex. Sha1Sign takes a chosen
 * encoding and defaults to UTF-8, while Sha1Signature always uses UTF-8. For the same UTF-8 input
 * both give the same string, and both rethrow any failure as a plain Exception.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace QuaviNex.DataAlgorithm
{
    /// <summary>
    /// c#加密算法之--SHA1（Secure Hash Algorithm安全散列算法）  
    /// </summary>
   public class SecureHashAlgorithm
    {
        /// <summary>
        /// SHA1加密，全部大写
        /// </summary>
        /// <param name="content">需要加密字符串</param>
        /// <returns>返回40位UTF8 大写</returns>
        public static string Sha1Sign(string content)
        {
            // The encoding matters: the same text under a different encoding gives different bytes
            // and so a different digest.
            return Sha1Sign(content, Encoding.UTF8);
        }

        /// <summary>  
        /// SHA1加密，全部大写  
        /// </summary>  
        /// <param name="content">需要加密字符串</param>  
        /// <param name="encode">指定加密编码</param>  
        /// <returns>返回40位大写字符串</returns>  
        public static string Sha1Sign(string content,Encoding encode)
        {
            try
            {
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                byte[] bytes_in = encode.GetBytes(content);
                byte[] bytes_out = sha1.ComputeHash(bytes_in);
                sha1.Dispose();
                // The 20-byte digest becomes "AB-CD-…" with dashes, and removing them leaves 40
                // uppercase hex characters.
                string result = BitConverter.ToString(bytes_out);
                result = result.Replace("-", "");
                return result;
            }
            catch (Exception ex)
            {
                // Callers see only a plain Exception whose message is the prefix plus the original
                // message. A null content ends up here too, because GetBytes throws on null.
                throw new Exception("SHA1加密出错：" + ex.Message);
            }
        }

        /// <summary>  
        /// SHA1哈希摘要加密算法，计算某个string值的sha1值，40位16进制字符串  
        /// </summary>  
        /// <param name="str">要处理的string对象</param>  
        /// <returns>40位16进制字符串</returns>  
        public static string Sha1Signature(string str)
        {
            try
            {
                //将string装换为byte数组比特  
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
                //实例化计算sha1的对象  
                var cryptoProvider = SHA1.Create();
                //计算sha1值  
                var hashResult = cryptoProvider.ComputeHash(buffer);
                // Each byte is written as two uppercase hex digits, so the output matches
                // Sha1Sign's format character for character.
                var sb = new StringBuilder();
                foreach (byte b in hashResult)
                {
                    //将byte分成16进制，位数不足用0填充到2位数  
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("SHA1加密出错：" + ex.Message);
            }
        }  

    }
}
