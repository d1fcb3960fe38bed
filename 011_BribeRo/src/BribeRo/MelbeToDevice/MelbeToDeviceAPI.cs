/*
 * Builds and sends replies to the device through native calls on port MelbeTo_Port. The three
 * Respond methods for room state, booking and goods, and the methods for technician, room address,
 * card type and guest group, follow one pattern. They note the request in
 * DeviceEventHub.LastMessage, pick a reply text from bQueryResult, copy that text into unmanaged
 * ANSI memory and pass its pointer and byte count to a native reply call. When
 * DeviceEventHub.IsRunning is set they also send a voice message, then they log. All methods share
 * the static DeviceEventHub fields, so any field a method reads but does not set holds whatever
 * the previous call left there.
 */
using System;
using System.Collections.Generic;
using BribeRo.Model;
using System.Runtime.InteropServices;
using BellDeviceBridge;
using SmartBellInterop;
using StructMarshalling;


namespace BribeRo.MelbeToDevice
{
    /// <summary>
    /// 现场通设备相关功能的API
    /// </summary>
    public class MelbeToDeviceAPI
    {
        /// <summary>
        /// 现场通设备通讯端口
        /// </summary>
        public static uint MelbeTo_Port = 8900;

        /// <summary>
        /// 发送文本
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="strTextContent">发送的文本字符串内容。</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool SendTextMsg(string dstIPAddress, int nDeviceID,
                                     string strTextContent)
        {
            // The length passed to the native call comes from MeasureDisplayWidth, not from
            // strTextContent.Length, so the count the device receives is whatever that measure
            // returns for this text.
            int nContentLenth = SmartBellDiagnostics.DeviceDiagnostics.MeasureDisplayWidth(strTextContent);
            // Marshal.StringToCoTaskMemAnsi allocates COM task memory holding an ANSI copy of the
            // text plus a terminating null; only this pointer, not the managed string, reaches the
            // native call.
            IntPtr strTextPointor = Marshal.StringToCoTaskMemAnsi(strTextContent);

            // The result is the native call's own bool, passed straight back to the caller.
            return SmartBellNative.SendTextMessageIF8(dstIPAddress, MelbeTo_Port, nDeviceID,
                                             strTextPointor, nContentLenth);
        }

        /// <summary>
        /// 发送语音
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="strSoundTextContent">发送的语音字符串内容。</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool SendSoundMsg(string dstIPAddress, int nDeviceID,
                                      string strSoundTextContent)
        {
            // Same steps as SendTextMsg: the measured width becomes the length, and an ANSI copy
            // of the text is handed to the native voice call.
            int nContentLenth = SmartBellDiagnostics.DeviceDiagnostics.MeasureDisplayWidth(strSoundTextContent);
            IntPtr strSoundTextPointor = Marshal.StringToCoTaskMemAnsi(strSoundTextContent);

            // Returns the native result unchanged, and unlike the Respond methods it sets no
            // DeviceEventHub state.
            return SmartBellNative.SendSoundMessageIF8(dstIPAddress, MelbeTo_Port,
                                              nDeviceID, strSoundTextPointor, nContentLenth);
        }

        /// <summary>
        /// 响应文本或鼠标
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="strTextContent">发送的文本字符串内容。</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondTextMsg(string dstIPAddress, int nDeviceID,
                                    string strTextContent)
        {
            // The reply body is the caller's text, measured and copied the same way as in
            // SendTextMsg.
            int nContentLenth = SmartBellDiagnostics.DeviceDiagnostics.MeasureDisplayWidth(strTextContent);
            IntPtr strTextPointor = Marshal.StringToCoTaskMemAnsi(strTextContent);
            // nData and eType are fixed at zero here and passed through to the native reply
            // unchanged.
            int nData = 0;
            int eType = 0;
            // Unlike the other Respond methods, this one keeps the native call's result and
            // returns it.
            bool bRet = SmartBellNative.ReplyTextMessage(dstIPAddress, MelbeTo_Port,
                                                0x00000000, nDeviceID,
                                                eType, nData, strTextPointor, nContentLenth);
            // LastMessage and EmptyLabel are not set by this method, so this log line shows the
            // values left by whichever Respond method ran before it.
            QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "响应文本：" + (string)DeviceEventHub.LastMessage + "查询稿后数据回复内容：" + (string)DeviceEventHub.EmptyLabel);
            return bRet;
        }

