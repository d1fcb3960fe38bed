using System.Security.Cryptography;
using System.Text;

namespace ObleTra.Common
{
    /// <summary>
    /// 登录密码加密：与登录时比较的形式相同（MD5，大写十六进制）
    /// </summary>
    public static class EncryptHelper
    {
        public static string Encrypt(string password)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(password));
                StringBuilder text = new StringBuilder();
                foreach (byte b in hash)
                {
                    text.Append(b.ToString("X2"));
                }
                return text.ToString();
            }
        }
    }
}
