/*
 * Turns a room state into a light-strip colour command for a bell device, queues that command, and
 * keeps the last command sent to each device in m_equInitialInfoMsg, keyed by device number.
 * SetAllLightStripAsync runs in order: it logs, picks a configured or default colour, scales each
 * channel into 1..128, builds the message body, queues it with AddBellMsgTask, updates the
 * per-device cache, then waits one second. The two audio methods pass a device number and text to
 * other senders.
 */
using System;
using System.Threading.Tasks;
using BribeRo.StaticVariables;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using QuaviNex.Common;
using QuaviNex.Log;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {


        /// <summary>
        /// 外部接口 ，设置墙面灯条
        /// </summary>
        /// <param name="deviceNo"></param>
        /// <param name="roomUseState">房间状态 =1是场景上客灯，=0是场景空房灯，否则是场景清洁灯</param>
        /// <param name="devicePort">智能网关端口</param>
        public async Task SetAllLightStripAsync(string deviceNo, string devicePort, int roomUseState)
        {
            // Logging sits in an empty try/catch, so a logging failure cannot stop the command
            // from being built.
            try
            {
                Logger.Write(LogLevel.Debug, $"开始设置灯条颜色，设备{deviceNo}");
            }
            catch
            {
            }

            string msgContent = "AA";


            // The Msg string is left open here, so msgContent can be appended directly after the
            // opening quote.
            string lightMsgBody = $"{"{"}\"Version\":100,\"DeviceType\":2,\"Addr\":\"{devicePort}\",\"DeviceAddr\":\"{deviceNo}\",\"Msg\":\"";


            string deviceMsg = "FA000B0901";

            // These start at 1, so if a colour string fails to parse, the empty catch below leaves
            // each channel at 1.
            int red = 1;
            int green = 1;
            int blue = 1;

            List<int> lst = new List<int>();

            try
            {
                if (roomUseState == 1)
                {
                    if (!string.IsNullOrEmpty(PublicVariables.BellLightStripOnColor))
                    {

                        // ConvertFromString accepts colour names or hex forms, and it throws on
                        // text it cannot read, which sends control to the empty catch.
                        var listColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(
                         PublicVariables.BellLightStripOnColor);

                        // Each 0..255 channel is halved, rounding up, then raised to at least 1.
                        // For example, #FF8000 gives R (255+1)/2=128, G (128+1)/2=64 and B
                        // (0+1)/2=0, which is raised to 1.
                        red = (listColor.R + 1) / 2;

                        if (red <= 1)
                        {
                            red = 1;
                        }

                        green = (listColor.G + 1) / 2;
                        if (green <= 1)
                        {
                            green = 1;
                        }

                        blue = (listColor.B + 1) / 2;
                        if (blue <= 1)
                        {
                            blue = 1;
                        }

                    }
                    else
                    {

                        // With no occupied colour configured, all channels use the mid value 128.
                        red = 128;
                        green = 128;
                        blue = 128;
                    }




                }
                else if (roomUseState == 0)
                {
                    if (!string.IsNullOrEmpty(PublicVariables.BellLightStripOffColor))
                    {
                        var listColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(
                         PublicVariables.BellLightStripOffColor);

                        red = (listColor.R + 1) / 2;

                        if (red <= 1)
                        {
                            red = 1;
                        }


                        green = (listColor.G + 1) / 2;
                        if (green <= 1)
                        {
                            green = 1;
                        }


                        blue = (listColor.B + 1) / 2;
                        if (blue <= 1)
                        {
                            blue = 1;
                        }
                    }
                    else
                    {
                        // With no vacant colour configured, all channels fall to the minimum of 1.
                        red = 1;
                        green = 1;
                        blue = 1;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(PublicVariables.BellLightStripClearColor))
                    {
                        var listColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(
                         PublicVariables.BellLightStripClearColor);

                        red = (listColor.R + 1) / 2;

                        if (red <= 1)
                        {
                            red = 1;
                        }


                        green = (listColor.G + 1) / 2;
                        if (green <= 1)
                        {
                            green = 1;
                        }


                        blue = (listColor.B + 1) / 2;
                        if (blue <= 1)
                        {
                            blue = 1;
                        }

                    }
                    else
                    {
                        // Any roomUseState other than 1 or 0, including 200, takes this
                        // cleaning-colour branch.
                        red = 1;
                        green = 1;
                        blue = 1;
                    }

                }



                // The channels are stored in red, blue, green order, the same order used for the
                // chars appended to msgContent.
                lst.Add(red);
                lst.Add(blue);
                lst.Add(green);
                List<byte> strLightNum = new List<byte>();

                foreach (var item in lst)
                {
                    // This maps each value into one byte in 1..128: zero or less becomes 0x01 and
                    // anything above 128 becomes 0x80.
                    if (item <= 0)
                    {
                        strLightNum.Add(0x01);


                    }

                    else if (item > 128)
                    {
                        strLightNum.Add(0x80);
                    }

                    else
                    {

                        byte numByte = (byte)item;
                        strLightNum.Add(numByte);

                    }
                }



                deviceMsg = Encoding.Default.GetString(strLightNum.ToArray());

            }
            catch
            {
            }


            if (roomUseState != 200)
            {
                // Each channel is cast to a char whose code point equals its value, so 128 becomes
                // U+0080 in the body.
                msgContent += "灯色：" + (char)red + (char)blue + (char)green;
            }
            else
            {
                msgContent += "灯色：";
            }

            msgContent += "灯色：" + (char)red + (char)blue + (char)green;



            lightMsgBody += msgContent;



            bool isAddMessageSuccess = true;

            try
            {
                // The cache holds the last light-strip body queued for each device. A key that
                // maps to null is read as having no earlier body.
                if (m_equInitialInfoMsg.ContainsKey(deviceNo))
                {
                    BellMainScreenInfoMsg lightMsgItem = null;
                    if (m_equInitialInfoMsg[deviceNo] != null)
                    {
                        lightMsgItem = m_equInitialInfoMsg[deviceNo];

                    }


                    if (lightMsgItem != null && !string.IsNullOrEmpty(lightMsgItem.LightStripInfo))
                    {
                        if (lightMsgItem.LightStripInfo.ToLower().Equals(lightMsgBody))
                        {
                        }
                    }


                }
            }
            catch
            {

            }

            if (isAddMessageSuccess)
            {
                // The byte count depends on Encoding.Default. The Chinese label characters count
                // as more than one byte each, so msgId is longer than the string length.
                int msgId = Encoding.Default.GetByteCount(lightMsgBody);
                // The queued body is the same text that the logs below and the cache record.
                this.AddBellMsgTask(lightMsgBody, msgId);

                try
                {



                    LogHelper.WriteInfoLog(typeof(JXDBellBusinessManager), $"设置灯条颜色:R-{red},G-{green}，B-{blue}，消息:{lightMsgBody}");
                    Logger.Write(LogLevel.Debug, $"设置灯条颜色:{lightMsgBody}，消息ID:{msgId}");
                }
                catch
                {

                }


                // A new device gets a cache entry. An existing entry is overwritten with this
                // body, but a key already mapped to null stays null.
                if (!m_equInitialInfoMsg.ContainsKey(deviceNo))
                {
                    BellMainScreenInfoMsg msginfo = new BellMainScreenInfoMsg();

                    msginfo.DeviceNo = deviceNo;
                    msginfo.LightStripInfo = lightMsgBody;
                    m_equInitialInfoMsg.Add(deviceNo, msginfo);
                }
                else if (m_equInitialInfoMsg[deviceNo] != null)
                {
                    m_equInitialInfoMsg[deviceNo].LightStripInfo = lightMsgBody;
                }

            }
            else
            {
                Logger.Write(LogLevel.Debug, "收到重复灯条消息！");
                LogHelper.WriteInfoLog(typeof(JXDBellBusinessManager), $"收到重复灯条颜色-设备 {deviceNo}:{lightMsgBody}！");
            }



            // The one-second wait holds an awaiting caller back before it can queue another
            // light-strip command.
            await Task.Delay(1000);

        }


        /// <summary>
        /// 播报一条语音消息，设备按优先级判断
        /// </summary>
        /// <param name="deviceNo"></param>
        /// <param name="msgContent"></param>
        public async Task PlayBellAudio(string deviceNo, string msgContent)
        {
            // The delegate is called synchronously, so this method returns only after the delegate
            // returns.
            MiriRix.bellMessageDelegate(deviceNo, msgContent);

            await Task.Delay(10);
        }


        /// <summary>
        /// 播报一条语音消息，设备按优先级判断
        /// </summary>
        /// <param name="deviceNo"></param>
        /// <param name="msgContent"></param>
        public async void PlayMsgAudio(string deviceNo, string msgContent)
        {
            // Because the method is async void, callers cannot await it, and an exception from
            // SendDeviceMessageAsync is not returned to them.
            await SendDeviceMessageAsync(deviceNo, msgContent);
        }
    }
}
