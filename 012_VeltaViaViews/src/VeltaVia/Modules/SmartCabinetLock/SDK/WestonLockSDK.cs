/*
 * Wraps libInterfaceSN305.dll, loaded from a relative Resources path, to read cards and to enable
 * or disable guest cards on a reader addressed by the port name in the static m_port. SetLockPort
 * must run before any read: it takes an explicit port, or loads one from the device parameters
 * when given an empty one. Each operation calls ReadCardDetail with a 21-character buffer, and a
 * nonzero return code is written to the system log with "" returned. The two guest-card methods
 * also require isCID to be nonzero, then call EnableCard with 1 or 0. They beep and return the
 * card id only when EnableCard returns 0.
 */
using System.Text;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    /// <summary>
    ///  专门 给 wpf  客户端存 的  vs 使用。
    /// </summary>
    public class WestonLockSDK
    {
        #region  DLL 函数声明
        //接口API声明
        [DllImport("Resources\\SmartCabinetLock\\libInterfaceSN305.dll", CharSet = CharSet.Ansi)]
        public static extern int EnableCard(string portName, int enable);
        /// <summary>
        /// The card id comes back in the StringBuilder, and enabled and isCID come back through the
        /// ref ints. Callers read them only after a zero return code.
        /// </summary>
        [DllImport("Resources\\SmartCabinetLock\\libInterfaceSN305.dll", CharSet = CharSet.Ansi)]
        public static extern int ReadCardDetail(string portName, StringBuilder cardid, int lenOfCardID, ref int enabled, ref int isCID);
        [DllImport("Resources\\SmartCabinetLock\\libInterfaceSN305.dll", CharSet = CharSet.Ansi)]
        public static extern int BeepOK(string portName);
        [DllImport("Resources\\SmartCabinetLock\\libInterfaceSN305.dll", CharSet = CharSet.Ansi)]
        public static extern void GetInterfaceVersion(ref int version, StringBuilder codeName);


        #endregion

        #region 字段
        /// <summary>
        /// Stays "" until SetLockPort runs, and is shared by every method in the class.
        /// </summary>
        static string m_port = "";
        #endregion

        #region Public Method
        /// <summary>
        /// 读卡功能
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadCardCode()
        {
            string cardcode = "";
            int bEnabled = 0;
            int isCID = 0;
            // The capacity of 21 matches the 21 passed as lenOfCardID, so the native side is told
            // the size of the buffer it receives.
            StringBuilder cardid = new StringBuilder(21);
            // ReadCardCode ignores bEnabled and isCID, so it returns the id of any card, guest or
            // not.
            int code = ReadCardDetail(m_port, cardid, 21, ref bEnabled, ref isCID);

            if (code == 0)
            {
                cardcode = cardid.ToString();
            }
            else
            {
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统日志", "ReadCardDetail 出错,返回码：" + code.ToString() + ",端口:" + m_port, 0);
            }

            return cardcode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendGuestHandCard()
        {
            string cardcode = "";
            int bEnabled = 0;
            int isCID = 0;
            StringBuilder cardid = new StringBuilder(21);

            int code = ReadCardDetail(m_port, cardid, 21, ref bEnabled, ref isCID);

            if (code != 0)
            {
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统日志", "ReadCardDetail 出错,返回码：" + code.ToString() + ",端口:" + m_port, 0);
                return "";
            }

            // A read with isCID equal to 0 is logged as not a guest card and rejected before any
            // state change. The code in that log entry is always 0 here.
            if (isCID == 0)
            {
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统日志", "不是客人卡 ReadCardDetail 出错,返回码：" + code.ToString() + ",端口:" + m_port, 0);
                return "";
            }

            // The card is enabled only after a successful read of a guest card. BeepOK's return
            // value is not checked, and a failed EnableCard yields "".
            code = EnableCard(m_port, 1);
            if (code == 0)
            {
                BeepOK(m_port);
                cardcode = cardid.ToString();
            }
            else
            {
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统日志", "EnableCard 出错,返回码：" + code.ToString() + ",端口:" + m_port, 0);
            }

            return cardcode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CleanGuestHandCard()
        {
            string cardcode = "";
            int bEnabled = 0;
            int isCID = 0;
            StringBuilder cardid = new StringBuilder(21);

            int code = ReadCardDetail(m_port, cardid, 21, ref bEnabled, ref isCID);

            if (code != 0)
            {
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统日志", "ReadCardDetail 出错,返回码：" + code.ToString() + ",端口:" + m_port, 0);
                return "";
            }

            if (isCID == 0)
            {
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统日志", "不是客人卡 ReadCardDetail 出错,返回码：" + code.ToString() + ",端口:" + m_port, 0);
                return "";
            }

            // Same path as SendGuestHandCard, with enable set to 0 to switch the card off.
            code = EnableCard(m_port, 0);
            if (code == 0)
            {
                BeepOK(m_port);
                cardcode = cardid.ToString();
            }
            else
            {
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("系统日志", "EnableCard 出错,返回码：" + code.ToString() + ",端口:" + m_port, 0);
            }

            return cardcode;
        }

        #endregion

        #region 设置LockCardPort值
        /// <summary>
        /// 设置LockCardPort
        /// </summary>
        /// <param name="port">如果不存，默认去读取设备配置</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLockPort(string port = "")
        {
            // A null or empty argument, which is also the default, makes the port come from the
            // s_Lock_Reader_Port device setting.
            if (string.IsNullOrEmpty(port))
            {
                var strPort = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Reader_Port);
                m_port = strPort;
            }
            else
            {
                m_port = port;
            }
        }

        #endregion


    }
}
