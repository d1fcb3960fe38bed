/*
 * Receives command callbacks from native SmartBell code, turns each command's packed parameter
 * block into a readable summary, and passes that summary both to managed subscribers and back to
 * the device as a text reply. HandleCommand first copies the native parameter struct and raises
 * the status event. It then picks a summary and a short label by command type across two switch
 * statements, raises the info event with both, and sends the label through SendTextMessage.
 * Subscribers join and leave the two private events through the Add/Remove methods, which update
 * them without locks. All state is static, so OperationCount, HasFailed, CommandText and
 * LastMessage are shared by every caller and overwritten on each callback.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BribeRo;
using BribeRo.MelbeToDevice;

namespace SmartBell.Device
{
    internal class BellDeviceBridge
    {
        /// <summary>
        /// Invoked near the end of HandleCommand with the summary and the label; subscribers attach
        /// through AddInfoHandler and RemoveInfoHandler.
        /// </summary>
        private static event InfoEventHandler _messageNoticeInfoNew;
        /// <summary>
        /// Raised at the start of every HandleCommand call, before the command type is examined.
        /// </summary>
        private static event PGEventHandler _dealPGNoticeInfo;

        /// <summary>
        /// Starts at 1 and gains one in every matched case; the increment is a plain ++, not an
        /// Interlocked call.
        /// </summary>
        public static int OperationCount = 1;
        /// <summary>
        /// Reset to false at the top of HandleCommand and set true by every case, so it ends true
        /// exactly when the type was recognised; HandleCommand returns it.
        /// </summary>
        public static bool HasFailed = false;
        /// <summary>
        /// Label for the latest command, sent back to the device; it stays empty when no case
        /// matches.
        /// </summary>
        public static object LastMessage = "";
        /// <summary>
        /// Field-by-field summary of the latest command; it stays empty for unrecognised types and
        /// for the cases that only set a label.
        /// </summary>
        public static object CommandText = "";
        /// <summary>
        /// Holding the delegate in a static field keeps it reachable for the life of the type, so
        /// it is not garbage-collected if native code has been given a pointer to it.
        /// </summary>
        public static object Callback = new SmartBellInterop.SmartBellNative.ComPortMessageCallback(HandleCommand);

        public static void AddInfoHandler(InfoEventHandler e)
        {
            InfoEventHandler handler;

            // Lock-free subscribe: read the current delegate, build a new combined one, and store
            // it only if the field still holds what was read. If another thread changed it in
            // between, CompareExchange returns that other value and the loop retries. Combining
            // with a null field yields e alone.
            do
            {
                handler = _messageNoticeInfoNew;
            }
            while (System.Threading.Interlocked.CompareExchange(ref _messageNoticeInfoNew, handler + e, handler) != handler);
        }
        public static void RemoveInfoHandler(InfoEventHandler e)
        {
            InfoEventHandler handler;

            // Same retry loop as AddInfoHandler. Removing a handler that is not subscribed leaves
            // the list as it was, and removing the last one sets the field to null, which
            // RaiseInfo tolerates.
            do
            {
                handler = _messageNoticeInfoNew;
            }
            while (System.Threading.Interlocked.CompareExchange(ref _messageNoticeInfoNew, handler - e, handler) != handler);
        }

        public static void AddStatusHandler(PGEventHandler e)
        {
            PGEventHandler handler;

            // Same compare-and-swap pattern as AddInfoHandler, applied to the status event.
            do
            {
                handler = _dealPGNoticeInfo;
            }
            while (System.Threading.Interlocked.CompareExchange(ref _dealPGNoticeInfo, handler + e, handler) != handler);
        }
        public static void RemoveStatusHandler(PGEventHandler e)
        {
            PGEventHandler handler;

            // Same retry loop as RemoveInfoHandler; a null result after removing the last handler
            // is skipped by RaiseStatus.
            do
            {
                handler = _dealPGNoticeInfo;
            }
            while (System.Threading.Interlocked.CompareExchange(ref _dealPGNoticeInfo, handler - e, handler) != handler);
        }

        /// <summary>
        /// Native callback for one incoming command: dataFlag selects the command type and dataPtr
        /// points to its parameter block. Returns true only when the type matched a case in one of
        /// the two switches; for other types the empty label is still sent to the device and false
        /// is returned.
        /// </summary>
        public static bool HandleCommand(int id, int port, int dataFlag, IntPtr dataPtr, int comPort, IntPtr ptr)
        {
            int count;
            byte[] buf = null;
            // Reset before anything else so values from the previous callback never carry into
            // this one; the cases that only set LastMessage rely on CommandText already being
            // empty.
            HasFailed = false;
            CommandText = "";
            LastMessage = "";

            //还原数据
            count = System.Runtime.InteropServices.Marshal.SizeOf(default(T_COMMAND_PARAM));
            buf = new byte[count];
            // Copies exactly SizeOf(T_COMMAND_PARAM) bytes, so dataPtr must point to at least that
            // many readable bytes; BytesToStruct then rebuilds the struct from the managed copy.
            Marshal.Copy(dataPtr, buf, 0, count);
            T_COMMAND_PARAM param = StructMarshalling.StructMarshaler.BytesToStruct<T_COMMAND_PARAM>(buf);

            // Port is passed as RaiseStatus's id argument and id as its port argument; equPort is
            // 0 and the message null.
            RaiseStatus(_dealPGNoticeInfo, port, id, 0, null);
            // The raw flag is cast without a range check; a value with no matching case falls
            // through both switches.
            Command_Type type = (Command_Type)dataFlag;

            // First group of command types. Each case concatenates fixed labels with the server
            // id, device id and the parameter fields relevant to that command, increments
            // OperationCount and sets HasFailed.
            switch (type)
            {
                case Command_Type.COMMAND_BUZHANG_CHECK_BILL:
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "房号:" + param.BedNumber + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端查账";
                    break;
                case Command_Type.COMMAND_BUZHANG_SET_CHE_ZHONG: //布章设置撤旷
                    // The label between the card ID and the technician number comes from the
                    // string table through LookupText rather than a literal.
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "布章ID:" + param.BuZhang_Card_ID.ToString() + LookupText(3562) + param.JiShi_Number.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章设置撤旷";
                    break;
                case Command_Type.COMMAND_BUZHANG_GIFT:
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "房号:" + param.BedNumber + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "礼品ID:" + param.ShangPin_ID.ToString() + "礼品数量:" + param.ShangPin_Count.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端赠送礼品";
                    break;
                case Command_Type.COMMAND_BUZHANG_CHECK_JI_SHI: //布章检查技师
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "布章ID:" + param.BuZhang_Card_ID.ToString() + "技师卡ID:" + param.JiShi_Number.ToString();
                    OperationCount++;
                    HasFailed = true;
                    // Here the label itself is prefixed with the technician number, so it varies
                    // per call.
                    LastMessage = param.JiShi_Number.ToString() + "布章检查技师";
                    break;
                case Command_Type.COMMAND_BUZHANG_SET_LUN_ZHONG: //布章设置喂钟
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "房号:" + param.BedNumber + "钟种:" + param.MoShi_ID.ToString() + "男技师选钟人数:" + param.Male_JiShi_Count.ToString() + "女技师选钟人数:" + param.FeMale_JiShi_Count.ToString() + "总人数:" + param.Any_JiShi_Count.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章设置喂钟";
                    break;
                case Command_Type.COMMAND_BUZHANG_CHECK_VIP_CARD: //布章终端检查VIP卡
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "VIP卡ID:" + param.VIP_Card_ID.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端检查VIP卡";
                    break;
                case Command_Type.COMMAND_BUZHANG_CHANGE_ROOM: //布章终端快速换房
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "房号:" + param.BedNumber + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "新房号:" + param.RoomNumber;
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端快速换房";
                    break;
                case Command_Type.COMMAND_CHANGE_JI_SHI:
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "牌坊ID：" + param.JiShi_Card_ID.ToString() + "技师编号：" + param.New_JiShi_Number.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "技师终端换技师";
                    break;
                case Command_Type.COMMAND_OPEN_ROOM: //前台开房
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "房号:" + param.BedNumber + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "前台开房";
                    break;
                // Only the label is set; CommandText keeps the empty value from the reset.
                case Command_Type.COMMAND_BUZHANG_CHECKOUT: //布章订单结账
                    LastMessage = "布章订单结账";
                    OperationCount++;
                    HasFailed = true;
                    break;
                case Command_Type.COMMAND_BUZHANG_SALE: //布章终端消费
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "房号:" + param.BedNumber + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "礼品ID:" + param.ShangPin_ID.ToString() + "礼品数量:" + param.ShangPin_Count.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端消费";
                    break;
            }

            // A second switch on the same type. No case name here repeats one from the first
            // switch, so a command is handled by whichever switch lists it and passes through the
            // other untouched.
            switch (type)
            {
                case Command_Type.COMMAND_CLEAN: //清钟
                    // Two of the labels here are fetched with LookupText; the values after them
                    // are the bed number and the attendant card ID.
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + LookupText(3272) + param.BedNumber + LookupText(3294) + param.FuWuYuan_Card_ID.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "清钟";
                    break;
                case Command_Type.COMMAND_QI_ZHONG: //起钟
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "牌坊ID:" + param.JiShi_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "房号:" + param.BedNumber + "钟种:" + param.MoShi_ID.ToString() + LookupText(2926) + param.ShangZhong_Type.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "起钟";
                    break;
                case Command_Type.COMMAND_JIA_ZHONG: //加钟
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "牌坊ID:" + param.JiShi_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "房号:" + param.BedNumber + "钟种:" + param.MoShi_ID.ToString() + "总钟数:" + param.JiaZhong_Count.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "加钟";
                    break;
                case Command_Type.COMMAND_TIS: //按客方钟
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "房号:" + param.BedNumber + "牌坊ID:" + param.JiShi_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + LookupText(3178) + param.XiaoFei_Count.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "按客房钟";
                    break;
                // Worked example: id 1, port 5 and JiShi_Card_ID 42 give CommandText
                // "服务器ID:1设备ID:5牌坊ID:42" and the label "出钟".
                case Command_Type.COMMAND_CHU_ZHONG: //出钟
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "牌坊ID:" + param.JiShi_Card_ID.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "出钟";
                    break;
                case Command_Type.COMMAND_SERVICE:
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "房号:" + param.BedNumber + "服务类型:" + param.Service_Type.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "呼叫服务";
                    break;
                case Command_Type.COMMAND_SALE: //终端消费
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "房号:" + param.BedNumber + "牌坊ID:" + param.JiShi_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "礼品ID:" + param.ShangPin_ID.ToString() + "礼品数量:" + param.ShangPin_Count.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "终端消费";
                    break;
                // Like the checkout case in the first switch, only the label is set.
                case Command_Type.COMMAND_BUZHANG_CHANGE_JI_SHI:
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端换技师";
                    break;
                case Command_Type.COMMAND_BUZHANG_CHECK_PAI_ZHONG:
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "布章ID:" + param.BuZhang_Card_ID.ToString() + "技师编号:" + param.JiShi_Type.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端检查排钟";
                    break;
                case Command_Type.COMMAND_BUZHANG_SET_CALL_ZHONG:
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "技师编号:" + param.JiShi_Number.ToString() + param.BedNumber + "钟种:" + param.MoShi_ID.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章设置呼钟";
                    break;
                case Command_Type.COMMAND_BUZHANG_SET_XUAN_ZHONG:
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "技师编号:" + param.JiShi_Number.ToString() + param.BedNumber + "钟种:" + param.MoShi_ID.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端设钟";
                    break;
                case Command_Type.COMMAND_BUZHANG_SET_DIAN_ZHONG:
                    CommandText = "服务器ID:" + id.ToString() + "设备ID:" + port.ToString() + "布章ID:" + param.BuZhang_Card_ID.ToString() + "科人ID:" + param.KeRen_Card_ID.ToString() + "技师编号:" + param.JiShi_Number.ToString() + param.BedNumber + "钟种:" + param.MoShi_ID.ToString();
                    OperationCount++;
                    HasFailed = true;
                    LastMessage = "布章终端点钟";
                    break;
                // Again only the label is set, and CommandText stays empty.
                case Command_Type.COMMAND_BUZHANG_CHANGE_MODE:
                    LastMessage = "布章设置模式";
                    OperationCount++;
                    HasFailed = true;
                    break;
            }

            ///处理消息
            RaiseInfo(_messageNoticeInfoNew, CommandText, LastMessage);

            // The byte count is taken from LastMessage before the ANSI copy is made, and it is
            // passed to the native side together with the pointer.
            int length = StructMarshalling.StructMarshaler.CountEncodedBytes(LastMessage);
            IntPtr messagePtr = Marshal.StringToCoTaskMemAnsi((string)LastMessage);
            SmartBellInterop.SmartBellNative.SendTextMessage(id, port, messagePtr, length);
            // The unmanaged copy is freed right after SendTextMessage returns, so it is valid only
            // for the duration of that call.
            Marshal.FreeCoTaskMem(messagePtr);
            return HasFailed;
        }

        /// <summary>
        /// Invokes the handler only when at least one subscriber is attached; a null handler is
        /// skipped.
        /// </summary>
        internal static void RaiseStatus(PGEventHandler handler, int id, int port, int equPort, string message)
        {
            handler?.Invoke(id, port, equPort, message);
        }

        /// <summary>
        /// Casts both objects back to string before invoking. Every value HandleCommand stores in
        /// CommandText and LastMessage is a string, and a null handler is skipped.
        /// </summary>
        internal static void RaiseInfo(InfoEventHandler handler, object message, object from)
        {
            handler?.Invoke((string)message, (string)from);
        }

        /// <summary>
        /// Returns the string-table entry for id cast to string; HandleCommand uses it for the few
        /// labels that are not written as literals.
        /// </summary>
        internal static string LookupText(int id)
        {
            return (string)ObjectFactory.StringTable.NjHTpf4qSg(id);
        }
    }
}
