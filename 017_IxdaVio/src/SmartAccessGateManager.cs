/*
 * A static front end for the smart access gates that sends each gate operation to WieGandSDK when
 * currentSmartAccessGate is WieGand; for any other type, every method returns its initial value
 * and makes no device call. The two callback properties store the delegate and copy it into
 * WieGandSDK at the moment they are assigned. Callers should therefore choose the gate type, then
 * assign the callbacks, and only then call InitSmartGateDevice. All state is static and shared by
 * the whole process.
 */
using System;
using System.Collections.Generic;
using IxdaVio.Enum;
using IxdaVio.Model;
using IxdaVio.SDK;

namespace IxdaVio
{
    /// <summary>
    /// 智能通道管理
    /// </summary>
    public class SmartAccessGateManager
    {
        /// <summary>
        /// Every method reads this mutable field on each call. The callback properties read it only
        /// when they are assigned, so changing the type later does not move callbacks that were
        /// already set.
        /// </summary>
        public static SmartAccessGateType currentSmartAccessGate = SmartAccessGateType.WieGand;
        /// <summary>
        /// 刷卡通知回调方法
        /// </summary>
        private static GateMessageDelegate noticeGateMessage;
        public delegate void GateMessageDelegate(string gateCommand, SwipeCardModelInfo gateModel);
        /// <summary>
        /// 向上位机推送刷卡信息（委托值）
        /// </summary>
        public static GateMessageDelegate NoticeGateMessageDelegate{get{return noticeGateMessage;}
                                                                    set { noticeGateMessage = value;
                                                                          // The delegate, including null, is passed to
                                                                          // WieGandSDK only when the type is WieGand. For any
                                                                          // other type the value is only stored here.
                                                                          if (currentSmartAccessGate == SmartAccessGateType.WieGand) { WieGandSDK.NoticeGateMessageDelegate = noticeGateMessage; }// 设置委托值给接收类赋值
                                                                        }
        }
        /// <summary>
        /// 通讯连接返回回调方法
        /// </summary>
        private static AccessGateConnResDelegate noticeAccessGateConnRes;
        public delegate void AccessGateConnResDelegate(bool connRes, string resErrorMsg);
        /// <summary>
        /// 获取通讯状态（委托值）
        /// </summary>
        public static AccessGateConnResDelegate NoticeAccessGateConnResDelegate{get{return noticeAccessGateConnRes;}
                                                                                // As with the swipe callback, the delegate is
                                                                                // forwarded only at assignment time. It must be set
                                                                                // before the gate object is created so that the
                                                                                // first connection result reaches the caller.
                                                                                set { noticeAccessGateConnRes = value;
                                                                                    //智能通道采用单例写法，该方法触发时，智能通道尚未初始化对象，导致通讯状态委托值无法设置，
                                                                                    //必须在智能通道对象创建前设置该值，设置完成后，当通讯连接成功后会立即设置一次该出
                                                                                    if (currentSmartAccessGate == SmartAccessGateType.WieGand) { WieGandSDK.NoticeAccessGateConnResDelegate = noticeAccessGateConnRes; }//设置委托值给接收类赋值
                                                                                    }
         }
        /// <summary>
        /// 设置智能通道类型
        /// </summary>
        public static void SetAsscessGateType(int gType)
        {
        }

        /// <summary>
        /// 发卡器设备类
        /// </summary>
        public static void InitSmartGateDevice(string url,int port)
        {
            // Logs the start with the local time. The message goes out before the type check, so
            // it appears even when no device gets initialised.
            Console.WriteLine(DateTime.Now.ToString()+"：开始初始化发卡器...");

            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                // url and port are passed to the SDK unchanged.
                WieGandSDK.InitSmartGateDevice(url, port);
            }
        }
      
        /// <summary>
        /// 打开闸门
        /// </summary>
        /// <param name="gateCardInfo">GateCardInfo</param>
        /// <returns>true-成功  false-失败</returns>
        public static bool OpenAccessGate(GateCardInfo gateCardInfo)
        {
            bool bol = false;
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                // gateCardInfo must not be null, because this log line reads its properties before
                // the SDK call.
                Console.WriteLine("调用打开出入口闸机两个参数-------" + gateCardInfo.CardNo + "---" + gateCardInfo.DeviceNo);
                WieGandSDK.OpenAccessGate(gateCardInfo);//默认设置值
            }

