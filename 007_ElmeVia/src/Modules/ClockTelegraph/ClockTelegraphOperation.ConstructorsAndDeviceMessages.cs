/*
 * Looks up the room bound to a clock device, reports its in-use state, and queues outgoing device
 * messages and download commands as database rows when
 * BellDeviceMsgManagement.JXDBellSendMsgDBMode is on. Each insert method first resolves the room
 * with getBzqRoomInfo and stops with false when it returns null, so no row is written without a
 * room number. Private helpers pad, cut or star-join strings to fixed byte widths. The static
 * constructor builds the shared instance, and bzqClockJinJiAnNiu sends a voice prompt to every
 * alert-enabled device on a separate thread.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using QuaviNex.Core;
using ElmeVia.Modules.RoomManager;
using System.Windows;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BRAVAVEXBellDeviceManagement;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 抱钟器
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// Runs once before the first use of the type, so the shared instance and the static
        /// counters are set before any static member is read.
        /// </summary>
        static ClockTelegraphOperation()
        {
            ItemListDataDalegateMothod = null;
            BaoZhongQiStringNum = 0;
            instance = new ClockTelegraphOperation();
        }

        /// <summary>
        /// Starts with an empty room type list.
        /// </summary>
        public ClockTelegraphOperation()
        {
            roomTypeInfoList = new List<base_room_type>();
        }

        public bool GetFloorInfo(string strDeviceID, string strDeviceIPAddress, out bool roomUseState, out string res)
        {
            bool isSuccess = true;
            roomUseState = true;
            res = "";
            return isSuccess;
        }

        /// <summary>
        /// 服务员管理：报钟器所在房台是否在用（开台）及房台信息
        /// </summary>
        public bool GetRoomManagerInfo(string strDeviceID, string strDeviceIPAddress, out bool roomUseState, out string res)
        {
            res = "";
            roomUseState = false;
            base_room_Info roomInfo = getBzqRoomInfo(strDeviceIPAddress, ref res);
            if (roomInfo == null)
            {
                return false;
            }
            // The room counts as in use only when i_status is exactly 1, and res becomes room
            // number and name joined by a space, e.g. "A01 Lotus".
            roomUseState = roomInfo.i_status == 1;
            res = roomInfo.v_no + " " + roomInfo.v_name;
            return true;
        }

        /// <summary>
        /// 添加抱钟器消息
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="msgContent"></param>
        public bool InsertMessageToJXDTask(string strDeviceID, string msgContent)
        {
            string error = "";
            // The mode check comes before the room lookup, so nothing is queried when database
            // sending is off.
            if (!BellDeviceMsgManagement.JXDBellSendMsgDBMode)
            {
                return false;
            }
            base_room_Info roomInfo = getBzqRoomInfo(strDeviceID, ref error);
            if (null == roomInfo)
            {
                return false;
            }
            if (StringContains(msgContent, ""))
            {
                string settingValue = GetBzqParameterValue("");
                if (StringEquals(settingValue, ""))
                {
                    return false;
                }
            }
            // The three-argument overload writes a bzq_send row keyed by the device ID and the
            // room number just found.
            jccsInsertMessageToJXDTask(strDeviceID, roomInfo.v_no, msgContent);
            return true;
        }

        /// <summary>
        /// 下传数据 数据库存储方式
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="msgContent"></param>
        /// <param name="type"></param>
        public bool InsertDownloadDataToJXDTask(string strDeviceID, string msgContent, int type)
        {

            string v_desc = "请求更新IP";
            if (!BellDeviceMsgManagement.JXDBellSendMsgDBMode)
            {
                return false;
            }
            string error = "";
            // Maps the command type to a text label for the row; any type outside 0 to 10 keeps
            // the default first label, e.g. type 9 gives "切换音量" and type 42 gives "请求更新IP".
            switch (type)
            {
                case 0:
                    v_desc = "请求更新IP";
                    break;
                case 1:
                    v_desc = "切换语音";
                    break;
                case 2:
                    v_desc = "切换灯光";
                    break;
                case 3:
                    v_desc = "切换灯模式";
                    break;
                case 4:
                    v_desc = "下载灯模式";
                    break;
                case 5:
                    v_desc = "停止播放";
                    break;
                case 6:
                    v_desc = "下载灯模式";
                    break;
                case 7:
                    v_desc = "界面传订单号";
                    break;
                case 8:
                    v_desc = "取消语音播放";
                    break;
                case 9:
                    v_desc = "切换音量";
                    break;
                case 10:
                    v_desc = "切换灯光亮度";
                    break;
            }
            base_room_Info roomInfo = getBzqRoomInfo(strDeviceID, ref error);
            if (null == roomInfo)
            {
                return false;
            }
            jccsInsertMessageToJXDTask(strDeviceID, roomInfo.v_no, v_desc, msgContent);
            // The label is logged only after the row has been queued.
            error = v_desc;
            WriteLog(error);
            return true;
        }

        // 重组指令字符串
        private string PadToByteLength(string str, int CmdLength = 20)
        {
            // Measures length in bytes of the system default encoding, not in characters, and
            // appends one '*' per missing byte. For "AB" with a width of 20, 2 bytes give 18
            // stars. When the text already has 20 or more bytes, padCount is zero or negative, the
            // loop does not run and the text comes back unchanged.
            string text = str;
            int byteCount = Encoding.Default.GetByteCount(text);
            int padCount = CmdLength - byteCount;
            string padding = "";
            for (int i = 0; i < padCount; i++)
            {
                padding += "*";
            }
            text += padding;
            return text;
        }

        private string CutToByteLength(string str, int CmdLength = 20)
        {
            string text = "";
            string source = str;
            // Adds one character at a time and stops as soon as the byte count reaches CmdLength.
            // A multi-byte character that crosses the limit is kept whole, so 19 bytes followed by
            // a two-byte character give 21 bytes.
            for (int num = 0; num < source.Length; num++)
            {
                char c = source[num];
                text += c.ToString();
                if (Encoding.Default.GetByteCount(text) >= CmdLength)
                {
                    break;
                }
            }
            return text;
        }

        /// <summary>
        /// Puts a '*' after each name, then one more '*' for each slot below nine. With three names
        /// the result is "a*b*c*" plus six stars; with nine or more names no extra stars are added.
        /// </summary>
        private string JoinNamesWithStars(List<string> checkName)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string result = "";
            foreach (string item in checkName)
            {
                string text = item;
                stringBuilder.Append(text + "*");
            }
            int Count = checkName.Count;
            for (int i = Count; i < 9; i++)
            {
                stringBuilder.Append("*");
            }
            result = stringBuilder.ToString();
            return result;
        }

        private static string GetBzqParameterValue(string key)
        {
            string result = "";
            // Reads only the settings whose v_type is 'jccsZxRoomNo'; a null list yields an empty
            // string.
            List<base_bzq_parameter_setting> gjsqRoomInfo = GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.GetjccsModelList("v_type = 'jccsZxRoomNo'");
            if (gjsqRoomInfo == null)
            {
                return result;
            }
            // The match is on v_value itself, so the method returns the key when some setting
            // holds it and an empty string otherwise.
            base_bzq_parameter_setting setting = gjsqRoomInfo.FirstOrDefault((base_bzq_parameter_setting p) => p.v_value == key);
            if (setting != null)
            {
                result = setting.v_value;
            }
            return result;
        }

        public static void bzqClockJinJiAnNiu()
        {
            // Returns at once while the notices go out on a new thread; such a thread is a
            // foreground thread by default, so it keeps the process alive until it finishes.
            Thread thread = new Thread(SendSoundGentNotice);
            thread.Start();
        }

        public static void SendSoundGentNotice()
        {
            List<base_bzq_info> clockTreasureModelList = GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.GetClockTreasureModelList();
            if (clockTreasureModelList == null)
            {
                return;
            }
            if (clockTreasureModelList.Count != 0)
            {
                foreach (base_bzq_info current in clockTreasureModelList)
                {
                    // Devices whose i_allow_alert is 0 are skipped.
                    if (current.i_allow_alert == 0)
                    {
                        continue;
                    }
                    // Failures are caught per device, so one device that cannot be reached does
                    // not stop the prompt to the rest.
                    try
                    {
                        DataServerHelper.IServer.SendBZQSoundRemind(current, "客官，请问您准备好了吗？");
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 判断告示语中是否有客人
        /// </summary>
        /// <param name="clockTxt"></param>
        /// <returns></returns>
        private bool JudgeIsHaveGuest(string clockTxt)
        {
            bool result = false;
            if (string.IsNullOrEmpty(clockTxt))
            {
                return result;
            }
            // Returns true only when the text equals an entry in
            // PublicVariables.CheckingOutOrderList exactly; null or empty text returns false
            // without searching.
            string checkingOutOrder = PublicVariables.CheckingOutOrderList.FirstOrDefault((string p) => p == clockTxt);
            if (string.IsNullOrEmpty(checkingOutOrder))
            {
                return result;
            }
            result = true;
            return result;
        }

        private static bool StringContains(string text, string value)
        {
            return text != null && text.Contains(value);
        }

        private static bool StringEquals(string left, string right)
        {
            return left == right;
        }

        /// <summary>
        /// 抱钟器消息写入发送任务表（数据库发送方式）
        /// </summary>
        private static void jccsInsertMessageToJXDTask(string strDeviceID, string roomNo, string msgContent)
        {
            // Queues a message row stamped with the current local time and a sendstate of "0".
            bzq_send model = new bzq_send();
            model.sbno = strDeviceID;
            model.roomno = roomNo;
            model.sendmessage = msgContent;
            model.dotime = System.DateTime.Now;
            model.sendstate = "0";
            VELVODORBellDeviceManager.Instance.AddBZQSendMsg(model);
        }

        /// <summary>
        /// 下传数据写入下传任务表（数据库存储方式）
        /// </summary>
        private static void jccsInsertMessageToJXDTask(string strDeviceID, string roomNo, string desc, string msgContent)
        {
            // This four-argument overload writes to the download table instead, using the device
            // ID as the ip column and adding the command label as senddesc.
            bzq_send_data model = new bzq_send_data();
            model.ip = strDeviceID;
            model.roomno = roomNo;
            model.senddesc = desc;
            model.senddata = msgContent;
            model.dotime = System.DateTime.Now;
            model.sendstate = "0";
            VELVODORBellDeviceManager.Instance.AddBZQDownloadData(model);
        }
    }
}
