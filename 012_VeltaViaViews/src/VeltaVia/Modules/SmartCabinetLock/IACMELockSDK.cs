/*
 * Talks to a second native reader library that exchanges four-byte card identifiers through small
 * structs, and converts those bytes to and from eight-character uppercase hexadecimal strings.
 * Reading, issuing and clearing return the hex ID on success and an empty string otherwise, with
 * native result 0 meaning success. Issuing first reads the card, parses the hex text back into
 * bytes with ChartoAscii and writes those bytes, so it depends on a successful read. A separate
 * call returns a four-byte code decoded as ASCII text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VeltaVia.Modules.SmartCabinetLock
{
    public class IACMELockSDK
    {
        /// <summary>
        /// Lookup table indexed by a nibble value from 0 to 15. For example, byte 0x3C gives index
        /// 3, then index 12, producing "3C".
        /// </summary>
        public static char[] asciicode = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        /// <summary>
        /// Passed by reference to native calls. The field order id1 to id4 is the byte order used
        /// when building the hex string.
        /// </summary>
        public struct sCard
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
        public struct sHandle
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }
        public struct sRFID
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

        public struct sTime
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
            public byte id5;
            public byte id6;
        }

        public const string DLLFile = "Resources\\SmartCabinetLock\\MF2017Reader_Pub.dll";

        [DllImport(DLLFile)]
        private static extern int OpenReader(int port);


        [DllImport(DLLFile)]
        private static extern int GetReaderVersion(ref sVersion m_sVersion);

        [DllImport(DLLFile)]
        private static extern int CloseReader();
 
        [DllImport(DLLFile)]
        public static extern int ReadRFID(ref sRFID RFID);

        [DllImport(DLLFile)]
        public static extern int SetCard(ref sCard RFID);

        [DllImport(DLLFile)]
        public static extern int ClearCard(ref sCard RFID);

        [DllImport(DLLFile)]
        public static extern int GetShoesBarPassword(ref sCard PWD);

        /// <summary>
        /// Converts one hex digit character to its value: '0' to '9' give 0 to 9, and 'A' to 'F' or
        /// 'a' to 'f' give 10 to 15. Any other character gives 0 instead of failing, so "G" parses
        /// like "0".
        /// </summary>
        public static int ChartoAscii(char i)
        {
            if (Convert.ToInt32(i) >= 48 && Convert.ToInt32(i) <= 57)
            {
                return (Convert.ToInt32(i) - 48);
            }
            else if (Convert.ToInt32(i) >= 65 && Convert.ToInt32(i) <= 70)
            {
                return (Convert.ToInt32(i) - 65 + 10);
            }
            else if (Convert.ToInt32(i) >= 97 && Convert.ToInt32(i) <= 102)
            {
                return (Convert.ToInt32(i) - 97 + 10);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 读取手牌内容
        /// </summary>
        /// <returns></returns>
        public static string ReadHandCardNo()
        {
            string m_sID = "";

            try
            {
                sRFID RFID = new sRFID();
                int m_iR = ReadRFID(ref RFID);
                // Each byte becomes two characters, high nibble first. For example, id1 = 60 gives
                // 60/16 = 3, which is '3', and 60%16 = 12, which is 'C'. The result is always
                // eight characters or empty.
                if (m_iR == 0)
                {
                    m_sID = asciicode[(RFID.id1 / 16)].ToString() + asciicode[RFID.id1 % 16].ToString();
                    m_sID += asciicode[(RFID.id2 / 16)].ToString() + asciicode[RFID.id2 % 16].ToString();
                    m_sID += asciicode[(RFID.id3 / 16)].ToString() + asciicode[RFID.id3 % 16].ToString();
                    m_sID += asciicode[(RFID.id4 / 16)].ToString() + asciicode[RFID.id4 % 16].ToString();
                }
            }
            catch { }

            return m_sID;

        }

        /// <summary>
        /// 发手牌带时间
        /// </summary>
        /// <returns></returns>
        public static string SendGuestHandCard()
        {
            string m_sID = "";
            int m_iR;
            sCard CARD = new sCard();
            string cardNo = ReadHandCardNo();
            // A non-empty ID from ReadHandCardNo is always eight characters, so the Substring
            // indexes 0 to 7 are in range.
            if (cardNo.Length > 0)
            {
                // Each pair is the high digit times 16 plus the low digit. "3C" gives 3*16 + 12 =
                // 60, and the largest value, 15*16 + 15 = 255, still fits in a byte.
                int a1 = Convert.ToInt32(ChartoAscii(Convert.ToChar(cardNo.Substring(0, 1)))) * 16;
                int a2 = Convert.ToInt32(ChartoAscii(Convert.ToChar(cardNo.Substring(1, 1))));
                int a3 = a1 + a2;
                CARD.id1 = Convert.ToByte(a3);

                int a4 = Convert.ToInt32(ChartoAscii(Convert.ToChar(cardNo.Substring(2, 1)))) * 16;
                int a5 = Convert.ToInt32(ChartoAscii(Convert.ToChar(cardNo.Substring(3, 1))));
                int a6 = a4 + a5;
                CARD.id2 = Convert.ToByte(a6);

                int a7 = Convert.ToInt32(ChartoAscii(Convert.ToChar(cardNo.Substring(4, 1)))) * 16;
                int a8 = Convert.ToInt32(ChartoAscii(Convert.ToChar(cardNo.Substring(5, 1))));
                int a9 = a7 + a8;
                CARD.id3 = Convert.ToByte(a9);

                int a10 = Convert.ToInt32(ChartoAscii(Convert.ToChar(cardNo.Substring(6, 1)))) * 16;
                int a11 = Convert.ToInt32(ChartoAscii(Convert.ToChar(cardNo.Substring(7, 1))));
                int a12 = a10 + a11;
                CARD.id4 = Convert.ToByte(a12);

                // The bytes read from the card are passed back to the device. On success the hex
                // text is rebuilt from the struct as it stands after the by-reference call.
                m_iR = SetCard(ref CARD);
                if (m_iR == 0)
                {
                    m_sID = asciicode[(CARD.id1 / 16)].ToString() + asciicode[CARD.id1 % 16].ToString();
                    m_sID += asciicode[(CARD.id2 / 16)].ToString() + asciicode[CARD.id2 % 16].ToString();
                    m_sID += asciicode[(CARD.id3 / 16)].ToString() + asciicode[CARD.id3 % 16].ToString();
                    m_sID += asciicode[(CARD.id4 / 16)].ToString() + asciicode[CARD.id4 % 16].ToString();
                }
            }

            return m_sID;
        }
        /// <summary>
        /// 清空手牌
        /// </summary>
        /// <returns></returns>
        public static string CleanGuestHandCard()
        {
            string m_sID = "";
            int m_iR;
            sCard CARD = new sCard();
            // The struct starts zeroed and is filled by the native call. The ID returned on
            // success is built from what that call wrote.
            m_iR = ClearCard(ref CARD);
            if (m_iR == 0)
            {
                m_sID = asciicode[(CARD.id1 / 16)].ToString() + asciicode[CARD.id1 % 16].ToString();
                m_sID += asciicode[(CARD.id2 / 16)].ToString() + asciicode[CARD.id2 % 16].ToString();
                m_sID += asciicode[(CARD.id3 / 16)].ToString() + asciicode[CARD.id3 % 16].ToString();
                m_sID += asciicode[(CARD.id4 / 16)].ToString() + asciicode[CARD.id4 % 16].ToString();
            }

            return m_sID;

        }

        public static string GetTakeShoeCode()
        {
            int hr;
            sCard CARD = new sCard();
            // The four bytes are decoded as ASCII only when the call returns 0. Otherwise the
            // method returns an empty string.
            hr = GetShoesBarPassword(ref CARD);
            byte[] by = new byte[] { CARD.id1, CARD.id2, CARD.id3, CARD.id4 };
            if (hr == 0)
            {
                return Encoding.ASCII.GetString(by);
            }
            else
            {
                return "";
            }
        }

    }
}
