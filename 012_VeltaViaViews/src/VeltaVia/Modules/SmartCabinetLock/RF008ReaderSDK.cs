/*
 * Wraps the native RF008 reader library through P/Invoke and converts the four-byte card numbers
 * it exchanges into eight-character uppercase hex strings and back. ReadHandCardNo reads a card
 * and formats its ID. SendGuestHandCard first reads a card, then parses that hex text back into
 * bytes for SetCard, so a card must be readable before anything is written. CleanGuestHandCard and
 * GetTakeShoeCode each make one native call with a zeroed struct and format what comes back. Every
 * public helper reports failure as an empty string rather than as an error code. The asciicode
 * table and ChartoAscii are the two halves of the hex conversion.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;

namespace VeltaVia.Modules.SmartCabinetLock
{
    /// <summary>
    /// RFID读卡器接口类
    /// </summary>
   
    public class RF008ReaderSDK
    {
        /// <summary>
        /// Kept const because DllImport attribute arguments must be compile-time constants. Every
        /// import below names the library through it, so the file name is set in one place.
        /// </summary>
        public const string DLLFile = "RF008Reader_PUB.dll";

        /// <summary>
        /// RFID 读卡结构
        /// </summary>
        public struct sRFID
        {
            /// <summary>
            /// RFID 号码   
            /// </summary>
            public Byte id1, id2, id3, id4;
        }

        /// <summary>
        /// 读卡器固件版本
        /// </summary>
        public struct sVersion
        {
            /// <summary>
            /// 版本号
            /// </summary>
            public Byte id1, id2, id3, id4, id5, id6, id7, id8, id9;
        }

        /// <summary>
        /// RFID 读卡结构
        /// </summary>
        public struct sCard
        {
            /// <summary>
            /// RFID 号码   
            /// </summary>
            public Byte id1, id2, id3, id4;
        }

        /// <summary>
        /// 管理员卡结构体
        /// </summary>
        public struct sManager
        {
            /// <summary>
            /// 管理员卡号
            /// </summary>
            public Byte id1, id2, id3, id4;
        }


        /// <summary>
        /// 时间结构体
        /// </summary>
        public struct sTime
        {
            /// <summary>
            /// 时间卡号
            /// </summary>
            public Byte id1, id2, id3, id4, id5, id6;
        }

        /// <summary>
        /// 管理员卡结构体
        /// </summary>
        public struct sHandle
        {
            /// <summary>
            /// 管理员卡号
            /// </summary>
            public Byte id1, id2, id3, id4;
        }

        /// <summary>
        /// 打开文件句柄
        /// </summary>
        /// <param name="Para">打开指定的COMM(一般直读为1)</param>
        /// <returns>返回0 成功 1 失败</returns>
        [DllImport(RF008ReaderSDK.DLLFile, EntryPoint = "OpenReader", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private extern static Int32 OpenReader(Int32 Para);

        /// <summary>
        /// Imported from kernel32 rather than from the reader library. SetLastError lets a caller
        /// read the Win32 error code through Marshal.GetLastWin32Error after a false return.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi)]
        extern private static bool FreeLibrary(IntPtr FreeLibrary);

        /// <summary>
        /// 获取动态库版本
        /// </summary>
        /// <param name="Version">版本信息</param>
        /// <returns></returns>
        [DllImport(RF008ReaderSDK.DLLFile, EntryPoint = "GetReaderVersion", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern Int32 GetReaderVersion(ref sVersion Version);

        /// <summary>
        /// 关闭文件句柄
        /// </summary>
        /// <returns>成功返回0 失败返回1</returns>
        [DllImport(RF008ReaderSDK.DLLFile, EntryPoint = "CloseReader", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern Int32 CloseReader();

        /// <summary>
        /// 读手牌函数
        /// </summary>
        /// <param name="RFID">成功返回读卡信息结构</param>
        /// <returns>成功返回0 失败返回1</returns>
        [DllImport(RF008ReaderSDK.DLLFile, EntryPoint = "ReadRFID", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 ReadRFID(ref sRFID RFID);

        /// <summary>
        /// 写信息卡函数
        /// </summary>
        /// <param name="RFID"></param>
        /// <returns>成功返回0 失败返回1</returns>
        [DllImport(RF008ReaderSDK.DLLFile, EntryPoint = "SetCard", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 SetCard(ref sCard RFID);

        /// <summary>
        /// 重置卡片函数
        /// </summary>
        /// <param name="RFID"></param>
        /// <returns>成功返回0 失败返回1</returns>
        [DllImport(RF008ReaderSDK.DLLFile, EntryPoint = "ClearCard", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 ClearCard(ref sCard RFID);

        /// <summary>
        /// 获取取鞋记录
        /// 返回0 成功 1 失败
        /// </summary>
        [DllImport(RF008ReaderSDK.DLLFile, EntryPoint = "GetShoesBarPassword", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 GetShoesBarPassword(ref sCard PWD);
        
        /// <summary>
        /// 16进制字符数组
        /// </summary>
        public static char[] asciicode = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        /// <summary>
        /// 字符转换成16进制索引值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static int ChartoAscii(char i)
        {
            // Works on the UTF-16 code of the character; the three ranges below are the ASCII
            // codes of 0-9, a-f and A-F. For example, 'b' (0x62) gives 0x62 - 0x61 + 10 = 11, and
            // '7' gives 7.
            int integerValue = Convert.ToInt32(i);
            if (integerValue >= 0x30 && integerValue <= 0x39)//0-9
            {
                return Convert.ToInt32(i) - 0x30;
            }

            else if (integerValue >= 0x61 && integerValue <= 0x66)//a-f
            {
                return Convert.ToInt32(i)- 0x61+10;
            }

            else if (integerValue >= 0x41 && integerValue <= 0x46)//A-F
            {
                 return Convert.ToInt32(i)-0x41+10;
            }
            else
            {
                // Any character outside those ranges, such as 'G' or a space, maps to 0 with no
                // error, so it reads as a zero digit.
                return 0;
            }
        }

        

        /// <summary>
        /// 手牌号读取函数
        /// </summary>
        /// <returns></returns>
        public static String ReadHandCardNo()
        {
            String strHandID = "";
            try
            {
                sRFID RFID = new sRFID();
                int iRet;

                // The native call fills RFID in place through the ref, and its fields are read
                // only when it returns 0.
                iRet = ReadRFID(ref RFID);
                if (iRet == 0)
                {
                    // Each byte becomes two hex digits, high nibble first: 0x3C gives 60/16 = 3
                    // ('3') and 60%16 = 12 ('C'). The second char is made a string so that + joins
                    // text instead of adding two char codes as integers. Bytes {0x12, 0xAB, 0x00,
                    // 0xFF} yield "12AB00FF".
                    strHandID = asciicode[RFID.id1 / 16] + asciicode[RFID.id1 % 16].ToString();
                    strHandID += asciicode[RFID.id2 / 16] + asciicode[RFID.id2 % 16].ToString();
                    strHandID += asciicode[RFID.id3 / 16] + asciicode[RFID.id3 % 16].ToString();
                    strHandID += asciicode[RFID.id4 / 16] + asciicode[RFID.id4 % 16].ToString();
                   
                }
            }
            catch
            {
            }
            // The empty catch swallows any exception from the native call or the formatting, so
            // callers see the same empty string as on a non-zero return.
            return strHandID;
        }

        /// <summary>
        /// 写手牌号函数
        /// </summary>
        /// <returns></returns>
        public static String SendGuestHandCard()
        {
            String strHandID = "";
            Int32 iRet;


            sCard sHandCard = new sCard();
            
            // The ID written back comes from a fresh read. ReadHandCardNo returns either an empty
            // string or exactly eight characters, so the non-empty check alone keeps indices 0 to
            // 7 below in range.
            String strNo = ReadHandCardNo();
            if (strNo.Length > 0)
            {
                // Each pair of hex characters is rebuilt into one byte as high digit * 16 + low
                // digit. For example, "AB" gives 10*16 + 11 = 171 = 0xAB, and the largest sum,
                // 15*16 + 15 = 255, always fits Convert.ToByte.
                int i1 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strNo.Substring(0, 1)))) * 16;
                int i2 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strNo.Substring(1, 1)))) * 1;
                int i3 = i1 + i2;
                sHandCard.id1 = Convert.ToByte(i3);
                int i4 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strNo.Substring(2, 1)))) * 16;
                int i5 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strNo.Substring(3, 1)))) * 1;
                int i6 = i4 + i5;
                sHandCard.id2 = Convert.ToByte(i6);
                int i7 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strNo.Substring(4, 1)))) * 16;
                int i8 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strNo.Substring(5, 1)))) * 1;
                int i9 = i7 + i8;
                sHandCard.id3 = Convert.ToByte(i9);
                int i10 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strNo.Substring(6, 1)))) * 16;
                int i11 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strNo.Substring(7, 1)))) * 1;
                int i12 = i10 + i11;
                sHandCard.id4 = Convert.ToByte(i12);
                // On success, the returned string is the hex of the struct as it stands after
                // SetCard. If the write fails or no card was read, the result is empty.
                iRet = SetCard(ref sHandCard);
                if (iRet == 0)
                {
                    strHandID = asciicode[sHandCard.id1 / 16] + asciicode[sHandCard.id1 % 16].ToString();
                    strHandID += asciicode[sHandCard.id2 / 16] + asciicode[sHandCard.id2 % 16].ToString();
                    strHandID += asciicode[sHandCard.id3 / 16] + asciicode[sHandCard.id3 % 16].ToString();
                    strHandID += asciicode[sHandCard.id4 / 16] + asciicode[sHandCard.id4 % 16].ToString();
                }
            }
            
            
            return strHandID;
        }

        public static String CleanGuestHandCard()
        {
            String strHandID = "";
            Int32 iRet;

            sCard sHandCard = new sCard();
            // ClearCard receives an all-zero struct. The result is the hex of whatever the struct
            // holds after the call, or an empty string on a non-zero return.
            iRet = ClearCard(ref sHandCard);
            if (iRet == 0)
            {
                strHandID = asciicode[sHandCard.id1 / 16] + asciicode[sHandCard.id1 % 16].ToString();
                strHandID += asciicode[sHandCard.id2 / 16] + asciicode[sHandCard.id2 % 16].ToString();
                strHandID += asciicode[sHandCard.id3 / 16] + asciicode[sHandCard.id3 % 16].ToString();
                strHandID += asciicode[sHandCard.id4 / 16] + asciicode[sHandCard.id4 % 16].ToString();
            }
            return strHandID;
        }

        public static String GetTakeShoeCode()
        {
            Int32 iRet;

            sCard sPassword = new sCard();
            iRet = GetShoesBarPassword(ref sPassword);


            // The four bytes are gathered before the return code is checked but are used only on
            // success. ASCII decoding maps each byte to one character, turns bytes above 0x7F into
            // '?', and keeps zero bytes as NUL characters, so a successful result is four
            // characters long.
            Byte[] bytes = { sPassword.id1, sPassword.id2, sPassword.id3, sPassword.id4 };
            if (iRet == 0)
            {
                return System.Text.Encoding.ASCII.GetString(bytes); ;
            }
            else
            {
                return "";
            }
        }
    }
}
