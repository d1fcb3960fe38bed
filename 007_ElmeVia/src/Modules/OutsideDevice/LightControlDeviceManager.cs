/*
 * Sends on and off commands to lighting hardware from several manufacturers. The static entry
 * points store connection and target settings in static fields. ExecuteLightControl then builds an
 * instance from those statics and calls OpenLightDevice or CloseLightDevice. Those methods build a
 * command string in each manufacturer's format. For 声电宝 they make an IP-based call; for the others
 * they hand the command to SendLightControlAndGetResultByPort, which opens a new serial port per
 * command, writes text and closes it. InitParameter loads the settings from system parameters, and
 * TestLightControlDevice overwrites the same statics from its arguments, so whichever wrote last
 * decides later behaviour.
 */
using System;
using System.Text;
using ElmeVia.Modules.OutsideDevice.SDK;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using GarviTro;

namespace ElmeVia.Modules.OutsideDevice
{
    /// <summary>
    /// 智能照明管理类
    /// </summary>
    public class LightControlDeviceManager
    {
        /// <summary>
        /// Per-instance serial settings, read when SendLightControlAndGetResultByPort configures
        /// its port. ExecuteLightControl fills them from the static fields below.
        /// </summary>
        private string m_strPortName;
        private int m_nBaudRate;
        private System.IO.Ports.StopBits m_StopBits;
        private int m_nDataBit;
        /// <summary>
        /// Set through DeviceManufacturers. Command building and sending switch on the static
        /// s_DeviceManufacturers instead, so changing this property alone does not change the frame
        /// format.
        /// </summary>
        private LightControlDeviceManufacturers m_DeviceManufacturers;
        private LightControlDeviceModelEnum m_DeviceModel;

        /// <summary>
        /// Shared process-wide state. InitParameter and TestLightControlDevice write the connection
        /// and device settings, IsOpenLightControlDevice writes the target, and ExecuteLightControl
        /// reads all of them. Until they are set, the port name is null, the baud rate and data
        /// bits are 0, and the stop bits are None.
        /// </summary>
        private static LightControlDeviceManufacturers s_DeviceManufacturers = LightControlDeviceManufacturers.云易通;
        private static string s_strPortName;
        private static int s_nBaudRate;
        private static System.IO.Ports.StopBits s_StopBits;
        private static int s_nDataBit;
        private static LightControlDeviceModelEnum s_DeviceModel = LightControlDeviceModelEnum.普通型;
        private static bool s_bIsOpenLight = false;
        private static string s_strModuleNumber = "1";
        private static string s_strSwitchNo = "1";
        /// <summary>
        /// Set only after InitParameter finishes without an exception. While it is false, every
        /// call to InitParameter reads the settings again.
        /// </summary>
        private static bool s_bIsInitialized = false;

        /// <summary>
        /// 设备生产厂家
        /// </summary>
        public LightControlDeviceManufacturers DeviceManufacturers
        {
            get { return m_DeviceManufacturers; }
            set { m_DeviceManufacturers = value; }
        }

