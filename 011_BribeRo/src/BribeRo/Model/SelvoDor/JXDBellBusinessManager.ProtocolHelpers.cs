using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using BribeRo.SelvoDorDeviceAPI;
using BribeRo.StaticVariables;
using QuaviNex.Log;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        #region 协议字段

        /// <summary>
        /// Value of the first field holding key: the text after the key. A field of the row's first
        /// position still carries the "||" row mark before the key. Empty when no field has it.
        /// </summary>
        private string GetParamValue(string[] fields, string key)
        {
            if (fields == null || string.IsNullOrEmpty(key))
            {
                return "";
            }
            foreach (string field in fields)
            {
                int index = field.IndexOf(key, StringComparison.Ordinal);
                if (index >= 0)
                {
                    return field.Substring(index + key.Length).Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// Card keys of each card kind, in KeyType order: guest, waiter, minister, technician and
        /// the device (MAC address) field.
        /// </summary>
        private static readonly string[] CardKeys = new string[] { "kr=", "fw=", "bz=", "js=", "mac=" };

        private string GetKeyValue(string[] fields, KeyType keyType)
        {
            return GetParamValue(fields, CardKeys[(int)keyType]);
        }

        /// <summary>
        /// Takes the card ids and the MAC address out of the whole payload once per command.
        /// </summary>
        private void SplitBZCardAndKRCardID(string[] fields, out string guestCard, out string serverCard, out string ministerCard, out string technicianCard, out string macAddress)
        {
            guestCard = GetKeyValue(fields, KeyType.GuestKey);
            serverCard = GetKeyValue(fields, KeyType.ServerKey);
            ministerCard = GetKeyValue(fields, KeyType.MinisterKey);
            technicianCard = GetKeyValue(fields, KeyType.TechnicianKey);
            macAddress = GetKeyValue(fields, KeyType.DeviceKey);
        }

        #endregion

        #region 屏幕文本

        /// <summary>
        /// Pads text with spaces to length bytes of the system code page, the fixed line of the
        /// version 0 bell screen. Longer text is left as it is.
        /// </summary>
        private string PadMessage(string text, int length)
        {
            if (text == null)
            {
                text = "";
            }
            int count = Encoding.Default.GetByteCount(text);
            if (count < length)
            {
                text = text + new string(' ', length - count);
            }
            return text;
        }

        /// <summary>
        /// Screen text of a reply: version 0 bells get the fixed-width line, the others the text
        /// as it is.
        /// </summary>
        private string HandleEncoding(string text)
        {
            if (PublicVariables.BellVsrsion == 0)
            {
                return PadMessage(text, 28);
            }
            return text;
        }

        /// <summary>
        /// Screen text of a failure or an end time: on bells other than version 0 each part after a
        /// separator starts a new line.
        /// </summary>
        private string FormatScreenText(string text)
        {
            if (text == null)
            {
                return "";
            }
            if (PublicVariables.BellVsrsion != 0)
            {
                text = text.Replace(BellDeviceConstant.BELL_STR_MSG_SPLITOR_1, '\r'.ToString());
            }
            return HandleEncoding(text);
        }

        /// <summary>
        /// Auth data sent after an open-room reply: the given level as two hex digits.
        /// </summary>
        private string BuildAuthDataStr(int level)
        {
            return (level & 0xFF).ToString("X2");
        }

        /// <summary>
        /// Width of the bell screen in characters, the one the error line is centred in.
        /// </summary>
        private int GetScreenWidth()
        {
            return 28;
        }

        /// <summary>
        /// Left position that centres text on a screen width characters wide; 0 when it does not
        /// fit.
        /// </summary>
        private int GetTextXPosition(int width, string text)
        {
            int count = Encoding.Default.GetByteCount(text ?? "");
            if (count >= width)
            {
                return 0;
            }
            return (width - count) / 2;
        }

        /// <summary>
        /// Sends a text line to the bells through the control, moved right by xPosition spaces.
        /// </summary>
        private void SendDataToDevice(AxBZQ_JXD_WIFI jxd_ax_ole_bzq, string text, int xPosition)
        {
            string line = new string(' ', Math.Max(0, xPosition)) + text;
            jxd_ax_ole_bzq.senddata(line, Encoding.Default.GetByteCount(line));
        }

        #endregion

        #region 日志

        private void BellDeviceLog(string message)
        {
            LogHelper.WriteInfoLog(typeof(JXDBellBusinessManager), message);
        }

        private string GetExceptionMessage(Exception ex)
        {
            return ex == null ? "" : ex.Message;
        }

        private static void LogInfo(Type type, string message)
        {
            LogHelper.WriteInfoLog(type, message);
        }

        private void InitLogger()
        {
            QuaviNex.Common.Logger.InitLogger(nameof(JXDBellBusinessManager));
        }

        #endregion

        #region 启动

        /// <summary>
        /// Start-up steps for the two auth data texts sent after an open-room reply: each is kept
        /// without surrounding blanks.
        /// </summary>
        private void InitTool()
        {
            m_sBellAuthDataStr = m_sBellAuthDataStr.Trim();
        }

        private void InitBellCallback()
        {
            m_sJsBellAuthDataStr = m_sJsBellAuthDataStr.Trim();
        }

        /// <summary>
        /// Starts the loop that sends queued messages to the bells once the control is known.
        /// </summary>
        private void InitMainScreen()
        {
            AutoCheckTimer();
        }

        /// <summary>
        /// Queues a message for the sending loop, which sends the oldest unsent one each second.
        /// </summary>
        private void AddBellMsgTask(string msgContent, int msgLen)
        {
            BellMsgInfo info = new BellMsgInfo();
            info.MsgId = Guid.NewGuid().ToString();
            info.MsgContent = msgContent;
            info.MsgLen = msgLen;
            info.SendFlag = false;
            lock (PendingMessages)
            {
                PendingMessages.Add(info);
            }
        }

        #endregion

        #region 下载配置

        private static object GetConfigData(Equs equs)
        {
            return equs.Configdata;
        }

        private static object GetTaskList(Equs equs)
        {
            return equs.TaskList;
        }

        private static object GetIF8Config(Equs equs)
        {
            return equs.IF8Config;
        }

        private static int GetMainGroupCount(List<MainGroup> groups)
        {
            return groups == null ? 0 : groups.Count;
        }

        private static void KillThread(Thread thread, bool force)
        {
            if (thread != null && thread.IsAlive && force)
            {
                try
                {
                    thread.Abort();
                }
                catch
                {
                }
            }
        }

        private static bool IsBellTypeSelected(IF8Config config)
        {
            return config.SelectBellType;
        }

        private static bool IsServerItemSelected(IF8Config config)
        {
            return config.SelectServertItem;
        }

        private static bool IsKrspSet(IF8Config config)
        {
            return config.Krsp;
        }

        private static object GetHardwareContact(IF8Config config)
        {
            return config.HardWareContact;
        }

        private static string GetProposal(Config config)
        {
            return config.IF8DlPoposal;
        }

        private static string GetWelcome(Config config)
        {
            return config.IF8DlWelcom;
        }

        private static object GetRoomType(Config config)
        {
            return config.IF8DlRoomType;
        }

        private static object GetTimerType(Config config)
        {
            return config.IF8DlJishiType;
        }

        private static uint GetEquipmentPort(Equipment equipment)
        {
            return equipment.m_nEquPort;
        }

        private static string FormatString2(string format, object arg0)
        {
            return string.Format(format, arg0);
        }

        private static string FormatString3(string format, object arg0, object arg1)
        {
            return string.Format(format, arg0, arg1);
        }

        private static void ResetEvent(object waitHandle)
        {
            ((EventWaitHandle)waitHandle).Reset();
        }

        /// <summary>
        /// Sends configuration data of the given kind to the bells through the control.
        /// </summary>
        private static int UpdateDeviceData(AxBZQ_JXD_WIFI jxd_ax_ole_bzq, int dataType, string data, int dataLen)
        {
            return jxd_ax_ole_bzq.updatedata(dataType, data, dataLen);
        }

        #endregion
    }
}