            return bol;
        }
        /// <summary>
        /// 添加反控设备（WebApi调用）
        /// </summary>
        public static bool OpenAccessGateWebAPI(GateCardInfo gateCardInfo)//WebApi开闸
        {
            bool bol = false;
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                Console.WriteLine("调用打开出入口闸机两个参数-------" + gateCardInfo.CardNo + "---" + gateCardInfo.DeviceNo);
                // The WebAPI path sends only DeviceNo and GateNo to the SDK, and the SDK's result
                // becomes the return value. CardNo appears only in the log.
                bol = WieGandSDK.OperateGateWebAPI(gateCardInfo.DeviceNo, gateCardInfo.GateNo);
            }

            return bol;
        }
        /// <summary>
        /// 启动二维码功能（设置参数）
        /// </summary>
        public static bool EnableAccessGateQR(string deviceId)
        {
            // 根据类型选择启用对应的二维码
            bool flag = false;
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                Console.WriteLine("调用启动智能通道二维码功能" + deviceId);
                // Returns the SDK's result for WieGand. For any other type it returns false.
                flag = WieGandSDK.EnableGateQRParams(deviceId);//默认设置值
            }
            return flag;
        }
 
        /// <summary>
        /// 设置通道停留时间（常开）
        /// </summary>
        public static bool OpenNormallyAccessGate(string deviceNo,string gateNo)
        {          
            bool bol = false;
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                // OpenNormallyAccessGate, ResetNormalAccessGate and CloseNormallyAccessGate differ
                // only in the SmartAccessGateState they pass: AllaysOpen, Normal or AllaysClose.
                WieGandSDK.ManualOperateGate(deviceNo, gateNo, SmartAccessGateState.AllaysOpen);
            }
            return bol;
        }
        /// <summary>
        /// 设置通道停留时间（正常）
        /// </summary>
        public static bool ResetNormalAccessGate(string deviceNo, string gateNo)
        {
            bool bol = false;
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                WieGandSDK.ManualOperateGate(deviceNo, gateNo, SmartAccessGateState.Normal);
            }
            return bol;
        }
        /// <summary>
        /// 设置通道停留时间（常关）
        /// </summary>
        public static bool CloseNormallyAccessGate(string deviceNo, string gateNo)
        {
            bool bol = false;
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                WieGandSDK.ManualOperateGate(deviceNo, gateNo, SmartAccessGateState.AllaysClose);
            }
            return bol;
        }
        /// <summary>
        /// 生成智能门禁二维码信息
        /// </summary>
        /// <param name="cardNo">卡号</param>
        /// <returns>二维码信息字符串</returns>
        public static string MakeAccessGateQrData(string cardNo)
        {
            var codeData = "";
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                // Any exception is swallowed here, so the caller gets the initial codeData instead
                // of an error.
                try
                {
                QrCodeCardInfo qrCodeCardInfo = new QrCodeCardInfo();
                qrCodeCardInfo.CardNo = cardNo;
                var overTime = DateTime.Now;
                // The QR code is valid for ten minutes from the local time of the call. For
                // example, a call at 09:55 gives an expiry of 10:05.
                overTime = overTime.AddMinutes(10);
                // The expiry is stored as text from DateTime.ToString, so its format follows the
                // current culture.
                qrCodeCardInfo.CardOverTime = overTime.ToString();
                codeData = WieGandSDK.MakeGateQrCode(qrCodeCardInfo);
                }
                catch
                { 
                    //加入异常保护
                }
            }
            return codeData;
        }
        /// <summary>
        /// 获取可控设备信息（用于反控刷卡）
        /// </summary>
        /// <returns>可控刷卡机信息</returns>
        public static List<ControlDevice> GetAccessGateData()
        {
            List<ControlDevice> AccessGateData = new List<ControlDevice>();
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                try
                {
                    // The SDK's list replaces the empty list created above. If the SDK throws, or
                    // the type is not WieGand, the caller gets that empty list.
                    AccessGateData = WieGandSDK.GetAccessGateData();
                }
                catch
                { 
                    //加入异常检测
                }
            }
            return AccessGateData;
        }

        /// <summary>
        /// 获取智能通道连接状态（要求异步获取，2S刷新）
        /// </summary>
        public static bool GetAccessGateConnStatus()
        {
            bool conStatus = false;
            if (currentSmartAccessGate == SmartAccessGateType.WieGand)
            {
                try
                {
                    // This makes one synchronous query per call, so polling every two seconds is
                    // left to the caller. An exception from the SDK is reported as false, which
                    // means disconnected.
                    conStatus = WieGandSDK.GetAccessGateConnStatus();
                }
                catch
                { 
                    
                }
            }
            return conStatus;
        }
    }
}
