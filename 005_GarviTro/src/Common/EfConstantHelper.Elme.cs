namespace GarviTro.Common
{
    public partial class EfConstantHelper
    {
        /// <summary>
        /// IPv4 地址（四段 0-255）的匹配正则表达式
        /// </summary>
        public static string IpRegexStr = @"^(25[0-5]|2[0-4]\d|[01]?\d?\d)(\.(25[0-5]|2[0-4]\d|[01]?\d?\d)){3}$";
    }
}
