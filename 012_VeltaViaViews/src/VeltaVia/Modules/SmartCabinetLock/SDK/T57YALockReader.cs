/*
 * Exposes the T574H.dll serial reader functions publicly and adds static helpers that read, issue
 * and clear hand cards. InitComPort opens the port the library reports once; on later calls it
 * only refreshes ReaderComPort. Every helper calls InitComPort while the port is not marked open,
 * then reads the card with GetT57CardInfoEx. Ids are cut from the returned Serial buffer: bytes 4
 * to 7 give the card id and bytes 8 to 11 the take-shoe code, each as four ASCII characters.
 * Nothing is logged; a failed read or write yields an empty string.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    public class T57YALockReader
    {
        #region 变量
        public const string DLLFile = "Resources\\SmartCabinetLock\\T574H.dll";
        #endregion

        /// <summary>
        /// The imports are public, so other code can call the native reader directly, outside the
        /// comPortOpened tracking below.
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int IniCom(int ComPort, int BaudRate);

        [DllImport(DLLFile)]
        public static extern int CloseCom(int ComPort);

        [DllImport(DLLFile)]
        public static extern int GetReaderConnectPort();

        [DllImport(DLLFile)]
        public static extern int GetT57CardInfo(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        public static extern int GetT57CardInfoEx(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        public static extern int SetT57CardInfoA(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        public static extern int SetT57CardInfoByPCCheckSrnEx(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        public static extern int SetT57CardInfoB(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        public static extern int SetT57CardInfoByReaderCheckSrnEx(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        public static extern int SetT57CardInfoC(int ComPort, ref byte Serial, ref byte Date);

        [DllImport(DLLFile)]
        public static extern int SetT57LongTimeCardEx(int ComPort, ref byte Serial, ref byte Date);


        [DllImport(DLLFile)]
        public static extern int AutoGetT57CardInfo(int ComPort, ref byte Serial, ref byte Date);

        private static int ReaderComPort = 0;
        /// <summary>
        /// Shared by all helpers. It is set to true only by a successful IniCom and is never reset
        /// in this class.
        /// </summary>
        private static bool comPortOpened = false;

        //初始化串口
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int InitComPort()
        {
            int result = 0;
            if (!comPortOpened)
            {
                int comport = GetReaderConnectPort();
                ReaderComPort = comport;
                result = IniCom(ReaderComPort, 1);
                if (result == 0)
                {
                    comPortOpened = true;
                }
                else
                {
                }
            }
            else
            {
                // When the port is already open, the port number is queried again and stored
                // without reopening, and 0 is returned.
                ReaderComPort = GetReaderConnectPort();
            }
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
            // Thirty-two bytes each for the serial and the data, as in the other methods; native
            // writes must fit these sizes.
            byte[] Serial = new byte[32];//卡号缓存
            byte[] Data = new byte[32];
            result = GetT57CardInfoEx(ReaderComPort, ref Serial[0], ref Data[0]);
            if (result == 0)
            {
                // Bytes 4 to 7 become a 4-character ASCII id: 0x31 0x32 0x33 0x34 gives "1234".
                // Any byte above 0x7F decodes as '?'.
                byte[] ID = { Serial[4], Serial[5], Serial[6], Serial[7] };//选择TID卡号
                CardID = System.Text.Encoding.ASCII.GetString(ID);

            }
            else
            {
                CardID = "";
            }
            return CardID;
        }

        /// <summary>
        /// 读取房号
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static string ReadHouseNo()
        {
            int result = 0;
            if (!comPortOpened)
            {
                result = InitComPort();
            }
            string CardID = "";
            byte[] Serial = new byte[16];//卡号缓存
            byte[] Data = new byte[6];
            result = GetT57CardInfoEx(ReaderComPort, ref Serial[0], ref Data[0]);
            if (result == 0)
            {
                // All 16 Serial bytes are decoded, so unused trailing zero bytes remain in the
                // result as '\0' characters.
                CardID = System.Text.Encoding.ASCII.GetString(Serial);

            }
            else
            {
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
                // Sends back the Serial and Data from the read through SetT57LongTimeCardEx. On a
                // nonzero status CardID stays empty.
                result = SetT57LongTimeCardEx(ReaderComPort, ref Serial[0], ref Data[0]);
                if (result == 0)
                {
                    byte[] ID = { Serial[4], Serial[5], Serial[6], Serial[7] };//选择TID卡号
                    CardID = System.Text.Encoding.ASCII.GetString(ID);
                }
                else
                {
                }
            }
            else
            {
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
                // Writes thirteen '0' characters against the serial just read. On success it
                // returns bytes 4 to 7 as in ReadHandCardNo.
                result = SetT57CardInfoByReaderCheckSrnEx(ReaderComPort, ref Serial[0], ref Data_Write[0]);
                if (result == 0)
                {
                    byte[] ID = { Serial[4], Serial[5], Serial[6], Serial[7] };//选择TID卡号
                    CardID = System.Text.Encoding.ASCII.GetString(ID);
                }
                else
                {
                }
            }
            else
            {
                CardID = "";
            }
            return CardID;
        }


        /// <summary>
        /// 临时拿鞋手卡
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetTakeShoeCode()
        {
            int result = 0;

            if (!comPortOpened)
            {
                result = InitComPort();
            }
            string picCode = "";

            byte[] Serial = new byte[32];
            byte[] Data = new byte[32];
            result = GetT57CardInfoEx(ReaderComPort, ref Serial[0], ref Data[0]);
            if (result == 0)
            {

                // Takes bytes 8 to 11 of the same Serial buffer whose bytes 4 to 7 form the card
                // id, so 0x41 0x42 0x43 0x44 gives "ABCD".
                byte[] ch = new byte[4];
                ch[0] = Serial[8];
                ch[1] = Serial[9];
                ch[2] = Serial[10];
                ch[3] = Serial[11];
                picCode = System.Text.Encoding.ASCII.GetString(ch);
            }

            else
            {
            }
            return picCode;
        }
    }
}
