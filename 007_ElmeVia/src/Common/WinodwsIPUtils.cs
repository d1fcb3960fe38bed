/*
 * Tells whether an IP address answers a ping. The string must first match
 * EfConstantHelper.IpRegexStr. Only then is a single ICMP echo sent, with a 500 ms timeout.
 */
using GarviTro.Common;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace ElmeVia.Common
{
    /// <summary>
    /// 网络相关工具类
    /// </summary>
    public class WinodwsIPUtils
    {
        /// <summary>
        /// Ping timeout in milliseconds, shared by every call.
        /// </summary>
        private static int outTime = 500;//超时时间
        /// <summary>
        /// 获取指定IP地址是否能正常通讯
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <returns></returns>
        public static bool GetIPConnectionState(string ipAddress)
        {
            bool isConnectionFlag = false;
            try
            {
                //字符验证   
                string strRegex = EfConstantHelper.IpRegexStr;//获取IP匹配正则表达式                
                if (Regex.IsMatch(ipAddress, strRegex))//判断IP是否是正常的网络地址
                {
                    Ping ping = new Ping();
                    PingReply reply = ping.Send(ipAddress, outTime);
                    // A timeout, an unreachable host or any other non-Success status leaves the
                    // result false.
                    if (reply != null && reply.Status == IPStatus.Success)
                    {

                        isConnectionFlag = true;
                    }
                }
            }
            catch
            {

            }
            return isConnectionFlag;
        }
    }
}
