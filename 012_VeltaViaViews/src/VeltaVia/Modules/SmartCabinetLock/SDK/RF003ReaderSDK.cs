/*
 * Declares the exports of RF003Reader.dll and the fixed-size byte structs they exchange, then
 * wraps a few of them in string-returning helpers for hand cards. Every struct uses sequential
 * layout of single bytes, so each one is exactly as many bytes as it has fields and is passed by
 * reference for the native side to fill or read. The helpers format a 4-byte card id as 8
 * uppercase hex characters through asciicode. SendGuestHandCard parses that text back into bytes
 * with ChartoAscii and writes the same id with SetCard. A return of 0 from the DLL means success;
 * on any other value the helpers return an empty string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    /// <summary>
    /// RF003读卡器SDK
    /// </summary>
    public class RF003ReaderSDK
    {
        #region 读卡器SDK动态链接库
        /// <summary>
        /// Every DllImport below uses this constant. None of them sets CallingConvention, so the
        /// platform default applies and has to match the DLL's exports.
        /// </summary>
        public const string DLLFile = "RF003Reader.dll";
        /* Reader Interface */
        /* 读卡器*/
        /// <summary>
        /// 响声
        /// </summary>
        [DllImport(DLLFile)]
        private static extern int RDSound(int sFreq);
        /// <summary>
        /// 清除保险柜密码 
        /// </summary>
        [DllImport(DLLFile)]
        private static extern int ClearLocker();
        /// <summary>
        /// 清除保险柜密码 
        /// </summary>
        [DllImport(DLLFile)]
        private static extern int ClearLocker2();
        /// <summary>
        /// 获取读卡器版本
        /// </summary>
        [DllImport(DLLFile)]
        private static extern int GetReaderVersion(ref sVersion Ver);
        /* RFID */
        /* 卡号*/
        /// <summary>
        /// 读房间卡的卡号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int ReadRFID(byte[] redRFID);
        /// <summary>
        /// 读房间卡的卡号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int ReadRFID(ref sRFID RFID);
        /// <summary>
        /// 判断设备为客人手牌/店员手牌
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int GetHandType(ref sRFID RFID);
        /// <summary>
        /// 设置房间卡有效时间
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetCardTime(ref sRFID RFID, ref sTime RTC);
        /// <summary>
        /// 获取房间卡有效时间
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int GetCardTime(ref sRFID RFID, ref sTime RTC);
        /// <summary>
        /// 写房间卡的卡号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetCard(ref sCard RFID);
        /// <summary>
        /// 写房间卡的卡号，同时设置房间ID
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetCardAndRoom(ref sCard RFID, ref sHandle RoomId);
        /// <summary>
        /// 写房间卡的卡号，同时设置为设置为鞋柜管理卡
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetCardAndShoesPwd(ref sCard RFID, ref sRFID ShoesPass);
        /// <summary>
        /// 写房间卡的卡号，同时设置为设置为鞋柜管理卡
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetCardWithShoesBarPwd(ref sCard RFID, ref sRFID ShoesPass);
        /// <summary>
        /// 清除房间卡的卡号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int ClearCard(ref sCard RFID);
        /// <summary>
        /// 清除房间卡的卡号(判断该卡是不是房间卡)
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int ClearCardExt(ref sCard RFID);
        /// <summary>
        /// 读房间ID
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int GetHandId(ref sHandle RFID);
        /// <summary>
        /// 写管理房间ID
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetManagerCard(ref sHandle RFID);
        /// <summary>
        /// 设置管理员卡
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetManagerRFIDCard(ref sRFID RFID);
        /// <summary>
        /// 设置管理员开门卡
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetManageOpenID(ref sRFID RFID);
        /// <summary>
        /// 读房间详细信息(需设置为调取规范模式)
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int GetRoomMes(ref sHandle RFID);
        /// <summary>
        /// 结束读取房间详细信息(需设置为调取规范模式)
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int StopRoomMes();
        /// <summary>
        /// 设置房间详细信息(需设置为调取规范模式)
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetRoomMes(ref sHandle RFID);
        /// <summary>
        /// 旧版服务端兼容
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetHandId(ref sHandle RFID);
        /// <summary>
        /// 读RTC时间
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int GetRTC(ref sTime RTC);
        /// <summary>
        /// 写房RTC时间
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetRTC(ref sTime RTC);
        /// <summary>
        /// Counterpart of GetCalCard, taking the same six-byte sTime by reference.
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetCalCard(ref sTime RTC);
        /// <summary>
        /// 读校准卡信息
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int GetCalCard(ref sTime RTC);
        /// <summary>
        /// 新建房间卡
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int NewRoomCard(ref sRoomId SVIPROOM, ref sTime STIME, ref sRFID SRFID, ref sRoomPin SRFIDS);
        /// <summary>
        /// 读取房间卡
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int ReadRoomCard(ref sRoomId SVIPROOM, ref sTime STIME, ref sRFID SRFID, ref sRoomPin SRFIDS);
        /// <summary>
        /// 添加房间卡
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int AddRoomCard(ref sRoomId SVIPROOM, ref sTime STIME, ref sRFID SRFID, ref sRoomPin SRFIDS);
        /// <summary>
        /// 改变鞋柜手牌类型
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetHandType(ref sManager RTC);

        /* Payment Interface */
        /// <summary>
        /// 读取PIN号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int ReadKey(ref sKey Key);
        /// <summary>
        /// 写PIN号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int WriteKEY(ref sKey Key);

        /// <summary>
        /// 读VIP房间号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int GetVipRoom(ref sVIPRoom VIPRoom);
        /// <summary>
        /// 写VIP房间号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetVipRoom(ref sVIPRoom VIPRoom);

        /* Locker Interface */
        /// <summary>
        /// 读保险柜号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int ReadLocker(ref sRFID RFID);

        /// <summary>
        /// 获取拿鞋密码
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int GetShoesBarPassword(ref sRFID RFID);
        /// <summary>
        /// 读取4100卡的卡号
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int Read4100RFID(ref s4100RFID s4100RFID);

        /// <summary>
        /// 写箱子卡号，同时设置为箱子绑定卡
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int SetCardWithBoxID(ref sCard sRFID, ref sHandle sHand,ref sRFID sBackRFID);

        /// <summary>
        /// 生成二维码
        /// </summary>
        [DllImport(DLLFile)]
        public static extern int MakeQrCode(int sType, ref sHandle sHand, ref sQRCode sQRCode);
        #endregion

        #region 读卡器SDK数据结构
        /// <summary>
        /// Human resources customs agency tag type
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sType
        {
            /// <summary>
            /// A single byte; sequential layout of byte fields adds no padding.
            /// </summary>
            public byte id1;
        }

        /// <summary>
        /// Human resources ID
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sManager
        {
            /// <summary>
            /// Four bytes passed to SetHandType; the field order is the byte order the native side
            /// sees.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }
        /// <summary>
        /// RFID ID
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sCard
        {
            /// <summary>
            /// Four-byte card id used by SetCard, ClearCard and the other card writers.
            /// SendGuestHandCard fills id1 to id4 from the first to the last hex pair of the id
            /// string.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }
        /// <summary>
        /// Room ID
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sHandle
        {
            /// <summary>
            /// Four bytes exchanged with calls such as GetHandId, SetManagerCard and MakeQrCode.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }
        /// <summary>
        /// Check a memory location of the report
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sVersion
        {
            /// <summary>
            /// Nine bytes filled by GetReaderVersion.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
            public byte id6;
            public byte id7;
            public byte id8;
            public byte id9;

        }
        /// <summary>
        /// RFID ID
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sRFID
        {
            /// <summary>
            /// Four-byte id filled by ReadRFID. ReadHandCardNo prints id1 first, so the field order
            /// fixes the order of the hex pairs. GetShoesBarPassword reuses this layout for the
            /// four bytes that GetTakeShoeCode reads as ASCII.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }
        /// <summary>
        /// Security card 4100
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct s4100RFID
        {
            /// <summary>
            /// Five bytes filled by Read4100RFID; one byte longer than sRFID, so the two layouts
            /// are not interchangeable.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
        }
        /// <summary>
        /// 写卡的保密区4100
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct w4100RFID
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
        }
        /// <summary>
        /// 读写卡的卡数据
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct wRFID
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
        }
        /// <summary>
        /// 读写卡的卡时数据
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sTime
        {
            /// <summary>
            /// Six bytes shared by the time calls (SetCardTime, GetCardTime, GetRTC, SetRTC, the
            /// calibration calls) and by the room-card calls.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
            public byte id6;
        }
        /// <summary>
        /// 读包房卡切换电脑卡
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sTMNumber
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
            public byte id6;
            public byte id7;
            public byte id8;
        }
        /// <summary>
        /// Password锁
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sKey
        {
            /// <summary>
            /// Four bytes read and written by ReadKey and WriteKEY.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

        /// <summary>
        /// 酒店的特殊房间号
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sVIPRoom
        {
            /// <summary>
            /// Four bytes for GetVipRoom and SetVipRoom.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }
        /// <summary>
        /// 售票机二维码
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sQRCode
        {
            /// <summary>
            /// Exactly 22 bytes; this is the whole space MakeQrCode has to write into.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
            public byte id6;
            public byte id7;
            public byte id8;
            public byte id9;
            public byte id10;
            public byte id11;
            public byte id12;
            public byte id13;
            public byte id14;
            public byte id15;
            public byte id16;
            public byte id17;
            public byte id18;
            public byte id19;
            public byte id20;
            public byte id21;
            public byte id22;
        }
        /// <summary>
        /// 酒店的房间号
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sRoomId
        {
            /// <summary>
            /// Three bytes, passed to NewRoomCard, ReadRoomCard and AddRoomCard.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
        }
        /// <summary>
        /// 酒店的房间Pin
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sRoomPin
        {
            /// <summary>
            /// Four bytes passed alongside sRoomId to the same room-card calls.
            /// </summary>
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

        #endregion

        #region 常量
        /// <summary>
        /// Index 0–15 gives the uppercase hex digit; the helpers use byte / 16 for the high nibble
        /// and byte % 16 for the low. For example, 0x3C is 60: 60 / 16 = 3 gives '3' and 60 % 16 =
        /// 12 gives 'C', so the byte prints as "3C".
        /// </summary>
        public static char[] asciicode = new char[16] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        #endregion

        #region 扩展方法 
        /// <summary>
        /// 字符转ASCII
        /// </summary>
        public static int ChartoAscii(char i)
        {

            // Returns the value of one hex digit, not its character code: '0'–'9' give 0–9, and
            // 'a'–'f' or 'A'–'F' give 10–15. For example, 'C' (0x43) gives 0x43 − 0x41 + 10 = 12.
            // Any other character returns 0, the same as '0'.
            if (Convert.ToInt32(i) >= 0x30 && Convert.ToInt32(i) <= 0x39)
                return Convert.ToInt32(i) - 0x30;
            else if (Convert.ToInt32(i) >= 0x61 && Convert.ToInt32(i) <= 0x66)
                return Convert.ToInt32(i) - 0x61 + 10;
            else if (Convert.ToInt32(i) >= 0x41 && Convert.ToInt32(i) <= 0x46)
                return Convert.ToInt32(i) - 0x41 + 10;
            else return 0;
        }


        /// <summary>
        /// 读取酒店手牌信息卡信息
        /// </summary>
        public static string ReadHandCardNo()
        {
            string CardNum = "";
            int iRet;
            // A new struct is all zero; the sRFID overload of ReadRFID fills its four bytes.
            var wRFID1 = new sRFID();
            iRet = ReadRFID(ref wRFID1);
            // Only a 0 return produces text, and then always exactly 8 characters, two per byte;
            // any other return gives an empty string.
            if (iRet == 0)
            {
                // Each byte becomes two hex digits in field order id1 to id4; for example, bytes
                // 0x0A, 0xFF, 0x00, 0x12 give "0AFF0012".
                CardNum = asciicode[wRFID1.id1 / 16].ToString() + asciicode[wRFID1.id1 % 16].ToString();
                CardNum += asciicode[wRFID1.id2 / 16].ToString() + asciicode[wRFID1.id2 % 16].ToString();
                CardNum += asciicode[wRFID1.id3 / 16].ToString() + asciicode[wRFID1.id3 % 16].ToString();
                CardNum += asciicode[wRFID1.id4 / 16].ToString() + asciicode[wRFID1.id4 % 16].ToString();
            }
            return CardNum;
        }
        /// <summary>
        /// 发卡
        /// </summary>
        public static string SendGuestHandCard()
        {
            string CardNum = "";
            int iRet;
            var wFID = new sCard();
            // Reads the card currently on the reader first; the same id is what gets written back.
            string strCardNum = ReadHandCardNo();
            // ReadHandCardNo returns either an empty string or exactly 8 characters, so once this
            // test passes every Substring below, up to Substring(7, 1), is in range.
            if (strCardNum.Length > 0)
            {
                // Each pair of hex characters becomes one byte as high * 16 + low; "3C" gives 3 *
                // 16 + 12 = 60. Each digit is 0–15, so the sum is at most 255 and Convert.ToByte
                // cannot overflow.
                int strData1 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strCardNum.Substring(0, 1)))) * 16;
                int strData2 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strCardNum.Substring(1, 1))));
                int m = (Int32)strData1 + (Int32)strData2;
                wFID.id1 = Convert.ToByte(m);
                // Characters 2 and 3 fill id2 in the same way, then 4–5 fill id3 and 6–7 fill id4.
                int strData3 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strCardNum.Substring(2, 1)))) * 16;
                int strData4 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strCardNum.Substring(3, 1))));
                int k = (Int32)strData3 + (Int32)strData4;
                wFID.id2 = Convert.ToByte(k);
                int strData5 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strCardNum.Substring(4, 1)))) * 16;
                int strData6 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strCardNum.Substring(5, 1))));
                int j = (Int32)strData5 + (Int32)strData6;
                wFID.id3 = Convert.ToByte(j);
                int strData7 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strCardNum.Substring(6, 1)))) * 16;
                int strData8 = Convert.ToInt32(ChartoAscii(Convert.ToChar(strCardNum.Substring(7, 1))));
                int i = (Int32)strData7 + (Int32)strData8;
                wFID.id4 = Convert.ToByte(i);
                // Writes the parsed id to the card. wFID is formatted only after a successful
                // call, so the result shows whatever the native side left in the struct.
                iRet = SetCard(ref wFID);
                if (iRet == 0)
                {
                    CardNum = asciicode[wFID.id1 / 16].ToString() + asciicode[wFID.id1 % 16].ToString();
                    CardNum += asciicode[wFID.id2 / 16].ToString() + asciicode[wFID.id2 % 16].ToString();
                    CardNum += asciicode[wFID.id3 / 16].ToString() + asciicode[wFID.id3 % 16].ToString();
                    CardNum += asciicode[wFID.id4 / 16].ToString() + asciicode[wFID.id4 % 16].ToString();
                }
            }
            // Empty when either the read or the write failed.
            return CardNum;
        }

        /// <summary>
        /// 清卡
        /// </summary>
        public static string CleanGuestHandCard()
        {
            string CardNum = "";
            int iRet;
            // Passed in zeroed; after a successful ClearCard its four bytes are formatted like the
            // read result.
            var wFID = new sCard();
            iRet = ClearCard(ref wFID);
            if (iRet == 0)
            {
                CardNum = asciicode[wFID.id1 / 16].ToString() + asciicode[wFID.id1 % 16].ToString();
                CardNum += asciicode[wFID.id2 / 16].ToString() + asciicode[wFID.id2 % 16].ToString();
                CardNum += asciicode[wFID.id3 / 16].ToString() + asciicode[wFID.id3 % 16].ToString();
                CardNum += asciicode[wFID.id4 / 16].ToString() + asciicode[wFID.id4 % 16].ToString();
            }
            // An empty string signals a failed clear.
            return CardNum;
        }


        /// <summary>
        /// 获取拿鞋密码
        /// </summary>
        public static string GetTakeShoeCode()
        {
            int iRet;
            var wFID = new sRFID();
            // GetShoesBarPassword fills the four bytes of the sRFID layout.
            iRet = GetShoesBarPassword(ref wFID);
            // The array is built before the return code is checked, but it is only decoded on
            // success.
            var data = new byte[] { wFID.id1, wFID.id2, wFID.id3, wFID.id4 };
            if (iRet == 0)
            {
                // Each byte becomes one ASCII character, so the password is 4 characters long;
                // bytes above 0x7F decode as '?'.
                return Encoding.ASCII.GetString(data);
            }
            else
            {
                // Any non-zero return gives an empty string.
                return "";
            }
        }
        #endregion
    }
}
