using System;

namespace VeltaVia.Common
{
    /// <summary>
    /// 全局取值
    /// </summary>
    public static class GlobalConstant
    {
        /// <summary>
        /// 数据库的当前时间：登录时本机时钟已按服务器时间校准（QuaviNex.Core.DataServerHelper），故取本机当前时间
        /// </summary>
        public static DateTime DATABASE_NOW_TIME
        {
            get { return DateTime.Now; }
        }
    }
}
