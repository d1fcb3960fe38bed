/*
 * Wraps the native RF009 reader library through P/Invoke and converts the byte structs it fills
 * into uppercase hex strings, two characters per byte. Card IDs of four bytes are read, written
 * back and cleared the same way as in the RF008 wrapper. The library can also produce a 26-byte QR
 * payload for a given number, which is returned as 52 hex characters. SendGuestHandCard depends on
 * ReadHandCardNo succeeding first, because the bytes it writes are parsed back from that read's
 * hex text through ChartoAscii. Every public helper returns an empty string when the native call
 * reports a non-zero code. Here ReadHandCardNo has no catch, so exceptions from the native call
 * reach the caller.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;
using System.Windows;
using ElmeVia;
namespace VeltaVia.Modules.SmartCabinetLock
{
    /// <summary>
    /// RFID读卡器接口类
    /// </summary>
    public class RF009ReaderSDK
    {

        /// <summary>
        /// Used by every DllImport in this class, so the library file is named in one place. It
        /// must be const because attribute arguments have to be compile-time constants.
        /// </summary>
        public const string DLLFile = "RF009Reader_Pub.dll";

        /// <summary>
        /// /*RFID读卡结构*/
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
        /// 二维码结构
        /// </summary>
        public struct sPCard
        {
            /// <summary>
            /// 二维码数据
            /// </summary>
            public Byte id1, id2, id3, id4, id5, id6, id7, id8, id9, id10, id11, id12, id13,
                id14, id15, id16, id17, id18, id19, id20, id21, id22, id23, id24, id25, id26;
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
        [DllImport(RF009ReaderSDK.DLLFile, EntryPoint = "OpenReader", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private extern static Int32 OpenReader(Int32 Para);
        /// <summary>
        /// 获取动态库版本
        /// </summary>
        /// <param name="Version">版本信息</param>
        /// <returns></returns>
        [DllImport(RF009ReaderSDK.DLLFile, EntryPoint = "GetReaderVersion", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern Int32 GetReaderVersion(ref sVersion Version);

        /// <summary>
        /// 关闭文件句柄
        /// </summary>
        /// <returns>成功返回0 失败返回1</returns>
        [DllImport(RF009ReaderSDK.DLLFile, EntryPoint = "CloseReader", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern Int32 CloseReader();

        /// <summary>
        /// 读手牌函数
        /// </summary>
        /// <param name="RFID">成功返回读卡信息结构</param>
        /// <returns>成功返回0 失败返回1</returns>
        [DllImport(RF009ReaderSDK.DLLFile, EntryPoint = "ReadRFID", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 ReadRFID(ref sRFID RFID);

        /// <summary>
        /// 写信息卡函数
        /// </summary>
        /// <param name="RFID"></param>
        /// <returns>成功返回0 失败返回1</returns>
        [DllImport(RF009ReaderSDK.DLLFile, EntryPoint = "SetCard", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 SetCard(ref sCard RFID);

        /// <summary>
        /// 重置卡片函数
        /// </summary>
        /// <param name="RFID"></param>
        /// <returns>成功返回0 失败返回1</returns>
        [DllImport(RF009ReaderSDK.DLLFile, EntryPoint = "ClearCard", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 ClearCard(ref sCard RFID);

        /// <summary>
        /// 获取取鞋记录
        /// </summary>
        /// <param name="PWD"></param>
        /// <returns>返回0 成功 1 失败</returns>
        [DllImport(RF009ReaderSDK.DLLFile, EntryPoint = "GetShoesBarPassword", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 GetShoesBarPassword(ref sCard PWD);


        /// <summary>
        /// 创建二维码
        /// </summary> 
        /// <param name="qrtype">0 取鞋二维码/1 二维码/ 2 工作二维码</param>
        /// <param name="areaType">0 自动识别/ 1 中国地区/ 2其他地区</param>
        /// <param name="box"> 分配柜名</param>
        /// <param name="qrCode"></param>
        /// <returns>返回 0 成功 1 失败</returns>
        [DllImport(RF009ReaderSDK.DLLFile, EntryPoint = "BulidQrCode", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public extern static Int32 BulidQrCode(byte qrtype, byte areaType, Int32 box, ref sPCard qrCode);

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
            // Returns the value of one hex digit from its character code. Digits subtract 0x30,
            // and letters subtract the base of their range and add 10, so 'e' and 'E' both give
            // 14.
            int integerValue = Convert.ToInt32(i);
            if (integerValue >= 0x30 && integerValue <= 0x39)//0-9
            {
                return Convert.ToInt32(i) - 0x30;
            }

            else if (integerValue >= 0x61 && integerValue <= 0x66)//a-f
            {
                return Convert.ToInt32(i) - 0x61 + 10;
            }

            else if (integerValue >= 0x41 && integerValue <= 0x46)//A-F
            {
                return Convert.ToInt32(i) - 0x41 + 10;
            }
            else
            {
                // Non-hex characters silently become 0, so "G1" would parse as 0x01 rather than
                // fail.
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

            sRFID RFID = new sRFID();
            int iRet;

            // There is no try/catch here: if the library cannot be loaded or the call throws, the
            // exception reaches the caller, including SendGuestHandCard.
            iRet = ReadRFID(ref RFID);
            if (iRet == 0)
            {
                // Bytes are written high nibble first; for example, 0x9F gives 159/16 = 9 and
                // 159%16 = 15, so "9F". ToString on the second char makes + join strings rather
                // than add char codes.
                strHandID = asciicode[RFID.id1 / 16] + asciicode[RFID.id1 % 16].ToString();
                strHandID += asciicode[RFID.id2 / 16] + asciicode[RFID.id2 % 16].ToString();
                strHandID += asciicode[RFID.id3 / 16] + asciicode[RFID.id3 % 16].ToString();
                strHandID += asciicode[RFID.id4 / 16] + asciicode[RFID.id4 % 16].ToString();

            }
            // The result is either empty, after a non-zero return, or exactly eight characters, a
            // length SendGuestHandCard relies on.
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

            // Only a successful read leads to a write, and the value written is the ID just read,
            // so the card keeps its current number.
            String strNo = ReadHandCardNo();
            if (strNo.Length > 0)
            {
                // Character pairs 0-1, 2-3, 4-5 and 6-7 become id1 to id4 as high*16 + low. For
                // example, "3C" gives 3*16 + 12 = 60, and the maximum of 255 always fits in a
                // byte.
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
                // The returned string is formatted from the struct after SetCard, not from strNo,
                // so it reflects whatever the struct holds once the native call has used the ref.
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
            // Starts from a zeroed struct. On success it returns the hex of the struct's contents
            // after ClearCard, and otherwise an empty string.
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

        public static String GetShoesQRcode(String hand_no)
        {
            String strHandID = "";

            Int32 iRet;
            Int32 iNo = 0;
            // The result of TryParse is not checked. A null, empty or non-numeric hand_no such as
            // "A12" leaves iNo at 0, and that 0 is passed on as the box number.
            Int32.TryParse(hand_no, out iNo);
            sPCard qrCode = new sPCard();
            // Both byte arguments are 0, the first option in each list of the import's parameter
            // notes. qrCode is filled in place and is read only on a 0 return.
            iRet = BulidQrCode(0, 0, iNo, ref qrCode);
            string str = "";
            if (iRet == 0)
            {
                // All 26 bytes are encoded in field order, giving a fixed 52-character string. A
                // byte such as 0x05 becomes "05", so leading zeros are kept.
                str = asciicode[qrCode.id1 / 16] + asciicode[qrCode.id1 % 16].ToString();
                str += asciicode[qrCode.id2 / 16] + asciicode[qrCode.id2 % 16].ToString();
                str += asciicode[qrCode.id3 / 16] + asciicode[qrCode.id3 % 16].ToString();
                str += asciicode[qrCode.id4 / 16] + asciicode[qrCode.id4 % 16].ToString();
                str += asciicode[qrCode.id5 / 16] + asciicode[qrCode.id5 % 16].ToString();
                str += asciicode[qrCode.id6 / 16] + asciicode[qrCode.id6 % 16].ToString();
                str += asciicode[qrCode.id7 / 16] + asciicode[qrCode.id7 % 16].ToString();
                str += asciicode[qrCode.id8 / 16] + asciicode[qrCode.id8 % 16].ToString();
                str += asciicode[qrCode.id9 / 16] + asciicode[qrCode.id9 % 16].ToString();
                str += asciicode[qrCode.id10 / 16] + asciicode[qrCode.id10 % 16].ToString();
                str += asciicode[qrCode.id11 / 16] + asciicode[qrCode.id11 % 16].ToString();
                str += asciicode[qrCode.id12 / 16] + asciicode[qrCode.id12 % 16].ToString();
                str += asciicode[qrCode.id13 / 16] + asciicode[qrCode.id13 % 16].ToString();
                str += asciicode[qrCode.id14 / 16] + asciicode[qrCode.id14 % 16].ToString();
                str += asciicode[qrCode.id15 / 16] + asciicode[qrCode.id15 % 16].ToString();
                str += asciicode[qrCode.id16 / 16] + asciicode[qrCode.id16 % 16].ToString();
                str += asciicode[qrCode.id17 / 16] + asciicode[qrCode.id17 % 16].ToString();
                str += asciicode[qrCode.id18 / 16] + asciicode[qrCode.id18 % 16].ToString();
                str += asciicode[qrCode.id19 / 16] + asciicode[qrCode.id19 % 16].ToString();
                str += asciicode[qrCode.id20 / 16] + asciicode[qrCode.id20 % 16].ToString();
                str += asciicode[qrCode.id21 / 16] + asciicode[qrCode.id21 % 16].ToString();
                str += asciicode[qrCode.id22 / 16] + asciicode[qrCode.id22 % 16].ToString();
                str += asciicode[qrCode.id23 / 16] + asciicode[qrCode.id23 % 16].ToString();
                str += asciicode[qrCode.id24 / 16] + asciicode[qrCode.id24 % 16].ToString();
                str += asciicode[qrCode.id25 / 16] + asciicode[qrCode.id25 % 16].ToString();
                str += asciicode[qrCode.id26 / 16] + asciicode[qrCode.id26 % 16].ToString();

            }
            // str stays empty unless the native call returned 0, so a failure yields an empty
            // string.
            strHandID = str;
            return strHandID;
        }

        public static String GetTakeShoeCode()
        {
            Int32 iRet;

            sCard sPassword = new sCard();
            iRet = GetShoesBarPassword(ref sPassword);


            // The bytes are decoded with ASCII only when the call returns 0. Four bytes give four
            // characters, with bytes above 0x7F becoming '?' and zero bytes kept as NUL
            // characters. Any other return code gives an empty string.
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
