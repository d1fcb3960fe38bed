/*
 * Wraps a second native reader library that reads, assigns and clears guest cards and also builds
 * take-shoe QR code values. The card helpers work like those in the sibling wrapper: a by-ref byte
 * struct is filled by a P/Invoke call, then hex-encoded through asciicode only when the call
 * returns 0. GetShoesQRcode picks a QR builder from a mode setting. With no mode it tries
 * GetQRCodeShort, which sends four card-number characters and decodes 22 returned bytes as ASCII.
 * If that yields nothing, or if a mode is set, it uses BulidQrCode, which takes the number as an
 * integer and returns 26 bytes written as 52 hex digits. Every helper reports failure as an empty
 * string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace VeltaVia.Modules.SmartCabinetLock
{
    public class RF008QRReaderSDK
    {
        /// <summary>
        /// A relative path instead of a bare name, so the DLL has to be found under this subfolder
        /// for any import below to bind.
        /// </summary>
        public const string DLLFile = "Resources\\SmartCabinetLock\\RF008Reader_Pub.dll";

        [DllImport(DLLFile)]
        static extern Int32 OpenReader(Int32 port);//打开串口
        [DllImport(DLLFile)]
        static extern Int32 GetReaderVersion(ref sVersion ver);//获取读写器的版本信息
        [DllImport(DLLFile)]
        static extern Int32 CloseReader();              //关闭串口

        [DllImport(DLLFile)]
        public static extern Int32 ReadRFID( ref sRFID RFID);//读取卡片卡号，用于验证卡是否通过

        [DllImport(DLLFile)]
        public static extern Int32 SetCard(ref sCard RFID);//设置客人卡

        [DllImport(DLLFile)]
        public static extern Int32 ClearCard(ref sCard RFID);//清除客人卡，将已经设置的客人卡恢复为闲置卡


        [DllImport(DLLFile)]
        public static extern Int32 GetShoesBarPassword( ref sCard PWD);//获取密码，用于返回客户存鞋柜的密码
      //构造二维码
        [DllImport(DLLFile)]
        public static extern Int32 BulidQrCode(byte qrtype, byte areaType, Int32 box,  ref sPCard qrCode);

        /// <summary>
        /// Takes four card-number bytes in HandID and fills the 22-byte sQrcodeStr. GetQRCodeShort
        /// calls it and reads the result as ASCII.
        /// </summary>
        [DllImport(DLLFile)]
        public static extern Int32 pbBulidQrCodeStr3(ref sCard HandID, ref sQrcodeStr QrCodeStr);
         
        //将char字符转为Ascii
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ChartoAscii(char i)
        {
            // Same hex-digit decoding as in the sibling wrapper. 'F' gives 70 - 65 + 10 = 15, '7'
            // gives 55 - 48 = 7, and a non-hex character such as 'G' gives 0.
            if ((Convert.ToInt32(i) >= 48) && ( Convert.ToInt32(i) <= 57))
            {
                return Convert.ToInt32(i) - 48;
            }
            else if ((Convert.ToInt32(i) >= 97) && ( Convert.ToInt32(i) <= 102))
            {
                return Convert.ToInt32(i) - 97 + 10;
            }
            else if ( (Convert.ToInt32(i) >= 65) && ( Convert.ToInt32(i) <= 70))
            {
                return Convert.ToInt32(i) - 65 + 10;
            }
            else
            {
                return 0;
            }
        }

        //sCard
        public struct sCard
        {
            /// <summary>
            /// Sequential layout puts the four bytes together in field order, so the by-ref
            /// parameter reaches native code as a four-byte buffer starting at id1.
            /// </summary>
            public byte id1;                   
            public byte id2;
            public byte id3;
            public byte id4;
        }

        /// <summary>
        /// Maps a nibble value 0–15 to its uppercase hex digit. Byte / 16 and byte % 16 always land
        /// in that range.
        /// </summary>
        public static char[] asciicode = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        //读取客人卡卡号
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ReadHandCardNo()
        {
            String handcardno = "";
            sRFID cardno = new sRFID();
            // cardno starts zeroed. Any non-zero status returns the empty string and ignores the
            // struct.
            int ret = RF008QRReaderSDK.ReadRFID(ref cardno);
            if (ret == 0)
            {
                // Each byte becomes two hex digits, high nibble first. 0x07 gives "07" and 0xC4
                // (196) gives 196 / 16 = 12 -> 'C' and 196 % 16 = 4 -> '4'. Success always gives
                // eight characters.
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
            String retStr="";
            int ret=0;
            sCard cardno = new sCard();
            // An empty string means no card was read, so SetCard is never called and the result is
            // empty. A non-empty string has eight hex digits, which keeps Substring indexes 0–7
            // valid.
            string str = ReadHandCardNo();
            if (str.Length > 0 )
            {
                // Each pair of hex digits is turned back into a byte as high * 16 + low, so "C4"
                // gives 12 * 16 + 4 = 196. The maximum is 255, so Convert.ToByte cannot overflow.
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
                // text is built from cardno after the call.
                ret = RF008QRReaderSDK.SetCard(ref cardno);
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

            // ClearCard receives a zeroed struct. The returned text reflects the struct after the
            // call, and only when ret is 0.
            ret = RF008QRReaderSDK.ClearCard(ref cardno);

            if (ret == 0)
            {
                retStr = asciicode[cardno.id1 / 16].ToString() + asciicode[cardno.id1 % 16].ToString();
                retStr += asciicode[cardno.id2 / 16].ToString() + asciicode[cardno.id2 % 16].ToString();
                retStr += asciicode[cardno.id3 / 16].ToString() + asciicode[cardno.id3 % 16].ToString();
                retStr += asciicode[cardno.id4 / 16].ToString() + asciicode[cardno.id4 % 16].ToString();
            }
            return retStr;
        }

        //获取鞋子二维码 
        //入参： string hand_no，获取客人的卡号
        //返回值：string，二维码value
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetShoesQRcode(string hand_no)
        {
            //把鞋号转整数
            String retStr = "";
            // The mode setting selects the builder. A null or empty mode tries the short ASCII
            // form first; any other value goes straight to the hex form.
            String strMode = GarviTro.Common.EfConstantHelper.GetQRCodeMode();
            //mode 0
            if (String.IsNullOrEmpty(strMode) )
            {               
                // GetQRCodeShort catches its own exceptions and returns empty on failure, which
                // the next test treats as the signal to fall back.
                retStr = GetQRCodeShort(hand_no); 
            }
            // Reached when the short form produced nothing or a mode is set. The fallback result
            // replaces retStr even when it is empty.
            if( String.IsNullOrEmpty(retStr) || !String.IsNullOrEmpty(strMode))
            {
                Int32 hand_no1 = 0;
                // If hand_no does not parse, for example "A1B2", hand_no1 stays 0 and the code is
                // built for box 0. "0012" parses to 12.
                Int32.TryParse(hand_no, out hand_no1);
                sPCard QrCode = new sPCard();
                // The type and area arguments are fixed at 0, and only the box number varies.
                int ret = BulidQrCode(0, 0, hand_no1, ref QrCode);
                String str = "";
                if (ret == 0)
                {
                    // Each of the 26 bytes becomes two uppercase hex digits, so success yields 52
                    // characters. A non-zero status leaves str empty.
                    str = asciicode[QrCode.id1 / 16].ToString() + asciicode[QrCode.id1 % 16].ToString();
                    str += asciicode[QrCode.id2 / 16].ToString() + asciicode[QrCode.id2 % 16].ToString();
                    str += asciicode[QrCode.id3 / 16].ToString() + asciicode[QrCode.id3 % 16].ToString();
                    str += asciicode[QrCode.id4 / 16].ToString() + asciicode[QrCode.id4 % 16].ToString();
                    str += asciicode[QrCode.id5 / 16].ToString() + asciicode[QrCode.id5 % 16].ToString();
                    str += asciicode[QrCode.id6 / 16].ToString() + asciicode[QrCode.id6 % 16].ToString();
                    str += asciicode[QrCode.id7 / 16].ToString() + asciicode[QrCode.id7 % 16].ToString();
                    str += asciicode[QrCode.id8 / 16].ToString() + asciicode[QrCode.id8 % 16].ToString();
                    str += asciicode[QrCode.id9 / 16].ToString() + asciicode[QrCode.id9 % 16].ToString();
                    str += asciicode[QrCode.id10 / 16].ToString() + asciicode[QrCode.id10 % 16].ToString();
                    str += asciicode[QrCode.id11 / 16].ToString() + asciicode[QrCode.id11 % 16].ToString();
                    str += asciicode[QrCode.id12 / 16].ToString() + asciicode[QrCode.id12 % 16].ToString();
                    str += asciicode[QrCode.id13 / 16].ToString() + asciicode[QrCode.id13 % 16].ToString();
                    str += asciicode[QrCode.id14 / 16].ToString() + asciicode[QrCode.id14 % 16].ToString();
                    str += asciicode[QrCode.id15 / 16].ToString() + asciicode[QrCode.id15 % 16].ToString();
                    str += asciicode[QrCode.id16 / 16].ToString() + asciicode[QrCode.id16 % 16].ToString();
                    str += asciicode[QrCode.id17 / 16].ToString() + asciicode[QrCode.id17 % 16].ToString();
                    str += asciicode[QrCode.id18 / 16].ToString() + asciicode[QrCode.id18 % 16].ToString();
                    str += asciicode[QrCode.id19 / 16].ToString() + asciicode[QrCode.id19 % 16].ToString();
                    str += asciicode[QrCode.id20 / 16].ToString() + asciicode[QrCode.id20 % 16].ToString();
                    str += asciicode[QrCode.id21 / 16].ToString() + asciicode[QrCode.id21 % 16].ToString();
                    str += asciicode[QrCode.id22 / 16].ToString() + asciicode[QrCode.id22 % 16].ToString();
                    str += asciicode[QrCode.id23 / 16].ToString() + asciicode[QrCode.id23 % 16].ToString();
                    str += asciicode[QrCode.id24 / 16].ToString() + asciicode[QrCode.id24 % 16].ToString();
                    str += asciicode[QrCode.id25 / 16].ToString() + asciicode[QrCode.id25 % 16].ToString();
                    str += asciicode[QrCode.id26 / 16].ToString() + asciicode[QrCode.id26 % 16].ToString();
                }
                retStr = str;
            }            
            return retStr;
        }

        //二维码新版
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetQRCodeShort(string hand_no)
        {
            String retStr = "";
            try
            {
                int ret;
                //把鞋号转整数
                string input = hand_no;
                sQrcodeStr qc = new sQrcodeStr();
                sCard HandID = new sCard();
                // Each of the first four characters is stored as its character code, not as a hex
                // digit, so "12AB" gives bytes 49, 50, 65, 66. Characters after the fourth are
                // ignored. A string shorter than four characters, a null string, or a character
                // above code 255 throws, and the catch below turns that into an empty result.
                HandID.id1 = Convert.ToByte(Convert.ToChar(input.Substring(0, 1)));
                HandID.id2 = Convert.ToByte(Convert.ToChar(input.Substring(1, 1)));
                HandID.id3 = Convert.ToByte(Convert.ToChar(input.Substring(2, 1)));
                HandID.id4 = Convert.ToByte(Convert.ToChar(input.Substring(3, 1)));
                ret = pbBulidQrCodeStr3(ref HandID, ref qc);
                // The bytes are collected whatever ret is, but they are decoded only on success.
                byte[] a = new byte[] {qc.Qrcode1,qc.Qrcode2,qc.Qrcode3,qc.Qrcode4,qc.Qrcode5,
                qc.Qrcode6,qc.Qrcode7,qc.Qrcode8,qc.Qrcode9,qc.Qrcode10,qc.Qrcode11,qc.Qrcode12,qc.Qrcode13,qc.Qrcode14,qc.Qrcode15,qc.Qrcode16,qc.Qrcode17,qc.Qrcode18,qc.Qrcode19,qc.Qrcode20,qc.Qrcode21,qc.Qrcode22};
                if (ret == 0)
                {
                    // 22 bytes decode to 22 characters. Zero bytes stay in the string as '\0', and
                    // bytes above 127 become '?'.
                    retStr = System.Text.Encoding.ASCII.GetString(a);
                }
            }
            catch { }
            return retStr;
        }

        //sVersion          //当前读写器版本号
        public struct sVersion
        {
            /// <summary>
            /// Nine contiguous bytes that GetReaderVersion fills by ref.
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
        //sPCard            //二维码，取鞋用
        public struct sPCard
        {
            /// <summary>
            /// 26 contiguous bytes filled by BulidQrCode. GetShoesQRcode hex-encodes them in field
            /// order, id1 to id26.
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
            public byte id23;
            public byte id24;
            public byte id25;
            public byte id26;
        }
        //sQrcodeStr    
        public struct sQrcodeStr
        {
            /// <summary>
            /// 22 contiguous bytes filled by pbBulidQrCodeStr3 and read back in field order as
            /// ASCII text.
            /// </summary>
            public byte Qrcode1;
            public byte Qrcode2;
            public byte Qrcode3;
            public byte Qrcode4;
            public byte Qrcode5;
            public byte Qrcode6;
            public byte Qrcode7;
            public byte Qrcode8;
            public byte Qrcode9;
            public byte Qrcode10;
            public byte Qrcode11;
            public byte Qrcode12;
            public byte Qrcode13;
            public byte Qrcode14;
            public byte Qrcode15;
            public byte Qrcode16;
            public byte Qrcode17;
            public byte Qrcode18;
            public byte Qrcode19;
            public byte Qrcode20;
            public byte Qrcode21;
            public byte Qrcode22;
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

   
        //使用鞋柜上的二维码取鞋操作
        public static  string GetTakeShoeCode()
        {
            int ret = 0;
            sCard PWD = new sCard();
            //得到取鞋码

            ret = GetShoesBarPassword(ref PWD);
            // The four bytes are collected before the status check but are decoded as ASCII only
            // when ret is 0, which always gives four characters. Any other status returns the
            // empty string.
            byte[] a = new byte[] { PWD.id1, PWD.id2, PWD.id3, PWD.id4 };
            if (ret == 0)
            {

                return System.Text.Encoding.ASCII.GetString(a);
            }
            else
            {
                return "";
            }
        }
    }
}
