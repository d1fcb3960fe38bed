/*
 * Reads text aloud through one shared SpeechSynthesizer that is created on first use. Speak hands
 * the text to SpeakContent, and Stop cancels speech queued by earlier calls. If speaking fails,
 * the error is logged and a sound resource plays instead.
 */
using System;
using System.Media;
using System.Speech.Synthesis;
using QuaviNex.Log;
using VeltaVia.Properties;

namespace VeltaVia.Modules.Voice
{
    /// <summary>
    /// 语音管理类
    /// </summary>
    class SpeechManager
    {
        /// <summary>
        /// 语音合成器
        /// </summary>
        static SpeechSynthesizer speechSynthesizer;

        /// <summary>
        /// 将文字转换成语音
        /// </summary>
        /// <param name="strContent"></param>
        public static void Speak(string strContent)
        {
            SpeakContent(strContent);
        }


        /// <summary>
        /// 停止仍在朗读的语音
        /// </summary>
        public static void Stop()
        {
            // Before the first Speak there is no synthesizer, so Stop does nothing.
            if (speechSynthesizer != null)
            {
                speechSynthesizer.SpeakAsyncCancelAll();
            }
        }

        /// <summary>
        /// 异步朗读文字，失败时播放提示音
        /// </summary>
        /// <param name="strContent"></param>
        private static void SpeakContent(string strContent)
        {
            try
            {
                // The synthesizer is reused across calls, so Stop can cancel everything queued
                // earlier.
                if (speechSynthesizer == null)
                {
                    speechSynthesizer = new SpeechSynthesizer();
                }
                speechSynthesizer.Volume = 100;
                // SpeakAsync returns at once, and later calls queue behind it.
                speechSynthesizer.SpeakAsync(strContent);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(SpeechManager), "发声响应出现错误！语音信息：" + strContent + ",错误信息：" + ex.Message, ex);
                // Any error from the fallback sound is swallowed.
                try
                {
                    SoundPlayer sndPlayer = new SoundPlayer(Resources.MsgSound);
                    sndPlayer.Load();
                    sndPlayer.Play();
                }
                catch 
                {
                    
                }
            }
        }
    }
}