        /// <summary>
        /// 响应桌态查询
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="bQueryResult">桌态查询结果，true：有桌态；false：无桌态。</param>
        /// <param name="buf">桌态查询结构体转成的byte[]</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondTableStatusQueryMsg(string dstIPAddress, int nDeviceID,
                                                      bool bQueryResult, byte[] buf)
        {
            // Starts at IntPtr.Zero; both branches below replace it, so the native call never
            // receives the zero value.
            IntPtr gbkZhuoTaiParmPointor = IntPtr.Zero;

            if (bQueryResult == true)
            {
                // IsEnabled is both the result flag sent to the device and this method's return
                // value, so it mirrors bQueryResult.
                DeviceEventHub.IsEnabled = true;
                // The success payload is the caller's byte array itself. The pointer is the
                // address of element 0 and no copy is made, so buf must be non-null here; a null
                // array makes this call throw before any reply is sent.
                gbkZhuoTaiParmPointor = Marshal.UnsafeAddrOfPinnedArrayElement(buf, 0);
                // The byte count is the whole array length, for example 64 for a 64-byte buffer.
                DeviceEventHub.PendingCount = buf.Length;
                DeviceEventHub.EmptyLabel = "查询成功";
            }
            else
            {
                // On failure the caller's buf is ignored entirely and the payload becomes the
                // failure text instead.
                DeviceEventHub.IsEnabled = false;
                DeviceEventHub.EmptyLabel = "查询失败";
                gbkZhuoTaiParmPointor = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
                // The count comes from StructMarshaler.CountEncodedBytes on the same text that was
                // copied, so pointer and length describe one string.
                DeviceEventHub.PendingCount = StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel);
            }

            // The result flag sent to the device is DeviceEventHub.IsEnabled, which this method
            // sets to true on success and to false on failure.
            SmartBellNative.ReplyRoomStateMessage(dstIPAddress, MelbeTo_Port,
                                        0x00000000, nDeviceID,
                                        DeviceEventHub.IsEnabled, gbkZhuoTaiParmPointor, DeviceEventHub.PendingCount);

            // A second ANSI copy of EmptyLabel is made for the voice message. The device therefore
            // hears the result text in both branches, never the binary room-state buffer.
            DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
            // Voice output depends only on the shared IsRunning flag, which this method reads but
            // never sets.
            if (DeviceEventHub.IsRunning)//如果是语音播报的话
            {
                SmartBellNative.SendSoundMessageIF8(dstIPAddress, MelbeTo_Port,
                                              nDeviceID, DeviceEventHub.NativeHandle, StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel));
            }
            // LastMessage is not set in this method, so the logged request text belongs to an
            // earlier call.
            QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "响应桌态查询：" + (string)DeviceEventHub.LastMessage + "查询稿后数据回复内容：" + (string)DeviceEventHub.EmptyLabel);

            // Returns bQueryResult by way of IsEnabled; the bool returned by ReplyRoomStateMessage
            // is discarded.
            return DeviceEventHub.IsEnabled;
        }

        /// <summary>
        /// 给客人终端发送开房预定信息
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="bQueryResult">查询错误状态</param>
        /// <param name="listTechnicianStaff">技师列表</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondReservedQueryMsg(string dstIPAddress, int nDeviceID,
                                                      bool bQueryResult, List<TechnicianStaff> listTechnicianStaff)
        {
            // listTechnicianStaff.Count is read before bQueryResult is checked, so a null list
            // throws here even on the failure path.
            DeviceEventHub.LastMessage = "RespondReservedQueryMsg->dstIPAddress:" + dstIPAddress + ",nDeviceID:" + nDeviceID.ToString() + " bQueryResult:" + bQueryResult.ToString() + " listTechnicianStaff.Count：" + listTechnicianStaff.Count.ToString();
            // A default struct. On the failure path its arrays stay null, and it is passed to the
            // native call that way.
            T_COMMAND_PARAM_JI_SHI stJiShiParam = new T_COMMAND_PARAM_JI_SHI();

            if (bQueryResult == true)
            {
                // Ten slots per array. For example, 3 technicians fill indexes 0 to 2 and leave 3
                // to 9 at zero, while 12 technicians fill all ten and drop the last two.
                stJiShiParam.JiShi_Number = new uint[10];
                stJiShiParam.JiShi_Sex = new uint[10];
                int j = 0;
                foreach (TechnicianStaff technicianStaffItem in listTechnicianStaff)
                {
                    // Stops at the array length so that a longer list never indexes past slot 9.
                    if (j >= stJiShiParam.JiShi_Number.Length)
                    {
                        break;
                    }
                    // Number and sex go into parallel arrays at the same index j, so slot j in
                    // both describes one technician.
                    stJiShiParam.JiShi_Number[j] = technicianStaffItem.staffNumber;
                    stJiShiParam.JiShi_Sex[j] = technicianStaffItem.staffSex;
                    j++;
                }
                DeviceEventHub.EmptyLabel = "查询成功";
                // On success the same ANSI copy of the success text is shared by the reply body
                // and the voice message.
                DeviceEventHub.BufferPointer = DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
                // The count is taken from the same text that was just copied, so it matches the
                // pointer stored in NativeHandle and BufferPointer.
                DeviceEventHub.PendingCount = StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel);
                DeviceEventHub.IsEnabled = true;
            }
            else
            {
                // The failure branch builds the same pointer and count from the failure text, so
                // the native call below always receives a valid text pointer.
                DeviceEventHub.IsEnabled = false;
                DeviceEventHub.EmptyLabel = "查询失败";
                DeviceEventHub.BufferPointer = DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
                DeviceEventHub.PendingCount = StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel);
            }

            // The reply carries the result flag, the technician struct by reference and the text
            // pointer with its count. The native call's result is not used.
            SmartBellNative.ReplyCheckBookJiShiMessage(dstIPAddress, MelbeTo_Port,
                                                  0x00000000, nDeviceID,
                                                  DeviceEventHub.IsEnabled, ref stJiShiParam, DeviceEventHub.NativeHandle, DeviceEventHub.PendingCount);
            if (DeviceEventHub.IsRunning)//如果是语音播报的话
            {
                // BufferPointer holds the same pointer as NativeHandle here. The byte count is
                // worked out again from EmptyLabel and matches PendingCount.
                SmartBellNative.SendSoundMessageIF8(dstIPAddress, MelbeTo_Port,
                                              nDeviceID, DeviceEventHub.BufferPointer, StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel));
            }

            QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "响应开房预定：" + (string)DeviceEventHub.LastMessage + "查询稿后数据回复内容：" + (string)DeviceEventHub.EmptyLabel);

            // Returns bQueryResult through IsEnabled, whatever the native calls reported.
            return DeviceEventHub.IsEnabled;
        }

        /// <summary>
        /// 给客人终端发送选技师信息
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="bQueryResult">查询错误状态</param>
        /// <param name="nTechnicianStaffNumber">技师工号</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondTechnicianQueryMsg(string dstIPAddress, int nDeviceID,
                                                      bool bQueryResult, int nTechnicianStaffNumber)
        {
            // LastMessage is set first, so the log at the end of this method describes this
            // request.
            DeviceEventHub.LastMessage = "RespondTechnicianQueryMsg->dstIPAddress:" + dstIPAddress + ",nDeviceID:" + nDeviceID.ToString() + " bQueryResult:" + bQueryResult.ToString() + " nTechnicianStaffNumber:" + nTechnicianStaffNumber.ToString();

            // eType stays 0 on failure and becomes 2 on success; this value is what the native
            // reply receives.
            int eType = 0;
            if (bQueryResult == true)
            {
                eType = 2;
                // On success the reply body and the voice text differ: EmptyLabel feeds the reply
                // and StatusText feeds the voice message.
                DeviceEventHub.EmptyLabel = "选择技师成功";
                DeviceEventHub.StatusText = "查询成功";
                DeviceEventHub.IsEnabled = true;
            }
            else
            {
                DeviceEventHub.IsEnabled = false;
                // On failure one failure text is assigned to both fields, so the reply and the
                // voice message say the same thing.
                DeviceEventHub.StatusText = DeviceEventHub.EmptyLabel = "查询失败";
            }

            // Reply pointer and count are both derived from EmptyLabel, so they stay consistent
            // with each other.
            DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
            DeviceEventHub.PendingCount = StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel);
            // A separate ANSI copy of StatusText, used only by the voice message below.
            DeviceEventHub.BufferPointer = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.StatusText);

            // nTechnicianStaffNumber is sent unchanged in both branches; only the flag, eType and
            // text differ.
            SmartBellNative.ReplyCheckJiShiMessage(dstIPAddress, MelbeTo_Port,
                                        0x00000000, nDeviceID,
                                        DeviceEventHub.IsEnabled, nTechnicianStaffNumber, eType, DeviceEventHub.NativeHandle, DeviceEventHub.PendingCount);
            if (DeviceEventHub.IsRunning)//如果是语音播报的话
            {
                // The voice length comes from StatusText, matching the BufferPointer copy rather
                // than the reply text.
                SmartBellNative.SendSoundMessageIF8(dstIPAddress, MelbeTo_Port,
                                              nDeviceID, DeviceEventHub.BufferPointer, StructMarshaler.CountEncodedBytes(DeviceEventHub.StatusText));
            }
            QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "响应选技师：" + (string)DeviceEventHub.LastMessage + "查询稿后数据回复内容：" + (string)DeviceEventHub.EmptyLabel);

            // The return value mirrors bQueryResult through IsEnabled.
            return DeviceEventHub.IsEnabled;
        }

        /// <summary>
        /// 给客人终端发送商品查询信息
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="bQueryResult">查询错误状态</param>
        /// <param name="listGoodsInfo">商品信息列表</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondIsGoodsQueryMsg(string dstIPAddress, int nDeviceID,
                                                      bool bQueryResult, List<GoodsInfo> listGoodsInfo)
        {
            // listGoodsInfo.Count is read unconditionally, so a null list throws here even when
            // bQueryResult is false.
            DeviceEventHub.LastMessage = "RespondIsGoodsQueryMsg->dstIPAddress:" + dstIPAddress + ",nDeviceID:" + nDeviceID.ToString() + " bQueryResult:" + bQueryResult.ToString() + " listGoodsInfo.Count:" + listGoodsInfo.Count.ToString();
            T_COMMAND_PARAM_SHANG_PIN stShangPinParam = new T_COMMAND_PARAM_SHANG_PIN();
            // The local is assigned field by field before use, which the language allows only for
            // a value type. Each assignment into the array below therefore stores its own copy,
            // and reusing the local across iterations is harmless.
            ShangPin_Name_Struct stShangPinName;
            if (bQueryResult == true)
            {
                // Twenty slots in each of three parallel arrays. A list of 25 goods fills indexes
                // 0 to 19 and drops the last five.
                stShangPinParam.ShangPin_ID = new uint[20];
                stShangPinParam.ShangPin_Count = new uint[20];
                stShangPinParam.ShangPin_Name_Array = new ShangPin_Name_Struct[20];
                int i = 0;
                foreach (GoodsInfo goodsInfoItem in listGoodsInfo)
                {
                    // Same cap as the technician reply: the loop stops once all twenty slots are
                    // filled.
                    if (i >= stShangPinParam.ShangPin_ID.Length)
                    {
                        break;
                    }
                    stShangPinParam.ShangPin_ID[i] = goodsInfoItem.nGoodsID;
                    stShangPinParam.ShangPin_Count[i] = goodsInfoItem.nGoodsCount;
                    // Only the name field is set on the reused local before it is stored at index
                    // i, next to the ID and count at the same index.
                    stShangPinName.ShangPin_name = goodsInfoItem.strGoodsName;
                    stShangPinParam.ShangPin_Name_Array[i] = stShangPinName;
                    i++;
                }
                DeviceEventHub.EmptyLabel = "查询成功";
                DeviceEventHub.IsEnabled = true;
            }
            else
            {
                // On failure the three arrays stay null inside the struct passed to the native
                // call.
                DeviceEventHub.IsEnabled = false;
                DeviceEventHub.EmptyLabel = "查询失败";
            }
            // StatusText copies EmptyLabel, so in this method the reply and the voice message
            // always carry the same text.
            DeviceEventHub.StatusText = DeviceEventHub.EmptyLabel;

            DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
            DeviceEventHub.PendingCount = StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel);
            // A second, separate ANSI copy of the same text, used for the voice message.
            DeviceEventHub.BufferPointer = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.StatusText);

            // The native result is ignored; the method's outcome is bQueryResult alone.
            SmartBellNative.ReplyCheckOrderShangPinMessage(dstIPAddress, MelbeTo_Port,
                                                  0x00000000, nDeviceID,
                                                  DeviceEventHub.IsEnabled, ref stShangPinParam, DeviceEventHub.NativeHandle, DeviceEventHub.PendingCount);

            if (DeviceEventHub.IsRunning)//如果是语音播报的话
            {
                // Unlike the replies above, this voice message is sent with port 0 rather than
                // MelbeTo_Port.
                SmartBellNative.SendSoundMessageIF8(dstIPAddress, 0, nDeviceID, DeviceEventHub.BufferPointer, StructMarshaler.CountEncodedBytes(DeviceEventHub.StatusText));
            }

            QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "响应成功&失败查询：" + (string)DeviceEventHub.LastMessage + "查询稿后数据回复内容：" + (string)DeviceEventHub.EmptyLabel);

            // Returns IsEnabled, which the branches above set equal to bQueryResult.
            return DeviceEventHub.IsEnabled;
        }

        /// <summary>
        /// 给客人终端发送其他小房IP信息
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="bQueryResult">查询错误状态</param>
        /// <param name="strDstRoomNumber">房间号</param>
        /// <param name="strDstRoomIPAddress">房间IP地址</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondIsTableIPAddressQueryMsg(string dstIPAddress, int nDeviceID,
                                                     bool bQueryResult, string strDstRoomNumber, string strDstRoomIPAddress)
        {
            // strDstRoomNumber and strDstRoomIPAddress appear only in this log text; neither is
            // passed to the native reply below.
            DeviceEventHub.LastMessage = "RespondIsTableIPAddressQueryMsg->dstIPAddress:" + dstIPAddress + ",nDeviceID:" + nDeviceID.ToString() + " strDstRoomNumber:" + strDstRoomNumber + " strDstRoomIPAddress:" + strDstRoomIPAddress;

            if (bQueryResult == true)
            {
                // On success the reply text is whatever DeviceEventHub.ErrorText currently holds,
                // as set elsewhere, while the voice text is fixed by StatusText.
                DeviceEventHub.EmptyLabel = DeviceEventHub.ErrorText;
                DeviceEventHub.IsEnabled = true;
                DeviceEventHub.StatusText = "发送成功";
            }
            else
            {
                DeviceEventHub.IsEnabled = false;
                DeviceEventHub.EmptyLabel = "发送失败";
                // On failure the reply and voice texts are the same string.
                DeviceEventHub.StatusText = DeviceEventHub.EmptyLabel;
            }

            // PendingCount is stored, but the native call below works out the count again from
            // EmptyLabel instead of reading it.
            DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
            DeviceEventHub.PendingCount = StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel);

            // The reply carries only the result flag and the text; the result of the call is not
            // kept.
            SmartBellNative.ReplyCheckRoomIPMessage(dstIPAddress, MelbeTo_Port,
                                                  0x00000000, nDeviceID, DeviceEventHub.IsEnabled, DeviceEventHub.NativeHandle, StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel));

            // The voice copy is made after the reply is sent and is built from StatusText, which
            // differs from the reply text on success.
            DeviceEventHub.BufferPointer = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.StatusText);
            if (DeviceEventHub.IsRunning)//如果是语音播报的话
            {
                // Port 0 is passed here, as in the goods reply's voice message.
                SmartBellNative.SendSoundMessageIF8(dstIPAddress, 0,
                                              nDeviceID, DeviceEventHub.BufferPointer, StructMarshaler.CountEncodedBytes(DeviceEventHub.StatusText));
            }
            QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "响应发送桌态查询信息：" + (string)DeviceEventHub.LastMessage + "查询稿后数据回复内容：" + (string)DeviceEventHub.EmptyLabel);

            // Returns bQueryResult through IsEnabled.
            return DeviceEventHub.IsEnabled;
        }

        /// <summary>
        /// 给客人终端发送门禁卡类型响应信息
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="bQueryResult">查询错误状态</param>
        /// <param name="eZenrarenCardType">门卡类型</param>
        /// <param name="strCardID">门禁卡号</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondQueryCardTypeMsg(string dstIPAddress, int nDeviceID,
                                                      bool bQueryResult, ZENRARENCardTypeEnum eZenrarenCardType, string strCardID)
        {
            // These six fixed texts are both the device voice text and the keys that the if-chain
            // below compares exactly; the VIP text begins with a space.
            const string strBuZhangCard = "Query Card Type:this is TECHNICIAN Card(A staff card with query authority)";
            const string strJiShiCard = "Query Card Type:this is STAFF card(A staff card with query authority)";
            const string strKeRenCard = "Query Card Type:this is GUEST card";
            const string strFuWuYuanCard = "Query Card Type:this is WAITER Card（A staff card with query authority）";
            const string strUnknownCard = "Query Card Type:this is UNKNOWN card";
            const string strVipCard = " Query Card Type:this is VIP guest's card";

            // An enum value outside these six cases leaves DataBuffer holding whatever was stored
            // there before.
            switch (eZenrarenCardType)
            {
                case ZENRARENCardTypeEnum.CARD_TYPE_BU_ZHANG:
                    DeviceEventHub.DataBuffer = strBuZhangCard;
                    break;
                case ZENRARENCardTypeEnum.CARD_TYPE_JI_SHI:
                    DeviceEventHub.DataBuffer = strJiShiCard;
                    break;
                case ZENRARENCardTypeEnum.CARD_TYPE_KE_REN:
                    DeviceEventHub.DataBuffer = strKeRenCard;
                    break;
                case ZENRARENCardTypeEnum.CARD_TYPE_FU_WU_YUAN:
                    DeviceEventHub.DataBuffer = strFuWuYuanCard;
                    break;
                case ZENRARENCardTypeEnum.CARD_TYPE_UNKNOW:
                    DeviceEventHub.DataBuffer = strUnknownCard;
                    break;
                case ZENRARENCardTypeEnum.CARD_TYPE_VIP:
                    DeviceEventHub.DataBuffer = strVipCard;
                    break;
            }

            // strCardID is used only in this log text; it is not sent to the device.
            DeviceEventHub.LastMessage = "RespondQueryCardTypeMsg->dstIPAddress:" + dstIPAddress + ",nDeviceID:" + nDeviceID.ToString() + ",strCardID:" + strCardID + ",CardType:" + (string)DeviceEventHub.DataBuffer;

            // The card text maps to a type code: technician text 1, staff 2, guest 3, waiter 4,
            // unknown 5, VIP 6. For example, CARD_TYPE_KE_REN gives strKeRenCard and so eType 3.
            // If DataBuffer matches none of the texts, eType stays 5 and EmptyLabel keeps its
            // previous value.
            int eType = 5;
            if ((string)DeviceEventHub.DataBuffer == strBuZhangCard)
            {
                DeviceEventHub.EmptyLabel = strBuZhangCard;
                eType = 1;
            }
            else if ((string)DeviceEventHub.DataBuffer == strJiShiCard)
            {
                DeviceEventHub.EmptyLabel = strJiShiCard;
                eType = 2;
            }
            else if ((string)DeviceEventHub.DataBuffer == strKeRenCard)
            {
                DeviceEventHub.EmptyLabel = strKeRenCard;
                eType = 3;
            }
            else if ((string)DeviceEventHub.DataBuffer == strFuWuYuanCard)
            {
                DeviceEventHub.EmptyLabel = strFuWuYuanCard;
                eType = 4;
            }
            else if ((string)DeviceEventHub.DataBuffer == strUnknownCard)
            {
                DeviceEventHub.EmptyLabel = strUnknownCard;
                eType = 5;
            }
            else if ((string)DeviceEventHub.DataBuffer == strVipCard)
            {
                DeviceEventHub.EmptyLabel = strVipCard;
                eType = 6;
            }

            // The reply sends only the type code; bQueryResult is not used anywhere in this
            // method.
            SmartBellNative.ReplyCheckCardTypeMessage(dstIPAddress, MelbeTo_Port,
                                                  0x00000000, nDeviceID, eType);

            // The voice text is EmptyLabel, the same card-type text that selected eType.
            DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
            if (DeviceEventHub.IsRunning)//如果是语音播报的话
            {
                SmartBellNative.SendSoundMessageIF8(dstIPAddress, 0,
                                              nDeviceID, DeviceEventHub.NativeHandle, StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel));
            }
            QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "卡上传查询卡类型：" + (string)DeviceEventHub.LastMessage + "查询稿后数据回复内容：" + (string)DeviceEventHub.EmptyLabel);

            // Always returns true, whatever the inputs or the native results.
            return true;
        }

        /// <summary>
        /// 给客人终端发送门禁卡查询到的组下客人卡号信息
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="bQueryResult">查询错误状态</param>
        /// <param name="strRoomNumber">客人房间号，null表示查询门禁卡上绑定的客人卡</param>
        /// <param name="strBedNumber">床号（strRoomNumber不为null时有效）</param>
        /// <param name="strCardID">门禁卡号（strRoomNumber为null时有效）</param>
        /// <param name="listGuestInfo">查询到的组下客人卡号列表</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondQueryGroupGuestMsg(string dstIPAddress, int nDeviceID,
                                                     bool bQueryResult, string strRoomNumber, string strBedNumber,
                                                     string strCardID, List<GuestInfo> listGuestInfo)
        {
            // LastMessage is set before any checks, so the final log describes this request even
            // on the failure path.
            DeviceEventHub.LastMessage = "收到门卡客人卡信息请求，dstIPAddress=" + dstIPAddress + ",nDeviceID=" + nDeviceID.ToString() +
                             ",strRoomNumber=" + strRoomNumber + ",strBedNumber=" + strBedNumber +
                             ",strCardID=" + strCardID;
            T_COMMAND_PARAM_KE_REN stGuestParam = new T_COMMAND_PARAM_KE_REN();
            T_COMMAND_PARAM_KE_REN_ShouPai_Number_Struct stShouPaiNumber;
            T_COMMAND_PARAM_KE_REN_Room_Number_Struct stRoomNumber;
            T_COMMAND_PARAM_KE_REN_Bed_Number_Struct stBedNumber;

            // Success needs a true bQueryResult and a non-null, non-empty list. A true result with
            // an empty list is therefore reported as a failure.
            if (bQueryResult && listGuestInfo != null && listGuestInfo.Count > 0)
            {
                // Twenty slots in each of three parallel arrays. The loop below has no cap, so
                // callers must pass at most 20 guests, because index 20 throws
                // IndexOutOfRangeException.
                stGuestParam.ShouPai_Number_Array = new T_COMMAND_PARAM_KE_REN_ShouPai_Number_Struct[20];
                stGuestParam.Room_Number_Array = new T_COMMAND_PARAM_KE_REN_Room_Number_Struct[20];
                stGuestParam.Bed_Number_Array = new T_COMMAND_PARAM_KE_REN_Bed_Number_Struct[20];
                for (int i = 0; i < listGuestInfo.Count; i++)
                {
                    GuestInfo guestInfoItem = listGuestInfo[i];
                    // Each local is a value type with one field set per guest, so storing it at
                    // index i copies the current values and the next iteration does not change
                    // earlier slots.
                    stShouPaiNumber.ShouPai_Number = guestInfoItem.strGuestShouPaiNumber;
                    stRoomNumber.Room_Number = guestInfoItem.strGuestRoomNumber;
                    stBedNumber.Bed_Number = guestInfoItem.strGuestBedNumber;
                    stGuestParam.ShouPai_Number_Array[i] = stShouPaiNumber;
                    stGuestParam.Room_Number_Array[i] = stRoomNumber;
                    stGuestParam.Bed_Number_Array[i] = stBedNumber;
                }
                DeviceEventHub.EmptyLabel = "查询成功";
                DeviceEventHub.IsEnabled = true;
                // On success the reply pointer and count come from EmptyLabel, built the same way
                // as in the failure branch.
                DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
                DeviceEventHub.PendingCount = StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel);
            }
            else
            {
                DeviceEventHub.IsEnabled = false;
                string strTextContent = "查询失败";
                DeviceEventHub.EmptyLabel = strTextContent;
                // This StatusText assignment is overwritten just below, so it does not change what
                // is sent.
                DeviceEventHub.StatusText = strTextContent;
                DeviceEventHub.NativeHandle = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.EmptyLabel);
                DeviceEventHub.PendingCount = StructMarshaler.CountEncodedBytes(DeviceEventHub.EmptyLabel);
            }
            // StatusText follows EmptyLabel in both branches, so the voice message repeats the
            // reply text.
            DeviceEventHub.StatusText = DeviceEventHub.EmptyLabel;
            // NativeHandle and PendingCount describe the reply text set in either branch above.
            SmartBellNative.ReplyCheckKeRenGroupMessage(dstIPAddress, MelbeTo_Port,
                                                      0x00000000, nDeviceID,
                                                      DeviceEventHub.IsEnabled, ref stGuestParam, DeviceEventHub.NativeHandle, DeviceEventHub.PendingCount);
            // A separate ANSI copy of the same text, made after the reply has been sent.
            DeviceEventHub.BufferPointer = Marshal.StringToCoTaskMemAnsi((string)DeviceEventHub.StatusText);
            if (DeviceEventHub.IsRunning)//如果是语音播报的话
            {
                // Port 0 here as well, unlike the reply call above, which uses MelbeTo_Port.
                SmartBellNative.SendSoundMessageIF8(dstIPAddress, 0,
                                              nDeviceID, DeviceEventHub.BufferPointer, StructMarshaler.CountEncodedBytes(DeviceEventHub.StatusText));
            }

            QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "卡上传查询组下消费客人卡：" + (string)DeviceEventHub.LastMessage + "查询稿后数据回复内容：" + (string)DeviceEventHub.EmptyLabel);

            // Returns IsEnabled, which is true only when the success condition above held.
            return DeviceEventHub.IsEnabled;
        }

        /// <summary>
        /// 响应帑询结账信息
        /// </summary>
        /// <param name="dstIPAddress">服务器IP。</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="bQueryResult">查询错误状态</param>
        /// <param name="strRoomNumber">客人房间号，null表示查询门禁卡上绑定的客人卡</param>
        /// <param name="strBedNumber">床号（strRoomNumber不为null时有效）</param>
        /// <param name="strCardID">门禁卡号（strRoomNumber为null时有效）</param>
        /// <param name="listGuestInfo">查询到的组下客人卡号列表</param>
        /// <returns>发送成功返回true，否则返回false。</returns>
        public static bool RespondCheckPaymentMsg(string dstIPAddress, int nDeviceID,
                                                     bool bQueryResult, string strRoomNumber, string strBedNumber,
                                                     string strCardID, List<GuestInfo> listGuestInfo)
        {
            // Sends nothing to the device and ignores every parameter; the result is true for any
            // input.
            return true;
        }
    }
}
