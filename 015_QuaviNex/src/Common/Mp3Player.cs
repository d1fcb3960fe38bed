using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace QuaviNex.Common
{
    /// <summary>
    /// 播放内存中的 MP3 声音（语音提示试听）：数据写入临时文件，由系统媒体控制接口（winmm MCI）以别名打开并播放，
    /// 播放结束时通知回调窗口句柄（IntPtr.Zero 为不通知）。同一时刻只播放一段，CloseMedia 关闭全部。
    /// </summary>
    public class Mp3Player
    {
        [DllImport("winmm.dll", CharSet = CharSet.Auto)]
        private static extern int mciSendString(string command, StringBuilder returnString, int returnLength, IntPtr callback);

        private readonly byte[] m_data;
        private readonly IntPtr m_callback;
        private readonly string m_alias;

        public Mp3Player(byte[] data, IntPtr callback, string alias)
        {
            m_data = data;
            m_callback = callback;
            m_alias = alias;
        }

        /// <summary>
        /// 打开并开始播放
        /// </summary>
        public void Open()
        {
            string fileName = Path.Combine(Path.GetTempPath(), m_alias + ".mp3");
            File.WriteAllBytes(fileName, m_data);
            mciSendString(string.Format("open \"{0}\" type mpegvideo alias {1}", fileName, m_alias), null, 0, IntPtr.Zero);
            mciSendString(string.Format("play {0}{1}", m_alias, m_callback == IntPtr.Zero ? "" : " notify"), null, 0, m_callback);
        }

        /// <summary>
        /// 停止并关闭所有正在播放的声音
        /// </summary>
        public static void CloseMedia()
        {
            mciSendString("close all", null, 0, IntPtr.Zero);
        }
    }
}
