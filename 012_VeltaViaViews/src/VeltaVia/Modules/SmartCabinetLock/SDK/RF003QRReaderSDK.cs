/*
 * Declares P/Invoke bindings to a native card-reader library and wraps a few of them into
 * string-returning helpers for guest hand cards, shoe passwords and QR codes. Card identifiers
 * cross into native code as small structs of byte fields. They come back to callers as uppercase
 * hex text, two characters per byte, encoded through the asciicode table and decoded through
 * ChartoAscii. SendGuestHandCard builds on ReadHandCardNo: it reads the card present, turns the
 * hex text back into bytes and writes them with SetCard. A failing native status is reported as an
 * empty string or null, and the only shared state is the static lookup table.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    public class RF003QRReaderSDK
    {
        /// <summary>
        /// The DllImport attributes below repeat this path as a literal, so moving the library
        /// means editing each of them too.
        /// </summary>
        public const string DLLFile = "Resources\\SmartCabinetLock\\RF003Reader.dll";


        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "RDSound")]
        private static extern int ReadSound(int p0);

        /// <summary>
        /// Each struct here is a fixed run of byte fields in declaration order, because C# structs
        /// default to sequential layout. Passing one by ref therefore gives the native side a
        /// pointer to that many contiguous bytes: sType is one byte, while sRFID and sCard are
        /// four.
        /// </summary>
        public struct sType
        {
            public byte id1;
        }

        /// <summary>
        /// s4100RFID, w4100RFID and wRFID hold five bytes, one more than sRFID.
        /// </summary>
        public struct s4100RFID
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
        }

        public struct sCard
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

        public struct sHandle
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

        public struct sKey
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

        public struct sManager
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

        /// <summary>
        /// Twenty-two byte fields; GetShoesQRPass copies every one of them out as a character.
        /// </summary>
        public struct sQRCode
        {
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

        public struct sRFID
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

        public struct sRoomId
        {
            public byte id1;
            public byte id2;
            public byte id3;
        }

        public struct sRoomPin
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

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

        public struct sTime
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
            public byte id6;
        }

        public struct sVIPRoom
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }

        public struct sVersion
        {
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

        public struct w4100RFID
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
        }

        public struct wRFID
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
        }

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ClearLocker")]
        private static extern int ClearLocker();

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ClearLocker2")]
        private static extern int ClearLocker2();

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetReaderVersion")]
        private static extern int GetReaderVersion(ref RF003QRReaderSDK.sVersion p0);


        /// <summary>
        /// Two overloads bind the same ReadRFID entry point. The byte[] form passes the array's
        /// storage and the ref form passes a four-byte sRFID. ReadHandCardNo uses the struct form.
        /// </summary>
        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ReadRFID")]
        public static extern int ReadRFID(byte[] redRFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ReadRFID")]
        public static extern int ReadRFID(ref RF003QRReaderSDK.sRFID RFID);


        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetHandType")]
        public static extern int GetHandType(ref RF003QRReaderSDK.sRFID RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetCardTime")]
        public static extern int SetCardTime(ref RF003QRReaderSDK.sRFID RFID, ref RF003QRReaderSDK.sTime RTC);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetCardTime")]
        public static extern int GetCardTime(ref RF003QRReaderSDK.sRFID RFID, ref RF003QRReaderSDK.sTime RTC);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetCard")]
        public static extern int SetCard(ref RF003QRReaderSDK.sCard RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetCardAndRoom")]
        public static extern int SetCardAndRoom(ref RF003QRReaderSDK.sCard RFID, ref RF003QRReaderSDK.sHandle RoomId);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetCardAndShoesPwd")]
        public static extern int SetCardAndShoesPwd(ref RF003QRReaderSDK.sCard RFID, ref RF003QRReaderSDK.sRFID ShoesPass);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetCardWithShoesBarPwd")]
        public static extern int SetCardWithShoesBarPwd(ref RF003QRReaderSDK.sCard RFID, ref RF003QRReaderSDK.sRFID ShoesPass);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ClearCard")]
        public static extern int ClearCard(ref RF003QRReaderSDK.sCard RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ClearCardExt")]
        public static extern int ClearCardExt(ref RF003QRReaderSDK.sCard RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetHandId")]
        public static extern int GetHandId(ref RF003QRReaderSDK.sHandle RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetManagerCard")]
        public static extern int SetManagerCard(ref RF003QRReaderSDK.sHandle RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetManagerRFIDCard")]
        public static extern int SetManagerRFIDCard(ref RF003QRReaderSDK.sRFID RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetManageOpenID")]
        public static extern int SetManageOpenID(ref RF003QRReaderSDK.sRFID RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetRoomMes")]
        public static extern int GetRoomMes(ref RF003QRReaderSDK.sHandle RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "StopRoomMes")]
        public static extern int StopRoomMes();

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetRoomMes")]
        public static extern int SetRoomMes(ref RF003QRReaderSDK.sHandle RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetHandId")]
        public static extern int SetHandId(ref RF003QRReaderSDK.sHandle RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetRTC")]
        public static extern int GetRTC(ref RF003QRReaderSDK.sTime RTC);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetRTC")]
        public static extern int SetRTC(ref RF003QRReaderSDK.sTime RTC);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetCalCard")]
        public static extern int SetCalCard(ref RF003QRReaderSDK.sTime RTC);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetCalCard")]
        public static extern int GetCalCard(ref RF003QRReaderSDK.sTime RTC);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "NewRoomCard")]
        public static extern int NewRoomCard(ref RF003QRReaderSDK.sRoomId SVIPROOM, ref RF003QRReaderSDK.sTime STIME, ref RF003QRReaderSDK.sRFID SRFID, ref RF003QRReaderSDK.sRoomPin SRFIDS);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ReadRoomCard")]
        public static extern int ReadRoomCard(ref RF003QRReaderSDK.sRoomId SVIPROOM, ref RF003QRReaderSDK.sTime STIME, ref RF003QRReaderSDK.sRFID SRFID, ref RF003QRReaderSDK.sRoomPin SRFIDS);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "AddRoomCard")]
        public static extern int AddRoomCard(ref RF003QRReaderSDK.sRoomId SVIPROOM, ref RF003QRReaderSDK.sTime STIME, ref RF003QRReaderSDK.sRFID SRFID, ref RF003QRReaderSDK.sRoomPin SRFIDS);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetHandType")]
        public static extern int SetHandType(ref RF003QRReaderSDK.sManager RTC);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ReadKey")]
        public static extern int ReadKey(ref RF003QRReaderSDK.sKey Key);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "WriteKEY")]
        public static extern int WriteKEY(ref RF003QRReaderSDK.sKey Key);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetVipRoom")]
        public static extern int GetVipRoom(ref RF003QRReaderSDK.sVIPRoom VIPRoom);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetVipRoom")]
        public static extern int SetVipRoom(ref RF003QRReaderSDK.sVIPRoom VIPRoom);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "ReadLocker")]
        public static extern int ReadLocker(ref RF003QRReaderSDK.sRFID RFID);

        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "GetShoesBarPassword")]
        public static extern int GetShoesBarPassword(ref RF003QRReaderSDK.sRFID RFID);


        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "Read4100RFID")]
        public static extern int Read4100RFID(ref RF003QRReaderSDK.s4100RFID s4100RFID);
        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "SetCardWithBoxID")]
        public static extern int SetCardWithBoxID(ref RF003QRReaderSDK.sCard sRFID, ref RF003QRReaderSDK.sHandle sHand,ref RF003QRReaderSDK.sRFID sBackRFID);
        /// <summary>
        /// sType travels by value as a plain int, while sHand and sQRCode are passed by reference;
        /// GetShoesQRPass reads sQRCode after the call.
        /// </summary>
        [DllImport("Resources\\SmartCabinetLock\\RF003Reader.dll", EntryPoint = "MakeQrCode")]
        public static extern int MakeQrCode(int sType,ref RF003QRReaderSDK.sHandle sHand,ref RF003QRReaderSDK.sQRCode sQRCode);
        /// <summary>
        /// Index 0 to 15 maps to an uppercase hex digit; for a byte x, x / 16 selects the high
        /// digit and x % 16 the low one.
        /// </summary>
        public static char[] asciicode = new char[]
        {
            '0',
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            'A',
            'B',
            'C',
            'D',
            'E',
            'F'
        };
        /// <summary>
        /// Decodes one hex digit, upper or lower case, to 0..15. For example, '7' gives 55 - 48 =
        /// 7, 'b' gives 98 - 97 + 10 = 11, and 'C' gives 67 - 65 + 10 = 12.
        /// </summary>
        public static int ChartoAscii(char i)
        {
            int result;
            if (Convert.ToInt32(i) >= 48 && Convert.ToInt32(i) <= 57)
            {
                result = Convert.ToInt32(i) - 48;
            }
            else
            {
                if (Convert.ToInt32(i) >= 97 && Convert.ToInt32(i) <= 102)
                {
                    result = Convert.ToInt32(i) - 97 + 10;
                }
                else
                {
                    if (Convert.ToInt32(i) >= 65 && Convert.ToInt32(i) <= 70)
                    {
                        result = Convert.ToInt32(i) - 65 + 10;
                    }
                    else
                    {
                        // Any character that is not a hex digit yields 0 instead of an error, so
                        // malformed hex text turns into zero nibbles without notice.
                        result = 0;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// 读取手牌号，失败返回空字符串
        /// </summary>
        /// <returns></returns>
        public static string ReadHandCardNo()
        {
            // Returns exactly eight uppercase hex characters on success or an empty string on
            // failure; SendGuestHandCard relies on there being only those two lengths.
            string handCardNo = "";
            RF003QRReaderSDK.sRFID srfid = default(RF003QRReaderSDK.sRFID);
            // Only status 0 counts as success; the struct starts zeroed and is filled by the
            // native call.
            int num = ReadRFID(ref srfid);
            if (num == 0)
            {
                // Each byte becomes two digits, high nibble first. For example, id1 = 58 gives
                // asciicode[3] and asciicode[10], which is "3A".
                handCardNo = asciicode[srfid.id1 / 16].ToString() + asciicode[srfid.id1 % 16].ToString();
                handCardNo += asciicode[srfid.id2 / 16].ToString() + asciicode[srfid.id2 % 16].ToString();
                handCardNo += asciicode[srfid.id3 / 16].ToString() + asciicode[srfid.id3 % 16].ToString();
                handCardNo += asciicode[srfid.id4 / 16].ToString() + asciicode[srfid.id4 % 16].ToString();
            }
            return handCardNo;
        }


        /// <summary>
        /// 发行客人手牌 发卡用的，发成功了 就不能读取号码,
        /// </summary>
        /// <returns></returns>
        public static string SendGuestHandCard()
        {
            string handCardNo = "";
            RF003QRReaderSDK.sCard scard = default(RF003QRReaderSDK.sCard);
            // Issuing needs the number of the card on the reader first; if that read fails,
            // nothing is written and the empty string comes back.
            string hdCard = ReadHandCardNo();
            // The length here is either 0 or 8, so the Substring calls below at offsets 0 to 7
            // stay in range.
            if (hdCard.Length > 0)
            {
                // Reverses the hex encoding pair by pair: "3A" gives 3 * 16 + 10 = 58. The result
                // always fits a byte, because the largest pair "FF" gives 15 * 16 + 15 = 255.
                int d_1 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(hdCard.Substring(0, 1))) * 16;
                int d_2 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(hdCard.Substring(1, 1)));
                int d = d_1 + d_2;
                scard.id1 = Convert.ToByte(d);
                int b_1 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(hdCard.Substring(2, 1))) * 16;
                int b_2 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(hdCard.Substring(3, 1)));
                int b = b_1 + b_2;
                scard.id2 = Convert.ToByte(b);
                int c_1 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(hdCard.Substring(4, 1))) * 16;
                int c_2 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(hdCard.Substring(5, 1)));
                int c = c_1 + c_2;
                scard.id3 = Convert.ToByte(c);
                int a_1 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(hdCard.Substring(6, 1))) * 16;
                int a_2 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(hdCard.Substring(7, 1)));
                int a = a_1 + a_2;
                scard.id4 = Convert.ToByte(a);
                // SetCard receives the bytes just read. The returned text is rebuilt from the
                // struct after the call, so it reflects anything the native side wrote back into
                // it.
                int num = RF003QRReaderSDK.SetCard(ref scard);
                if (num == 0)
                {
                    handCardNo = asciicode[scard.id1 / 16].ToString() + asciicode[scard.id1 % 16].ToString();
                    handCardNo += asciicode[scard.id2 / 16].ToString() + asciicode[scard.id2 % 16].ToString();
                    handCardNo += asciicode[scard.id3 / 16].ToString() + asciicode[scard.id3 % 16].ToString();
                    handCardNo += asciicode[scard.id4 / 16].ToString() + asciicode[scard.id4 % 16].ToString();
                }
            }
            return handCardNo;
        }

        /// <summary>
        /// 清除卡发出的卡
        /// </summary>
        /// <returns></returns>
        public static string CleanGuestHandCard()
        {
            string handCardNo = "";
            RF003QRReaderSDK.sCard srf1 = default(RF003QRReaderSDK.sCard);
            // ClearCard starts from a zeroed struct. On success the returned hex is built from
            // whatever the library left in that struct.
            int num = RF003QRReaderSDK.ClearCard(ref srf1);
            if (num == 0)
            {
                handCardNo = asciicode[srf1.id1 / 16].ToString() + asciicode[srf1.id1 % 16].ToString();
                handCardNo += asciicode[srf1.id2 / 16].ToString() + asciicode[srf1.id2 % 16].ToString();
                handCardNo += asciicode[srf1.id3 / 16].ToString() + asciicode[srf1.id3 % 16].ToString();
                handCardNo += asciicode[srf1.id4 / 16].ToString() + asciicode[srf1.id4 % 16].ToString();
            }
            return handCardNo;
        }

        public static string GetTakeShoeCode()
        {
            int num = 0;

            RF003QRReaderSDK.sRFID srf1 = default(RF003QRReaderSDK.sRFID);
            // Only status 0 counts as success; the four bytes are then read as ASCII text, and any
            // other status gives an empty string.
            num = RF003QRReaderSDK.GetShoesBarPassword(ref srf1);

            if (num == 0)
            {
                // Encoding.ASCII turns bytes above 127 into '?', so non-ASCII values do not
                // survive into the result.
                byte[] bb = new byte[4] {srf1.id1,srf1.id2,srf1.id3,srf1.id4 };
                return Encoding.ASCII.GetString(bb);
            }
            else
            {
                return "";
            }
        }

        private static string ReadBoxMsg()
        {
            string s = null;

            RF003QRReaderSDK.sRFID srf1 = default(RF003QRReaderSDK.sRFID);
            // Makes the same native call as GetTakeShoeCode, but this version returns null on
            // failure instead of an empty string.
            int num = RF003QRReaderSDK.GetShoesBarPassword(ref srf1);
            string p = null;

            if (num == 0)
            {
                // Convert.ToChar keeps each byte's numeric value as the char code, so bytes above
                // 127 become Latin-1 range characters here rather than '?' as in GetTakeShoeCode.
                p = (Convert.ToChar(srf1.id1).ToString());
                p += Convert.ToChar(srf1.id2).ToString();
                p += Convert.ToChar(srf1.id3).ToString();
                p += Convert.ToChar(srf1.id4).ToString();
            }
            s = p;
            return s;
        }

        public static string GetShoesQRPass(string hand_no)
        {
            int iret;
            string s1 = null;
 

            // Only id1 of this struct is used, and it is passed to MakeQrCode as an int.
            RF003QRReaderSDK.sType type = new RF003QRReaderSDK.sType();
            type.id1 = 0; //  读鞋条码
            RF003QRReaderSDK.sQRCode qrcode = new RF003QRReaderSDK.sQRCode();
            // Only id1 and id2 are filled from hand_no; id3 and id4 keep their default value.
            RF003QRReaderSDK.sHandle hand_info = new RF003QRReaderSDK.sHandle();
            string v_dd = hand_no;
            // hand_no needs at least four characters, or Substring throws
            // ArgumentOutOfRangeException. Only its first four hex digits are used: "3A0F" gives
            // id1 = 58 and id2 = 15.
            int ff_1 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(v_dd.Substring(0, 1))) * 16;
            int ff_2 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(v_dd.Substring(1, 1)));
            int ff = ff_1 + ff_2;
            hand_info.id1 = Convert.ToByte(ff);
            int dd_1 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(v_dd.Substring(2, 1))) * 16;
            int dd_2 = RF003QRReaderSDK.ChartoAscii(Convert.ToChar(v_dd.Substring(3, 1)));
            int dd = dd_1 + dd_2;
            hand_info.id2 = Convert.ToByte(dd);

            iret = RF003QRReaderSDK.MakeQrCode(type.id1, ref hand_info, ref qrcode);
            // The other wrappers test for 0, but here success is a return of exactly 22, which
            // equals the number of byte fields in sQRCode. Any other value leaves s1 null.
            if (iret == 22)
            {
                // Each of the 22 bytes becomes one char by its numeric value, producing a
                // 22-character string.
                s1 = Convert.ToChar(qrcode.id1).ToString();
                s1 += Convert.ToChar(qrcode.id2).ToString();
                s1 += Convert.ToChar(qrcode.id3).ToString();
                s1 += Convert.ToChar(qrcode.id4).ToString();
                s1 += Convert.ToChar(qrcode.id5).ToString();
                s1 += Convert.ToChar(qrcode.id6).ToString();
                s1 += Convert.ToChar(qrcode.id7).ToString();
                s1 += Convert.ToChar(qrcode.id8).ToString();
                s1 += Convert.ToChar(qrcode.id9).ToString();
                s1 += Convert.ToChar(qrcode.id10).ToString();
                s1 += Convert.ToChar(qrcode.id11).ToString();
                s1 += Convert.ToChar(qrcode.id12).ToString();
                s1 += Convert.ToChar(qrcode.id13).ToString();
                s1 += Convert.ToChar(qrcode.id14).ToString();
                s1 += Convert.ToChar(qrcode.id15).ToString();
                s1 += Convert.ToChar(qrcode.id16).ToString();
                s1 += Convert.ToChar(qrcode.id17).ToString();
                s1 += Convert.ToChar(qrcode.id18).ToString();
                s1 += Convert.ToChar(qrcode.id19).ToString();
                s1 += Convert.ToChar(qrcode.id20).ToString();
                s1 += Convert.ToChar(qrcode.id21).ToString();
                s1 += Convert.ToChar(qrcode.id22).ToString();
            }
            return s1;
        }
    }
}