        /// <summary>
        /// 智能照明管理类构造函数
        /// </summary>
        /// <param name="strPortName">端口号</param>
        /// <param name="nBaudRate">波特率</param>
        /// <param name="strStopBits">停止位</param>
        /// <param name="nDataBits">数据位</param>
        /// <param name="deviceModel">设备型号</param>
        public LightControlDeviceManager(string strPortName, int nBaudRate, string strStopBits, int nDataBits, LightControlDeviceModelEnum deviceModel)
        {
            this.m_strPortName = strPortName;
            this.m_nBaudRate = nBaudRate;
            // Enum.Parse accepts a member name or its numeric text, so "1" gives One, "2" gives
            // Two and "3" gives OnePointFive. Text that matches neither throws, and so does null.
            this.m_StopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), strStopBits);
            this.m_nDataBit = nDataBits;
            this.m_DeviceModel = deviceModel;
        }

        /// <summary>
        /// 测试单个智能照明开关
        /// </summary>
        /// <param name="deviceManufacturers">照明设备制造商</param>
        /// <param name="strPortName">端口号</param>
        /// <param name="nBaudRate">波特率</param>
        /// <param name="strStopBits">停止位 3停止位 1:1个停止位 2：2个停止位</param>
        /// <param name="nDataBit">数据位</param>
        /// <param name="moduleNumber">模块地址</param>
        /// <param name="switchNo">开关序列</param>
        /// <param name="isOpenLight">true:测试开灯指令，false:测试关灯指令</param>
        /// <param name="isAllSwitchDevice">true:全开/全关，false:单路开关</param>
        /// <param name="lightControlDeviceModel">设备型号，0:普通型 1:专业型</param>
        public static void TestLightControlDevice(LightControlDeviceManufacturers deviceManufacturers, string strPortName, int nBaudRate,
                                                    string strStopBits, int nDataBit, string moduleNumber, string switchNo, bool isOpenLight, bool isAllSwitchDevice, LightControlDeviceModelEnum lightControlDeviceModel = LightControlDeviceModelEnum.普通型)
        {
            string logMsg = $"产商:{deviceManufacturers.ToString()},端口号:{strPortName},是否开灯:{isOpenLight}";
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(LightControlDeviceManager), logMsg);

            // These assignments persist after the test. The manufacturer, port settings, model and
            // target stay in the statics and are used by later IsOpenLightControlDevice calls.
            s_DeviceManufacturers = deviceManufacturers;
            s_strPortName = strPortName;
            s_nBaudRate = nBaudRate;
            s_nDataBit = nDataBit;
            // If this parse throws, the manufacturer, port, baud rate and data bits above have
            // already been replaced, and the exception leaves this method uncaught.
            s_StopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), strStopBits);
            s_DeviceModel = lightControlDeviceModel;
            s_strModuleNumber = moduleNumber;
            s_strSwitchNo = switchNo;
            s_bIsOpenLight = isOpenLight;

            // For an all-switch test the switch number is replaced per maker. 云易通 uses "0". 零星科技
            // uses "255" to open and "0" to close, so an open becomes "00@255#00". Other makers
            // keep switchNo as given.
            if (isAllSwitchDevice)
            {
                if (deviceManufacturers == LightControlDeviceManufacturers.云易通)
                {
                    s_strSwitchNo = "0";
                }
                else if (deviceManufacturers == LightControlDeviceManufacturers.零星科技)
                {
                    if (isOpenLight)
                    {
                        s_strSwitchNo = "255";
                    }
                    else
                    {
                        s_strSwitchNo = "0";
                    }
                }
            }

            // Runs synchronously. No result code comes back from it; failures only reach the log.
            ExecuteLightControl();
        }

        /// <summary>
        /// Builds a fresh manager from the statics on every call, so each command uses whatever
        /// settings were stored last. Any exception from construction or sending is caught and
        /// logged with the manufacturer and the open flag, including a bad stop-bits value or port
        /// setting. The integer result of OpenLightDevice or CloseLightDevice is discarded.
        /// </summary>
        static void ExecuteLightControl()
        {
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "获取开始时间");
            try
            {
                // Stop bits round-trip through ToString and Enum.Parse. The None default parses
                // here, but SerialPort rejects it when it is later assigned to StopBits.
                LightControlDeviceManager lightControlDeviceManager = new LightControlDeviceManager(s_strPortName, s_nBaudRate, s_StopBits.ToString(), s_nDataBit, s_DeviceModel);

                lightControlDeviceManager.DeviceManufacturers = s_DeviceManufacturers;
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "开始执行灯光控制");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "设备波特率:" + s_nBaudRate.ToString());
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "设备停止位:" + s_StopBits.ToString());
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "设备数据位:" + s_nDataBit.ToString());
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "设备型号:" + s_DeviceModel.ToString());
                // The open flag picks the method. Module and switch are passed as stored,
                // including a switch already rewritten for an all-switch test.
                if (!s_bIsOpenLight)
                {
                    lightControlDeviceManager.CloseLightDevice(s_strModuleNumber, s_strSwitchNo);
                }
                else
                {
                    lightControlDeviceManager.OpenLightDevice(s_strModuleNumber, s_strSwitchNo);
                }
            }
            catch (Exception e)
            {
                string strType = $"灯光控制选择:{s_DeviceManufacturers.ToString()},isOpenLighte:{s_bIsOpenLight}";
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(LightControlDeviceManager), strType, e);
            }
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "WWYoJHQoLcKOGmFUuwh");
        }

        /// <summary>
        /// 发送控制智能照明控制硬件指令
        /// </summary>
        /// <param name="portCode">端口指令</param>
        /// <param name="commandCode">操作指令</param>
        /// <returns></returns>
        int SendLightControlAndGetResultByPort(string portCode, string commandCode)
        {
            // Returns -1 when either part is null or empty, and 1 when opening or writing the port
            // throws. Otherwise it returns 0, which includes a manufacturer with no serial case,
            // where nothing is written.
            if (string.IsNullOrEmpty(portCode))
            {
                return -1;
            }
            if (string.IsNullOrEmpty(commandCode))
            {
                return -1;
            }
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "设置端口号:" + m_strPortName);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "设置波特率:" + m_nBaudRate.ToString());
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "设置停止位:" + m_StopBits.ToString());
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "设置数据位:" + m_nDataBit.ToString());
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "端口指令:" + portCode + ",操作指令:" + commandCode + ",");

            // A new port is created for each command and is not kept open between calls. The
            // property setters run before the try, so an invalid name, baud rate, stop bits or
            // data bits throws out of this method instead of returning 1.
            System.IO.Ports.SerialPort serialPort = new System.IO.Ports.SerialPort();
            serialPort.PortName = m_strPortName;
            serialPort.BaudRate = m_nBaudRate;
            serialPort.StopBits = m_StopBits;
            serialPort.DataBits = m_nDataBit;
            try
            {
                // Open throws if the port is missing or busy. That lands in the catch, which
                // disposes the port and returns 1. An exception after Open is handled the same way.
                serialPort.Open();
                // The frame format follows the static manufacturer, not this instance's
                // DeviceManufacturers property.
                LightControlDeviceManufacturers ldc = s_DeviceManufacturers;
                switch (ldc)
                {
                    case LightControlDeviceManufacturers.浙江弘锦电气智能照明:
                        {
                            // The checksum covers the command text encoded with Encoding.Default,
                            // spaces included, not bytes parsed from the hex-looking text. For
                            // example, "02 11 01 01 0E 03 1" is hashed as its 19 characters.
                            byte[] strSend = Encoding.Default.GetBytes(commandCode);
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "物理地址:" + strSend.ToString());
                            strSend = CalculateCheckCode(strSend);
                            if (strSend == null)
                            {
                                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "校验码为空");
                                break;
                            }
                            string msg = bytesToHexStr(strSend);
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "最终传递参数msg:" + msg);
                            // The two checksum bytes, high byte first, become two-digit uppercase
                            // hex. The frame is written as one string: "FF 00", the portCode
                            // label, the command, the checksum text and "FE 00", with no
                            // separators added between them.
                            if (strSend.Length >= 2)
                            {
                                string a1 = ByteToHexStr(strSend[0]);
                                string a2 = ByteToHexStr(strSend[1]);
                                string b1 = "FF 00" + portCode + commandCode + a1 + a2 + "FE 00";
                                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "传递参数msg1:" + b1);
                                serialPort.Write(b1);
                                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "已发送参数msg1:" + b1);
                            }
                            break;
                        }
                    case LightControlDeviceManufacturers.云易通:
                        {
                            // This frame is just portCode followed by the command, written through
                            // the port's Encoding. For 云易通 普通型 switch 3 the string is "普通型3open".
                            string strSend = portCode + commandCode;
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "传递参数:" + strSend);
                            serialPort.Write(strSend);
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "已发送参数:" + strSend);
                            break;
                        }
                    case LightControlDeviceManufacturers.零星科技:
                        {
                            string strSend = portCode + commandCode;
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "零星科技传递参数:" + strSend);
                            serialPort.Write(strSend);
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "零星科技已发送参数:" + strSend);
                            break;
                        }
                    default:
                        break;
                }

                // Close runs only on the success path; the catch disposes the port instead.
                serialPort.Close();
            }
            catch (Exception ex)
            {
                string s = string.Format("SendLightControlAndGetResultByPort操作指令:{0},异常:{1}", commandCode, ex.Message);
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(LightControlDeviceManager), s, ex);
                serialPort.Dispose();
                return 0x01;
            }
            return 0x00;
        }

        /// <summary>
        /// 开启智能照明设备
        /// </summary>
        /// <param name="moduleNumber">模块地址</param>
        /// <param name="switchNo">开关序列</param>
        /// <returns></returns>
        public int OpenLightDevice(string moduleNumber, string switchNo)
        {
            // Holds the 普通型 or 专业型 label that SendLightControlAndGetResultByPort puts before the
            // command. Despite its name, it is not a port name.
            string strPortNumber = ""; //端口号
            int resultCode;     //操作返回值
            string commandCode = "";   //操作指令

            string strMsg = "物理地址:" + switchNo + ",";
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(LightControlDeviceManager), strMsg);

            LightControlDeviceManufacturers lightControlDeviceManufacturers = s_DeviceManufacturers;

            switch (lightControlDeviceManufacturers)
            {
                case LightControlDeviceManufacturers.浙江弘锦电气智能照明:
                    {
                        strPortNumber = "普通型";
                        // Module and switch are inserted as given. Module "01" with switch "03"
                        // gives "02 11 01 01 0E 03 1". Open ends in "1" and close ends in "0".
                        commandCode = string.Format("02 11 01 {0}", moduleNumber) + string.Format(" 0E {0} ", switchNo) + "1";
                        break;
                    }
                case LightControlDeviceManufacturers.云易通:
                    {
                        // switchNo must be decimal integer text, or int.Parse throws. Adding 48
                        // turns switch 3 into the character "3", which gives "3open" for 普通型 or
                        // "3on" for 专业型. Switch values over 207 push the code past 255, and
                        // GetAsciiChrByInt throws.
                        int deviceNoInt = int.Parse(switchNo);

                        int deviceValue1 = 48 + deviceNoInt;
                        string asciiChr = GetAsciiChrByInt(deviceValue1);

                        // Any other model leaves commandCode empty, so the method returns -1
                        // without touching the port.
                        if (LightControlDeviceModelEnum.普通型 == s_DeviceModel)
                        {
                            strPortNumber = "普通型";
                            commandCode = asciiChr + "open";
                        }
                        else if (LightControlDeviceModelEnum.专业型 == s_DeviceModel)
                        {
                            strPortNumber = "专业型";
                            commandCode = asciiChr + "on";
                        }
                        break;
                    }
                case LightControlDeviceManufacturers.零星科技:
                    {
                        strPortNumber = "普通型";
                        // int.Parse drops leading zeros, so switch "05" gives "00@5#00". Close
                        // uses the suffix "01" instead of "00".
                        commandCode = string.Format("00@{0}#", int.Parse(switchNo)) + "00";
                        break;
                    }
                case LightControlDeviceManufacturers.声电宝:
                    {
                        // 声电宝 is not driven over the serial port. The device record is looked up
                        // by module number, and its IP address goes to
                        // JxdLightControlDevice.ControlLightDevice with true to open.
                        base_device_info deviceInfo = BaseDeviceInfoManager.Instance.GetDeviceModel(moduleNumber);
                        if (deviceInfo == null)
                        {
                            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(LightControlDeviceManager), "未找到声电宝设备信息", null);
                            break;
                        }
                        string strIp = deviceInfo.v_ip_address;//获取设备IP
                        JxdLightControlDevice.ControlLightDevice(strIp, moduleNumber, switchNo, true);
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(LightControlDeviceManager), "声电宝 OpenLightDevice继电器路数:" + switchNo + ",IP:" + strIp + ",模块地址:" + moduleNumber);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // For 声电宝 the method returns 0 whether or not the device record was found. This check
            // must stay before the empty-command check: that branch never sets commandCode, so the
            // check would return -1.
            if (LightControlDeviceManufacturers.声电宝 == s_DeviceManufacturers)
            {
                return 0;
            }

            // Reached by the default case and by 云易通 models other than 普通型 and 专业型.
            if (string.IsNullOrEmpty(commandCode))
            {
                return -1;
            }

            resultCode = SendLightControlAndGetResultByPort(strPortNumber, commandCode);

            return resultCode;
        }

        /// <summary>
        /// 关闭智能照明设备
        /// </summary>
        /// <param name="moduleNumber">模块地址</param>
        /// <param name="switchNo">开关序列</param>
        /// <returns></returns>
        public int CloseLightDevice(string moduleNumber, string switchNo)
        {
            string strPortNumber = ""; //端口号
            int resultCode;     //操作返回值
            string commandCode = "";   //操作指令

            string strMsg = "关闭物理地址:" + switchNo + ",";
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(LightControlDeviceManager), strMsg);

            LightControlDeviceManufacturers lightControlDeviceManufacturers = s_DeviceManufacturers;

            switch (lightControlDeviceManufacturers)
            {
                case LightControlDeviceManufacturers.浙江弘锦电气智能照明:
                    {
                        strPortNumber = "普通型";
                        // Same frame as OpenLightDevice but ending in "0", so module "01" and
                        // switch "03" give "02 11 01 01 0E 03 0".
                        commandCode = string.Format("02 11 01 {0}", moduleNumber) + string.Format(" 0E {0} ", switchNo) + "0";
                        break;
                    }
                case LightControlDeviceManufacturers.云易通:
                    {
                        // Same character mapping as OpenLightDevice. 普通型 appends "close" and 专业型
                        // appends "off", so switch 2 gives "2close" or "2off".
                        int deviceNoInt = int.Parse(switchNo);
                        int deviceValue = 48 + deviceNoInt;
                        string asciiChr = GetAsciiChrByInt(deviceValue);

                        if (LightControlDeviceModelEnum.普通型 == s_DeviceModel)
                        {
                            strPortNumber = "普通型";
                            commandCode = asciiChr + "close";
                        }
                        else if (LightControlDeviceModelEnum.专业型 == s_DeviceModel)
                        {
                            strPortNumber = "专业型";
                            commandCode = asciiChr + "off";
                        }
                        break;
                    }
                case LightControlDeviceManufacturers.零星科技:
                    {
                        strPortNumber = "普通型";
                        // Switch "05" gives "00@5#01". In an all-switch close,
                        // TestLightControlDevice passes "0", which gives "00@0#01".
                        commandCode = string.Format("00@{0}#", int.Parse(switchNo)) + "01";
                        break;
                    }
                case LightControlDeviceManufacturers.声电宝:
                    {
                        // Same device lookup as OpenLightDevice, with false passed to close.
                        base_device_info deviceInfo = BaseDeviceInfoManager.Instance.GetDeviceModel(moduleNumber);
                        if (deviceInfo == null)
                        {
                            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(LightControlDeviceManager), "未找到声电宝设备信息", null);
                            break;
                        }
                        string strIp = deviceInfo.v_ip_address;//获取设备IP
                        JxdLightControlDevice.ControlLightDevice(strIp, moduleNumber, switchNo, false);
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(LightControlDeviceManager), "声电宝 CloseLightDevice继电器路数:" + switchNo + ",IP:" + strIp + ",模块地址:" + moduleNumber);
                        break;
                    }
                default:
                    break;
            }
            // Returns 0 for 声电宝 even when the lookup found nothing. As in OpenLightDevice, it must
            // come before the empty-command check.
            if (LightControlDeviceManufacturers.声电宝 == s_DeviceManufacturers)
            {
                return 0;
            }
            if (string.IsNullOrEmpty(commandCode))
            {
                return -1;
            }
            resultCode = SendLightControlAndGetResultByPort(strPortNumber, commandCode);

            return resultCode;
        }


        /// <summary>
        /// 计算指令校验码
        /// </summary>
        /// <param name="data">指令字节</param>
        /// <returns>校验码，高字节在前</returns>
        static byte[] CalculateCheckCode(byte[] data)
        {
            // Runs a 16-bit right-shifting register held as two bytes over every input byte. Both
            // halves start at 255. A null array throws when its Length is read.
            byte[] result = new byte[2];
            byte crcLow = 255;
            byte crcHigh = 255;
            byte polyLow = 134;
            byte polyHigh = 104;
            for (int i = 0; i < data.Length; i++)
            {
                // Each input byte is folded into the low half only, then its bits are shifted out
                // one at a time over eight iterations.
                crcLow ^= data[i];
                for (int bit = 0; bit <= 7; bit++)
                {
                    byte highBefore = crcHigh;
                    byte lowBefore = crcLow;
                    // Both halves shift right, and the high half's old low bit is copied into bit
                    // 7 of the low half. Together the pair acts as one 16-bit value shifted right
                    // by one.
                    crcHigh >>= 1;
                    crcLow >>= 1;
                    if ((highBefore & 1) == 1)
                    {
                        crcLow |= 128;
                    }
                    // When the bit shifted out of the low end was 1, the constant pair is XORed
                    // into the register.
                    if ((lowBefore & 1) == 1)
                    {
                        crcHigh ^= polyHigh;
                        crcLow ^= polyLow;
                    }
                }
            }
            // The result is returned high byte first and always has two elements. An empty input
            // returns both bytes as 255.
            result[0] = crcHigh;
            result[1] = crcLow;
            return result;
        }

        /// <summary>
        /// 设置全局参数变量并执行灯光控制
        /// </summary>
        /// <param name="m_strModuleNumber"></param>
        /// <param name="m_strSwitchNo"></param>
        /// <param name="IsOpenLight"></param>
        public static void IsOpenLightControlDevice(string m_strModuleNumber, string m_strSwitchNo, bool IsOpenLight)
        {
            string IsEnableVoice;
            string IsEnableLamp;
            // Which setting gates the call depends on the stored manufacturer: voice control for
            // 声电宝, lamp control for every other maker. The call goes ahead only when the setting
            // text is exactly "0"; any other value, null included, returns silently.
            if (s_DeviceManufacturers == LightControlDeviceManufacturers.声电宝)
            {
                IsEnableVoice = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_control);
                if (IsEnableVoice != "0")
                {
                    return;
                }
            }
            else
            {
                IsEnableLamp = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_lamp_control);
                if (IsEnableLamp != "0")
                {
                    return;
                }
            }
            // An empty switch number returns before any static is changed. A null or empty module
            // number is still accepted.
            if (string.IsNullOrEmpty(m_strSwitchNo))
            {
                return;
            }
            // Only the target is replaced. The port settings, manufacturer and model come from an
            // earlier InitParameter or TestLightControlDevice. Before either has run the port name
            // is null, so the send throws and ExecuteLightControl logs it.
            s_strModuleNumber = m_strModuleNumber;
            s_strSwitchNo = m_strSwitchNo;
            s_bIsOpenLight = IsOpenLight;
            ExecuteLightControl();
        }

        /// <summary>
        /// 读取本机智能照明设置参数
        /// </summary>
        public static void InitParameter()
        {
            // After one successful run, later calls return immediately. A failed run leaves the
            // flag false, so the next call reads everything again.
            if (s_bIsInitialized)
            {
                return;
            }
            try
            {
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "InitParameter");
                string t_BoardUseType = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_control_manufacturer);
                // A null manufacturer setting keeps whatever manufacturer is already stored, which
                // is 云易通 if nothing else has set it.
                if (t_BoardUseType != null)
                {
                    s_DeviceManufacturers = (LightControlDeviceManufacturers)DataExtensions.ConvertStringToInt(t_BoardUseType);
                }
                string t_LampPort = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_com_port);
                // The port, baud, data-bit and stop-bit settings are stored as indexes into
                // DeviceParamenterSetting's lookup arrays, not as the values themselves.
                int t_LampPortIndex = DataExtensions.ConvertStringToInt(t_LampPort); //灯光端口
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "灯光端口:" + t_LampPort);
                string t_Baud = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_baud_rate);
                int t_BaudIndex = DataExtensions.ConvertStringToInt(t_Baud);         //波特率
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "波特率:" + t_Baud);
                string t_DataBit = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_data_bits);
                int t_DataBitIndex = DataExtensions.ConvertStringToInt(t_DataBit);         //数据位
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "数据位:" + t_DataBit);
                string t_StopBit = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_stop_bits);
                int t_StopBitIndex = DataExtensions.ConvertStringToInt(t_StopBit);         //停止位
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "停止位:" + t_StopBit);
                string t_CheckBit = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_check_bits);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LightControlDeviceManager), "校验位:" + t_CheckBit);

                // An index outside its array throws and lands in the catch. Statics already
                // assigned before that point keep their new values.
                s_strPortName = DeviceParamenterSetting.m_strLampPortArray[t_LampPortIndex];
                s_nBaudRate = DataExtensions.ConvertStringToInt(DeviceParamenterSetting.m_strLampBaudRateArray[t_BaudIndex]);
                s_nDataBit = DataExtensions.ConvertStringToInt(DeviceParamenterSetting.m_strLampDataBitsArray[t_DataBitIndex]);
                // The array entry goes through Enum.Parse, so it must be a StopBits member name or
                // its numeric value.
                s_StopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), DeviceParamenterSetting.m_strLampStopBitsArray[t_StopBitIndex]);
                string t_LampType = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_model);
                s_DeviceModel = (LightControlDeviceModelEnum)DataExtensions.ConvertStringToInt(t_LampType);

                // After the serial settings are loaded, the manufacturer switches to 声电宝 only when
                // the voice-electric setting converts to 1 and the cloud authority check returns
                // true. The authority call is made even when the setting is not 1.
                string strEnableVoiceElectric = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_electric_control);
                bool bAuthority = CloudServerHelper.CloudServerHelper.GetVoiceElectricAuthority();
                int hasPower = DataExtensions.ConvertObjectToInt(strEnableVoiceElectric);
                if (hasPower == 1)
                {
                    if (bAuthority == true)
                    {
                        s_DeviceManufacturers = LightControlDeviceManufacturers.声电宝;
                    }
                }

                s_bIsInitialized = true;
            }
            catch (Exception e)
            {
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(LightControlDeviceManager), "读取本机参数", e);
                s_bIsInitialized = false;
            }
        }

        /// <summary>
        /// 转ASCII码
        /// </summary>
        /// <param name="asciiCode"></param>
        /// <returns></returns>
        public static string GetAsciiChrByInt(int asciiCode)
        {
            // Accepts 0 through 255 and throws otherwise. 51 gives "3". ASCIIEncoding decodes any
            // byte above 127 as "?", so codes 128 to 255 all give "?".
            if ((asciiCode >= 0) && (asciiCode <= 255))
            {
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                byte[] byteArray = new byte[] { (byte)asciiCode };
                string strCharacter = asciiEncoding.GetString(byteArray);
                return (strCharacter);

            }
            else
            {
                throw new Exception("ASCII Code is not valid.");
            }

        }

        /// <summary>
        /// 字节转16进制字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ByteToHexStr(byte value)
        {
            var o = "";

            // "X2" gives two uppercase hex digits, so 10 becomes "0A" and 255 becomes "FF".
            o += value.ToString("X2");

            return o;
        }
        /// <summary>
        /// 字节数组转16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string bytesToHexStr(byte[] bytes)
        {
            string s = "";
            // Digits are joined with no separator, so {0x0A, 0xFF} gives "0AFF". Null or empty
            // input returns an empty string.
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    s += bytes[i].ToString("X2");
                }
            }

            return s;
        }
    }
}
