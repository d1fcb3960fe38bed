/*
 * Handles a smart elevator-gate device: it reads the device settings, registers two callbacks with
 * SmartAccessGateManager, and then starts the connection. The connection callback records whether
 * the link succeeded in static flags. The swipe callback checks each card in order: the device
 * must be known by IP, repeat swipes are debounced, manager cards pass directly, and other cards
 * are judged by the card type configured for that extension and direction. An allowed card opens
 * the gate and has its swipe time stored. All state lives in static fields shared by both
 * callbacks.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using ElmeVia.Common;
using ElmeVia.Modules.ParameterSetting;
using VallaNia.Models.Model;
using IxdaVio;
using IxdaVio.Model;

namespace ElmeVia.Modules.AccessGate {
    public partial class AccessGateOperation {
        private static bool isInit = false;
        private static bool connectFailed = false;
        /// <summary>
        /// Last successful-open time per card number, used for the 3-second repeat check. Entries
        /// are added only after a gate opens.
        /// </summary>
        private static Dictionary<string, DateTime> swipeTimeDir = new Dictionary<string, DateTime>();
        private static Dictionary<string, bool> useFlgDir = new Dictionary<string, bool>();
        private static RechargeTimeModel rechargeTimeModel;
        private static mem_recharge_time_record memberRecordInfo;

        /// <summary>
        /// 初始化梯控设备
        /// </summary>
        public static void InitBellDevice() {
            string passageGate = DeviceParamenterSetting.i_enable_passage_gate;
            // The setting may hold the literal text "null" as well as a real null, and both stop
            // initialisation before any connection is attempted.
            if (passageGate == null || passageGate.Equals("null")) {
                LogHelpter.ErrorLog("初始化智能梯控设备异常：梯控设备COM串口号为空");
                return;
            }
            // isInit becomes true only in the connection callback after a success, so the
            // callbacks are re-registered on each call until a connection has succeeded.
            if (isInit == false) {
                SmartAccessGateManager.GateMessageDelegate findNumberCallback = FindNumberCallback;//获取刷卡信息回调
                SmartAccessGateManager.NoticeGateMessageDelegate = findNumberCallback;
                SmartAccessGateManager.AccessGateConnResDelegate pfnConnectedCB = AccessGateConnResCallback;
                SmartAccessGateManager.NoticeAccessGateConnResDelegate = pfnConnectedCB;
            }
            string address = DeviceParamenterSetting.v_equipment_address;
            string port = DeviceParamenterSetting.v_equipment_port;
            // Convert.ToInt32 throws if the port setting is null or not numeric.
            SmartAccessGateManager.InitSmartGateDevice(address, Convert.ToInt32(port));
        }

        /// <summary>
        /// 梯控设备连接结果回调
        /// </summary>
        /// <param name="isSucess"></param>
        /// <param name="data"></param>
        private static void AccessGateConnResCallback(bool isSucess, object data) {
            string isSucessStr = "";
            if (isSucess) {
                isSucessStr = "成功";
                // connectFailed is cleared only on success, so it keeps showing the most recent
                // outcome.
                isInit = true;
                connectFailed = false;
            } else {
                isSucessStr = "失败" + data;
                connectFailed = true;
            }
            LogHelpter.ErrorLog(@"连接梯控设备" + isSucess.ToString() + @"[连接分机：" + data);
            LogHelpter.InfoLog(isSucessStr);
        }

        /// <summary>
        /// 获取刷卡信息回调
        /// </summary>
        /// <param name="data"></param>
        /// <param name="gateCardInfo"></param>
        private static void FindNumberCallback(object data, object gateCardInfo) {
            SwipeCardModelInfo cardModel = (SwipeCardModelInfo)gateCardInfo;
            string logStr = "刷卡开梯梯控系统分机" + cardModel.c_device_ip + cardModel.c_bell_number + cardModel.c_card_number;
            bool result = false;

            // Swipes from an IP with no matching device record are logged and ignored.
            base_mdz_info info = DataBaseAccess.GetEntity().GetMdzInfoByIp(cardModel.c_device_ip);
            if (info == null) {
                logStr += "<br/>未找到梯控设备：" + cardModel.c_device_ip + "，不处理卡信息";
                LogHelpter.InfoLog(logStr);
                return;
            }
            if (swipeTimeDir.ContainsKey(cardModel.c_card_number)) {
                TimeSpan joinTime = DateTime.Now.Subtract(swipeTimeDir[cardModel.c_card_number]);
                // Example: a card opened the gate at 10:00:00 and swipes again at 10:00:02, which
                // is 2 s and is ignored. A swipe at 10:00:05 is 5 s, so it proceeds and the stored
                // time moves forward. A negative span also proceeds.
                if (joinTime.TotalSeconds <= 3 && joinTime.TotalSeconds >= 0) {
                    logStr += @"<br/>智能梯控扫卡时间相关，不处理卡信息";
                    LogHelpter.InfoLog(logStr);
                    return;
                } else {
                    swipeTimeDir[cardModel.c_card_number] = DateTime.Now;
                }
            }
            // The device type 1 maps to 0 (enter) and 2 maps to 1 (leave). This zero-based value
            // also picks the extension record in the query below.
            int gateDirection = cardModel.i_in_out_type - 1;
            if (gateDirection == 0) {
                logStr += "<br/>进入";
            } else if (gateDirection == 1) {
                logStr += "<br/>离开";
            }

            // Manager cards skip the extension lookup and card-type checks entirely.
            result = SmartAccessGateManager.IsManagerCard(cardModel.c_card_number);
            if (!result) {
                base_mdz_device_info deviceInfo = DataBaseAccess.GetEntity().GetMdzDeviceInfo(info.c_mdz_cd, cardModel.c_bell_number, gateDirection);
                if (deviceInfo == null) {
                    logStr += "<br/>分机号：" + cardModel.c_bell_number + "，设备：" + cardModel.c_device_ip;
                    LogHelpter.InfoLog(logStr + "<br/>未找到梯控分机信息");
                    return;
                }
                if (deviceInfo.i_pay_card_type == 0) {//刷的会员卡
                    logStr += "<br/>会员卡号：" + cardModel.c_card_number;
                    result = judgeMemberCardInfo(cardModel, deviceInfo, ref logStr);
                }
                else if (deviceInfo.i_pay_card_type == 1) {//刷的手牌
                    logStr += "<br/>手牌号：" + cardModel.c_card_number;
                    result = judgeHandCardInfo(cardModel, deviceInfo, ref logStr);
                }
                else if (deviceInfo.i_pay_card_type == 2) {
                    // Type 2 passes the raw callback object rather than the cast model. Any type
                    // other than 0, 1 or 2 leaves result false, so the card is refused.
                    result = judgeTimeCardInfo(gateCardInfo, ref logStr);
                }
            }

            if (!result) {
                logStr += "<br/>是否允许放行:<b> 否</b>";
                LogHelpter.InfoLog(logStr);
                return;
            }

            GateCardInfo cardInfo = new GateCardInfo();
            cardInfo.szNumber = cardModel.c_card_number;
            cardInfo.szDeviceIp = cardModel.c_device_ip;
            cardInfo.szBellNumber = cardModel.c_bell_number;
            cardInfo.swipeTime = DateTime.Now;
            cardInfo.inOutType = cardModel.i_in_out_type;
            bool openResult = SmartAccessGateManager.OpenGate(cardInfo);
            // The card info is handed to the manager whether or not the open call succeeded.
            SmartAccessGateManager.SetUserCardInfo(cardInfo);
            if (!openResult) {
                logStr += "<br/>智能梯控设备开启通道放行函数返回失败";
                LogHelpter.InfoLog(logStr);
                return;
            }
            logStr += "<br/>智能梯控设备开启通道放行函数返回成功";
            // The time is stored only after a successful open, so refused or failed swipes never
            // start the 3-second window.
            if (swipeTimeDir.ContainsKey(cardModel.c_card_number)) {
                swipeTimeDir[cardModel.c_card_number] = DateTime.Now;
            } else {
                swipeTimeDir.Add(cardModel.c_card_number, DateTime.Now);
            }
            LogHelpter.InfoLog(logStr);
        }
    }
}
