/*
 * Wraps the T574H.dll serial reader for hand cards. InitComPort asks the library for the reader's
 * port, opens it once and stores the port in static fields that every later call uses. Each card
 * method calls InitComPort first while the port is not yet marked open. Every card operation
 * starts with GetT57CardInfoEx into 32-byte buffers, and a write follows only after a successful
 * read. Most failures are logged through LogHelper with the native return value and give an empty
 * string.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using QuaviNex.Log;

namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    public class T57LockReaderSDK
    {
        #region 变量
        public const string DLLFile = "Resources\\SmartCabinetLock\\T574H.dll";
        /// <summary>
        /// Becomes true only after IniCom returns 0 and is never reset here. After one success,
        /// InitComPort skips the port lookup entirely.
        /// </summary>
        private static bool comPortOpened = false;

        private static int ReaderComPort = 0;
        #endregion

        #region dll文件声明

        [DllImport(DLLFile)]
        private static extern int IniCom(int ComPort, int BaudRate);

        [DllImport(DLLFile)]
        private static extern int GetReaderConnectPort();

        [DllImport(DLLFile)]
        private static extern int GetT57CardInfo(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        private static extern int GetT57CardInfoEx(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        private static extern int SetT57CardInfoByReaderCheckSrnEx(int ComPort, ref byte Serial, ref byte Data);


        [DllImport(DLLFile)]
        private static extern int SetT57CardInfoB(int ComPort, ref byte Serial, ref byte Data);

        #endregion

        //初始化串口
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int InitComPort()
        {
            int result = 0;
            if (!comPortOpened)
            {
                int comport = GetReaderConnectPort();
                ReaderComPort = comport;
                // Passes 1 as the BaudRate argument. A nonzero return is logged and leaves
                // comPortOpened false, so the next call looks up the port and tries again.
                result = IniCom(ReaderComPort, 1);
                if (result == 0)
                {
                    comPortOpened = true;
                }
                else
                {
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod()?.DeclaringType, "读卡器初始化串口失败返回值:" + result.ToString(), new Exception());
                }
            }
            // Returns 0 both after a fresh successful open and when the port was already open.
            return result;
        }
        /// <summary>
        /// 读取手卡
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ReadHandCardNo()
        {
            int result = 0;
            if (!comPortOpened)
            {
                result = InitComPort();
            }
            string CardID = "";
            byte[] Serial = new byte[32];//卡号缓存
            byte[] Data = new byte[32];
            result = GetT57CardInfoEx(ReaderComPort, ref Serial[0], ref Data[0]);
            if (result == 0)
            {
                // All 32 bytes are decoded with Encoding.Default, so trailing zero bytes stay in
                // the id as '\0' characters. A serial filling 8 bytes gives a 32-character string
                // ending in 24 of them.
                CardID = System.Text.Encoding.Default.GetString(Serial, 0, Serial.Length);
            }
            else
            {
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod()?.DeclaringType, "读卡器读取卡号失败返回值:" + result.ToString(), new Exception());
                CardID = "";
            }
            return CardID;
        }

        /// <summary>
        /// 发送手卡
        /// </summary>
        /// <returns>卡的内部卡号</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string SendGuestHandCard()
        {
            int result = 0;
            if (!comPortOpened)
            {
                result = InitComPort();
            }
            string CardID = "";
            byte[] Serial = new byte[32];//卡号缓存
            byte[] Data = new byte[32];
            result = GetT57CardInfoEx(ReaderComPort, ref Serial[0], ref Data[0]);
            if (result == 0)
            {
                string v = @"2622062817396";
                byte[] Data_Write = System.Text.Encoding.Default.GetBytes(v);
                // Sends back the Serial and Data buffers just filled by the read. On success the
                // id is the whole 32-byte Serial, decoded as in ReadHandCardNo.
                result = SetT57CardInfoB(ReaderComPort, ref Serial[0], ref Data[0]);
                if (result == 0)
                {
                    CardID = System.Text.Encoding.Default.GetString(Serial, 0, Serial.Length);
                }
                else
                {
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod()?.DeclaringType, "读卡器写卡号失败返回值:" + result.ToString(), new Exception());
                }
            }
            else
            {
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod()?.DeclaringType, "读卡器读取卡号失败返回值:" + result.ToString(), new Exception());
                CardID = "";
            }
            return CardID;
        }

        /// <summary>
        /// 清除手卡
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string CleanGuestHandCard()
        {
            int result = 0;
            if (!comPortOpened)
            {
                result = InitComPort();
            }
            string CardID = "";
            byte[] Serial = new byte[32];//卡号缓存
            byte[] Data = new byte[32];
            result = GetT57CardInfoEx(ReaderComPort, ref Serial[0], ref Data[0]);
            if (result == 0)
            {
                string v = @"0000000000000";
                byte[] Data_Write = System.Text.Encoding.Default.GetBytes(v);
                // Writes the 13 bytes of thirteen '0' characters against the serial read above.
                // Unlike ReadHandCardNo and SendGuestHandCard, this method does not log a failed
                // read.
                result = SetT57CardInfoByReaderCheckSrnEx(ReaderComPort, ref Serial[0], ref Data_Write[0]);
                if (result == 0)
                {
                    CardID = System.Text.Encoding.Default.GetString(Serial, 0, Serial.Length);
                }
                else
                {
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod()?.DeclaringType, "读卡器写卡号失败返回值:" + result.ToString(), new Exception());
                }
            }
            else
            {
                CardID = "";
            }
            return CardID;
        }
    }
}
