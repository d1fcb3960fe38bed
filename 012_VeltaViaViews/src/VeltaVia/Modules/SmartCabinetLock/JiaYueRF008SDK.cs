/*
 * Wraps a native card-reader library in static helpers that read a guest card number, assign or
 * clear a guest card, and fetch a take-shoe code. Each helper passes a small byte struct by ref to
 * a P/Invoke call. Only when that call returns 0 does it turn the bytes into text: hex digits
 * through asciicode for card numbers, ASCII for the take-shoe code. SendGuestHandCard depends on
 * ReadHandCardNo, parsing its hex text back into bytes with ChartoAscii before handing them to
 * SetCard. Failure in any helper comes back as an empty string, not an exception.
 */
using System;
using System.Text;
using System.Runtime.InteropServices; 
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace VeltaVia.Modules.SmartCabinetLock
{
    public class JiaYueRF008SDK
    {
        /// <summary>
        /// Bare file name, so the library is found through the usual Windows DLL search, and every
        /// import below binds to it.
        /// </summary>
        public const string DLLFile = "RF008Reader_PUB_JY.dll";

        [DllImport(DLLFile)]
        static extern Int32 OpenReader(Int32 port);//打开串口
        [DllImport(DLLFile)]
        static extern Int32 GetReaderVersion(ref sVersion ver);//获取读写器的版本信息
        [DllImport(DLLFile)]
        static extern Int32 CloseReader();              //关闭串口

        [DllImport(DLLFile)]
        public static extern Int32 ReadRFID(ref sRFID RFID);//读取卡片卡号，用于验证卡是否通过
        [DllImport(DLLFile)]
        public static extern Int32 SetCard(ref sCard RFID);//设置客人卡
        //设置客人卡(写卡操作,非直接读取)
        //入参: id[4] byte表示客人卡4个字节卡号，指针类型,且长度固定为4字节
        //回参：0000（返回成功）
        //0001（超时）
        //0002（写次数错误）
        //0009（上电一直未读卡，插卡超时）
        //0010（上电卡处于给老板授权使用状态，不允许直接设置客户卡）
        //0011（上电卡处于老板卡，再次上电后，无读卡行为）
        //0012(当前已经有客户卡插入，并未取走，请取走客户卡后再次尝试)
        [DllImport(DLLFile)]
        public static extern Int32 ClearCard(ref sCard RFID);//清除客人卡，将已经设置的客人卡恢复为闲置卡
        [DllImport(DLLFile)]
        public static extern Int32 GetShoesBarPassword(ref sCard PWD);//获取密码，用于返回客户存鞋柜的密码

        //获取取鞋码
        public static string GetTakeShoeCode() {
            int ret = 0;
            sCard PWD = new sCard();
            //得到取鞋码

            ret = GetShoesBarPassword(ref PWD);
            // The array is built before the status check, but it is decoded only when ret is 0.
            byte[] a = new byte[] { PWD.id1, PWD.id2, PWD.id3, PWD.id4 };
            if (ret == 0)
            {

                // Each byte becomes one character, so the result is always four characters long.
                // Zero bytes stay in the string as '\0', and bytes above 127 decode as '?'.
                return System.Text.Encoding.ASCII.GetString(a);
            }
            else
            {
                return "";
            }
        }
        //sCard
        public struct sCard
        {
            /// <summary>
            /// C# structs default to sequential layout, so these four bytes sit together in
            /// declaration order. Passing the struct by ref hands native code a pointer to a
            /// four-byte buffer that starts at id1.
            /// </summary>
            public byte id1;                   
            public byte id2;
            public byte id3;
            public byte id4;
        }

        //void              //保存串口还是USB
        public struct sHandle
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }
        //sManager          //老板卡号
        public struct sManager
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
        }
        //sRFID             //检卡的卡号                  
        public struct sRFID
        {
            public byte id1;
            public byte id2;
            public byte id3;
            public byte id4;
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
        //sVersion          //当前读写器版本号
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

        //将char字符转为Ascii
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ChartoAscii(char i)
        {
            // Decodes one hex digit. '0'–'9' (codes 48–57) give 0–9, and 'a'–'f' (97–102) and
            // 'A'–'F' (65–70) give 10–15. For example, 'c' gives 99 - 97 + 10 = 12. Any other
            // character returns 0, so it is read as digit zero.
            if ((Convert.ToInt32(i) >= 48) && (Convert.ToInt32(i) <= 57))
            {
                return Convert.ToInt32(i) - 48;
            }
            else if ((Convert.ToInt32(i) >= 97) && (Convert.ToInt32(i) <= 102))
            {
                return Convert.ToInt32(i) - 97 + 10;
            }
            else if ((Convert.ToInt32(i) >= 65) && (Convert.ToInt32(i) <= 70))
            {
                return Convert.ToInt32(i) - 65 + 10;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Uppercase hex digits indexed by nibble value. A byte divided by 16 gives its high nibble
        /// and the remainder gives its low nibble, so both indexes stay within 0–15.
        /// </summary>
        public static char[] asciicode = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        //读取客人卡卡号
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ReadHandCardNo()
        {
            String handcardno = "";
            sRFID cardno = new sRFID();
            // cardno starts zeroed. If ret is not 0, the method returns the empty string and
            // ignores the struct.
            int ret = JiaYueRF008SDK.ReadRFID(ref cardno);
            if (ret == 0)
            {
                // Each byte becomes two hex digits, high nibble first. For 0x3F (63), 63 / 16 = 3
                // gives '3' and 63 % 16 = 15 gives 'F'. Four bytes give eight uppercase
                // characters, id1 first.
                handcardno = asciicode[cardno.id1 / 16].ToString() + asciicode[cardno.id1 % 16].ToString();
                handcardno += asciicode[cardno.id2 / 16].ToString() + asciicode[cardno.id2 % 16].ToString();
                handcardno += asciicode[cardno.id3 / 16].ToString() + asciicode[cardno.id3 % 16].ToString();
                handcardno += asciicode[cardno.id4 / 16].ToString() + asciicode[cardno.id4 % 16].ToString();
            }
            return handcardno;
        }

        //设置客人卡
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String SendGuestHandCard()
        {
            String retStr = "";
            int ret = 0;
            sCard cardno = new sCard();
            // An empty string means the read failed, which skips SetCard and returns empty. Any
            // other result from ReadHandCardNo is eight hex characters, so Substring indexes 0–7
            // stay in range.
            string str = ReadHandCardNo();
            if (str.Length > 0)
            {
                // Each byte is rebuilt as high digit times 16 plus low digit, so "1A" gives 1 * 16
                // + 10 = 26. The largest value is 15 * 16 + 15 = 255, so Convert.ToByte cannot
                // overflow.
                int asciic1 = Convert.ToInt32(ChartoAscii(Convert.ToChar(str.Substring(0, 1)))) * 16;
                int asciac2 = Convert.ToInt32(ChartoAscii(Convert.ToChar(str.Substring(1, 1))));
                int asciplus = asciic1 + asciac2;
                cardno.id1 = Convert.ToByte(asciplus);

                int asccci1 = Convert.ToInt32(ChartoAscii(Convert.ToChar(str.Substring(2, 1)))) * 16;
                int asccci2 = Convert.ToInt32(ChartoAscii(Convert.ToChar(str.Substring(3, 1))));
                int asciplus1 = asccci1 + asccci2;
                cardno.id2 = Convert.ToByte(asciplus1);

                int asciicd1 = Convert.ToInt32(ChartoAscii(Convert.ToChar(str.Substring(4, 1)))) * 16;
                int asciicd2 = Convert.ToInt32(ChartoAscii(Convert.ToChar(str.Substring(5, 1))));
                int asciplus2 = asciicd1 + asciicd2;
                cardno.id3 = Convert.ToByte(asciplus2);

                int asciicdt1 = Convert.ToInt32(ChartoAscii(Convert.ToChar(str.Substring(6, 1)))) * 16;
                int asciicdt2 = Convert.ToInt32(ChartoAscii(Convert.ToChar(str.Substring(7, 1))));
                int asciplus3 = asciicdt1 + asciicdt2;
                cardno.id4 = Convert.ToByte(asciplus3);
                // The card number just read is written as the guest card. On success, the returned
                // text is built from cardno as it stands after the call.
                ret = JiaYueRF008SDK.SetCard(ref cardno);
                if (ret == 0)
                {
                    retStr = asciicode[cardno.id1 / 16].ToString() + asciicode[cardno.id1 % 16].ToString();
                    retStr += asciicode[cardno.id2 / 16].ToString() + asciicode[cardno.id2 % 16].ToString();
                    retStr += asciicode[cardno.id3 / 16].ToString() + asciicode[cardno.id3 % 16].ToString();
                    retStr += asciicode[cardno.id4 / 16].ToString() + asciicode[cardno.id4 % 16].ToString();
                }
            }
            return retStr;
        }

        //清除客人卡
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String CleanGuestHandCard()
        {
            String retStr = "";
            int ret = 0;
            sCard cardno = new sCard();

            // ClearCard gets a zeroed struct. On success, the result is the hex of whatever the
            // struct holds afterwards; on failure, it is empty.
            ret = JiaYueRF008SDK.ClearCard(ref cardno);

            if (ret == 0)
            {
                retStr = asciicode[cardno.id1 / 16].ToString() + asciicode[cardno.id1 % 16].ToString();
                retStr += asciicode[cardno.id2 / 16].ToString() + asciicode[cardno.id2 % 16].ToString();
                retStr += asciicode[cardno.id3 / 16].ToString() + asciicode[cardno.id3 % 16].ToString();
                retStr += asciicode[cardno.id4 / 16].ToString() + asciicode[cardno.id4 % 16].ToString();
            }
            return retStr;
        }


    }
}
