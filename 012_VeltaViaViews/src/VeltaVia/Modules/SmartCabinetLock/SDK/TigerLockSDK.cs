/*
 * Wraps the native reader library port_dll.dll through P/Invoke to read card numbers and switch
 * guest cards on or off. The static m_HasInitReader records a finished FindCk-then-RegistryDLL
 * handshake. Each reading method runs InitLockReader lazily while the flag is false and returns ""
 * if that fails. MakeGuestCard and ClearGuestCard read a card number through ReadCardNo first, and
 * only when one comes back do they call SetTMState and SetReaderVoice. CloseLockReader closes the
 * device but leaves the flag as it is.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    /// <summary>
    /// 老虎锁读卡器接口
    /// </summary>
    public class TigerLockSDK
    {
        #region 字段

        /// <summary>
        /// LOCK文件名
        /// </summary>
        public const string DLLFile = "port_dll.dll";

        /// <summary>
        /// Shared by every caller in the process. It becomes true only after RegistryDLL succeeds,
        /// or when a caller sets it after InitLockReader returns true.
        /// </summary>
        private static bool m_HasInitReader = false;


        #endregion

        #region 引用Dll声明

        [DllImport(DLLFile, EntryPoint = "FindCk", CallingConvention = CallingConvention.StdCall)]
        private static extern bool FindCk();

        [DllImport(DLLFile, EntryPoint = "RegistryDLL", CallingConvention = CallingConvention.StdCall)]
        private static extern bool RegistryDLL();

        /// <summary>
        /// No calling convention is given here, so the DllImport default (Winapi) applies.
        /// </summary>
        [DllImport(DLLFile, EntryPoint = "_CloseCK")]
        private static extern void _CloseCK();

        [DllImport(DLLFile, EntryPoint = "SetReaderVoice", CallingConvention = CallingConvention.StdCall)]
        private static extern bool SetReaderVoice(int svalue1, int svalue2);

        [DllImport(DLLFile, EntryPoint = "ReadOnLine", CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ReadOnLine();

        [DllImport(DLLFile, EntryPoint = "SetKfOpenKaV21", CallingConvention = CallingConvention.StdCall)]
        private static extern bool SetKfOpenKaV21(int qzd, int hzd, string mm, string fjxx, int hj);

        [DllImport(DLLFile, EntryPoint = "SetTMState", CallingConvention = CallingConvention.StdCall)]
        private static extern bool SetTMState(int ystate);
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化锁的读卡方法
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InitLockReader()
        {
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TigerLockSDK), "初始化读卡设备开始");
            // Once initialized, the method returns true at once, though the start log line above
            // is still written on every call.
            if (m_HasInitReader)
            {
                return true;
            }
            else
            {
                // RegistryDLL runs only if FindCk succeeds. If FindCk returns false, the method
                // returns false and the flag stays unset.
                bool isOpen = FindCk();

                if (isOpen)
                {
                    // The flag is set only when RegistryDLL succeeds, so a failed
                    // registration is tried again on the next call.
                    isOpen = RegistryDLL();
                    m_HasInitReader = isOpen;

                    // This log line is written once FindCk has succeeded, whatever RegistryDLL
                    // returned.
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TigerLockSDK), "初始化读卡设备成功");
                }

                return isOpen;
            }
        }

        #endregion

        #region Open/Close
        /// <summary>
        /// 读卡器得到卡号
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadCardNo()
        {
            string strVal = "";
            if (false == m_HasInitReader)
            {
                var nRes = InitLockReader();
                if (nRes == false)
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(TigerLockSDK), "老虎机锁读卡设备未初始化成功");
                    return "";
                }
                m_HasInitReader = true;
            }
            // Any exception from the native call or the marshalling is swallowed, and strVal keeps
            // its last assigned value.
            try
            {
                // Marshal.PtrToStringAnsi returns null for a zero pointer, so this method can
                // return null, not just "".
                var ptrstr = Marshal.PtrToStringAnsi(ReadOnLine());
                strVal = ptrstr;
                // A result of 13 or more characters is cut to the 12 characters after the first. A
                // 14-character reply drops its first and last characters, and shorter replies are
                // returned as they are.
                if (!string.IsNullOrEmpty(strVal) && strVal.Length >= 13)
                {
                    strVal = strVal.Substring(1, 12);
                }
            }
            catch
            {
            }
            return strVal;
        }
        /// <summary>
        /// 去激活客人磁卡
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MakeGuestCard()
        {
            if (false == m_HasInitReader)
            {
                var nRes = InitLockReader();
                if (nRes == false)
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(TigerLockSDK), "老虎机锁读卡设备未初始化成功");
                    return "";
                }
                m_HasInitReader = true;
            }
            var strVal = ReadCardNo();
            if (!string.IsNullOrEmpty(strVal))
            {
                // The card state and the reader voice change only after a non-empty read. An empty
                // or null read leaves the card alone and is returned as it is.
                SetTMState(1);
                SetReaderVoice(3, 3);//设置声音三不亮绿灯
            }

            return strVal;
        }

        /// <summary>
        /// 清除客人磁卡
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ClearGuestCard()
        {
            if (false == m_HasInitReader)
            {
                var nRes = InitLockReader();
                if (nRes == false)
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(TigerLockSDK), "老虎机锁读卡设备未初始化成功");
                    return "";
                }
                m_HasInitReader = true;
            }
            var strVal = ReadCardNo();
            if (!string.IsNullOrEmpty(strVal))
            {
                SetTMState(0);
                // Clearing mirrors MakeGuestCard, using state 0 and voice values 2, 2.
                SetReaderVoice(2, 2);
            }
            return strVal;
        }

        /// <summary>
        /// 关闭锁驱动设备
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseLockReader()
        {
            // m_HasInitReader is not reset here, so later reads skip InitLockReader and call the
            // native functions directly.
            _CloseCK();
        }

        #endregion
    }
}
