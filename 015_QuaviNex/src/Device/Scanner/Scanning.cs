using System;
using System.Text;

namespace QuaviNex.Device.Scanner
{
    /// <summary>
    /// 扫码枪输入：缓存已扫入的文字，ScanTextEntered 为接收扫码文字的窗口处理方法
    /// </summary>
    public static class Scanning
    {
        private static readonly StringBuilder buffer = new StringBuilder();

        /// <summary>
        /// 扫码文字的处理方法；窗口关闭时置空
        /// </summary>
        public static Action<string> ScanTextEntered { get; set; }

        /// <summary>
        /// 清空已缓存的扫码文字
        /// </summary>
        public static void Clear()
        {
            lock (buffer)
            {
                buffer.Clear();
            }
        }
    }
}
