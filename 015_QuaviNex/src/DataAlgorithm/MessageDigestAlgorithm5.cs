/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as uppercase hex without
 * separators, either in full or as its middle half.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace QuaviNex.DataAlgorithm
{
    /// <summary>
    /// MD5  128bit消息摘要算法（Message-Digest Algorithm) MD5生成的消息摘要(Message-digest)值一般为32位
    /// </summary>
    public class MessageDigestAlgorithm5
    {
        /// <summary>  
        /// MD5加密,32位  
        /// </summary>  
        /// <param name="str">要加密的字符串</param>  
        public static string GetMd5_32(string str)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
            // BitConverter gives 16 bytes as "AB-CD-…". Removing the dashes leaves 32 uppercase
            // hex characters.
            string ret = System.BitConverter.ToString(md5.ComputeHash(bytes));
            return ret.Replace("-", "");
        }  

        /// <summary>  
        /// MD5加密,16位  
        /// </summary>  
        /// <param name="str">要加密的字符串</param>  
        public static string GetMd5_16(string str)    
        {    
            MD5 md5 = new MD5CryptoServiceProvider();    
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);   
            // Only bytes 4 to 11 of the digest are converted, so the result is 16 hex characters.
            string ret = System.BitConverter.ToString(md5.ComputeHash(bytes), 4, 8);  
            return ret.Replace("-", "");   
        }  
    }
}
