/*
 * Wraps a native door-card encoder library that writes, reads and erases guest room cards and
 * sounds its buzzer. InitPort should run first: it stores the port that every other call uses in a
 * private static field. Port values 1 and 2 also decide whether the card code is taken as 10 or 8
 * characters. MakeGuestCard converts its string inputs to integers, fits two of them into native
 * ranges, writes the card and beeps. GetGuesrCard reads a card and slices its fixed-position
 * record text into a DoorCardContentModel. ClearGuestCard erases a card and beeps. Native result 0
 * means success.
 */
using System;
using System.Runtime.InteropServices;
using VeltaVia.Modules.SmartDoorCardLock;

namespace VeltaVia.Modules.SmartDoorCardLock.SDK
{
    public class VKYMRFSDK
    {
        //connected port
        private static int port;

        /*
         int Buzzervy(int port, int type);
         * port为端口号
         * type=1为写卡器报警
         * type=2为读卡器报警
         * type=其他值，停止报警
         */
        [DllImport("Resources\\SmartDoorLock\\VKYMRF.dll")]
        private static extern int Buzzervy(int port, int type);

        /*
         *  int ReadCardID_T5557vy(int port, unsigned char *id);
         *  port为端口号
         *  id为卡号
         *  返回值：0正确
         *  一般M1卡返回4个字节（除去校验码）
         *  T5577卡读卡正确返回5个字节，写卡返回16个字节
         */
        [DllImport("Resources\\SmartDoorLock\\VKYMRF.dll")]
        private static extern int ReadCardID_T5557vy(int p0, byte[] p1);

        /*
         *   int Getcoidvy(int port, unsigned char *co);
         *   料号
         *   返回值：0正确
         *   参数：co为料号
         */
        [DllImport("Resources\\SmartDoorLock\\VKYMRF.dll")]
        private static extern int Getcoidvy(int p0, byte[] p1);

        /*
         *   int GetGuestCardinfovy(int port,int hmno,u_char *cardbuf,u_char* recmno);
         *   port为端口号
         *   根据酒店号格式化一张卡,得到格式化内容
         *   返回值：0正确
         */
        [DllImport("Resources\\SmartDoorLock\\VKYMRF.dll")]
        private static extern int GetGuestCardinfovy(int p0, int p1, byte[] p2, byte[] p3);

        /*
         *   int CardErasevy(int port, int hmno, unsigned char *recmno);
         *   port为端口号
         *   清掉一张房卡的内容
         *   返回值：0正确
         */
        [DllImport("Resources\\SmartDoorLock\\VKYMRF.dll")]
        private static extern int CardErasevy(int p0, int p1, byte[] p2);

        /*
         *  int writeguestcardvy(int port, int fm, int hmid, int cnm,unsigned char ty,u_char *ti,u_char *cono, u_char* recmno);
         *  port为端口号
         *  则所需要的房间名如“1302”（数字类型）则fm=13,000;hmid=2,maxno=528	（2序列				hmid=2意味着可以在hmno=2的门锁读该房卡）
         *  cnm为卡号小于128（）
         *  ty作为房卡刷过后换锁做,输入一字节，通常可设置为无
         *  ti为离店时间，格式是YYMMDDHHmm, 例如：1011201025 表示该卡的离店时间为2010年11月20日10点25分
         *  cono为料号，没把握的用户输入空字符
         *  recmno为写卡返回的字符，总共有十六个字节
         */
        [DllImport("Resources\\SmartDoorLock\\VKYMRF.dll")]
        private static extern int writeguestcardvy(int p0, int p1, int p2, int p3, byte p4, char[] p5, char[] p6, byte[] p7);

        /// <summary>
        /// Stores port + 1, so InitPort(0) makes every native call use port 1 and InitPort(1) makes
        /// them use port 2. Until InitPort runs, the static field keeps its default of 0.
        /// </summary>
        public static void InitPort(int port)
        {
            VKYMRFSDK.port = port + 1;
        }

        /// <summary>
        /// Sounds the buzzer with type 1 on the stored port and returns the native result
        /// unchanged.
        /// </summary>
        public static int InitBuzzDevice()
        {
            return Buzzervy(port, 1);
        }

        /// <summary>
        /// Returns false without touching the device if hotelNo, cardNo or cardTip cannot be parsed
        /// as an integer, and logs each failed conversion. A null string converts to 0 without
        /// failing.
        /// </summary>
        public static bool MakeGuestCard(string lockNo, string leaveTime, string hotelNo, string cardNo, string cardTip, int ReLock)
        {
            bool result = false;
            String cardCodeText = "";
            string mainNo;
            Int32 annexNo;
            string newCardTip;
            char[] carno;
            string s1 = null;

            int tempCConnType;

            mainNo = cardNo;
            newCardTip = cardTip;


            int hotelNOint;

            try
            {
                hotelNOint = Convert.ToInt32(hotelNo); 

            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(VKYMRFSDK), "ToInt32 error " + ex.Message);
                return false;
            }

            try
            {
                annexNo = Convert.ToInt32(mainNo);
            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(VKYMRFSDK), "ToInt32 error " + ex.Message);
                return false;
            }

            try
            {
                tempCConnType = Convert.ToInt32(newCardTip);
            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(VKYMRFSDK), "ToInt32 error " + ex.Message);
                return false;
            }

            carno = lockNo.ToCharArray();
            s1 = leaveTime;

            char[] cfcc = new char[6];

            char[] timeLeaveChar = new char[10];

            // leaveTime must have at least 10 characters or Substring throws, and only the first
            // 10 are copied. lockNo is passed whole as the p6 character argument.
            for (int i = 0; i < 10; i++) timeLeaveChar[i] = Convert.ToChar(s1.Substring(i, 1));

            byte lockType = (byte)ReLock;

            byte[] cardinfo = new byte[250];

            // The card number is reduced modulo 16 and the tip value modulo 256 before the call.
            // For example, cardNo "35" gives 35 % 16 = 3, and cardTip "300" gives 300 % 256 = 44.
            // A negative input keeps a negative remainder, because C# % follows the sign of the
            // dividend.
            int wgr = writeguestcardvy(port, hotelNOint, annexNo % 16, tempCConnType % 256, lockType,
                timeLeaveChar, carno, cardinfo);
            // After a 200 ms pause the buzzer sounds with type 2, whatever the write result. The
            // boolean result depends only on wgr.
            System.Threading.Thread.Sleep(200);
            Buzzervy(port, 2);

            if (wgr == 0)
            {
                for (int i = 0; i < 44; i++) cardCodeText += ((Char)cardinfo[i]).ToString();

                if (port == 1)
                {
                    mainNo = cardCodeText.Substring(0, 10);
                }

                if (port == 2)
                {
                    mainNo = cardCodeText.Substring(0, 8);
                }

                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns null if hotelNo is not an integer. Otherwise it always returns a model, filled
        /// with card data on result 0 and carrying only a Message for any other code.
        /// </summary>
        public static DoorCardContentModel GetGuesrCard(string hotelNo)
        {
            DoorCardContentModel model = new DoorCardContentModel();

            string mainNo;

            byte[] cardinfo = new byte[120];


            // Reads the static port, so InitPort must have run for the call to reach the intended
            // device.
            int tPort = VKYMRFSDK.port;

            byte[] temp = new Byte[128];


            int hotelNoInt;

            string recordText = "";
            string resultStrTemp = "";
            string cardImageText = "";
            string CardSN = "";
            string LeaveDateTime = "";
            string CardType = "";
            string mainCardNo = "";

            try
            {
                hotelNoInt = Convert.ToInt32(hotelNo);
            }
            catch (Exception)
            {
                model.Message = "房号转换异常";
                return null;
            }

            int getGr;

            temp = new Byte[128];

            getGr = GetGuestCardinfovy(tPort, hotelNoInt, temp, cardinfo);
            for (int i = 0; i < 44; i++) cardImageText += ((Char)temp[i]).ToString();
            // Collects record characters one byte at a time, stopping at the first '/' or after 54
            // bytes, whichever comes first.
            for (int i = 0; i < 54; i++)
            {
                if (((Char)cardinfo[i]).ToString() == "/")
                {
                    break;
                }
                recordText += ((Char)cardinfo[i]).ToString();
            }
            // Substring from 0 over the full trimmed length returns the whole trimmed string, so
            // this step only removes leading and trailing whitespace.
            resultStrTemp = recordText.Trim().Substring(0, recordText.Trim().Length);
            if (getGr == 0)
            {
                // Fields are read by fixed position: 0 to 5 is the serial, and 6 to 17 and 18 to
                // 29 are two twelve-digit timestamps laid out as YYYY-MM-DD HH:mm. Position 30 is
                // the relock flag, and the card code starts at 32. On result 0, a record shorter
                // than 42 characters on port 1, or 40 otherwise, makes Substring throw.
                CardSN = resultStrTemp.Substring(0, 6);
                CardType = resultStrTemp.Substring(6, 4) + "-" + resultStrTemp.Substring(10, 2) + "-" + resultStrTemp.Substring(12, 2) + " " + resultStrTemp.Substring(14, 2) + ":" + resultStrTemp.Substring(16, 2);
                LeaveDateTime = resultStrTemp.Substring(18, 4) + "-" + resultStrTemp.Substring(22, 2) + "-" + resultStrTemp.Substring(24, 2) + " " + resultStrTemp.Substring(26, 2) + ":" + resultStrTemp.Substring(28, 2);
                //房卡编码
                if (port == 1) mainNo = resultStrTemp.Substring(32, 10);
                else mainNo = resultStrTemp.Substring(32, 8);
                string isRelock = resultStrTemp.Substring(30, 1);

                model.CardNo = mainNo;
                model.LockLSH = mainNo;
                model.HotelNo = hotelNo;
                model.OutTimeStr = LeaveDateTime;
                // The single character at position 30 must be a digit that Convert.ToInt16
                // accepts, otherwise the call throws.
                model.ReLock = Convert.ToInt16(isRelock);

            }
            else if (getGr == -2)
            {
                model.Message = "不在当前时间段报警" + getGr.ToString();
            }
            else if (getGr == -3)
            {
                model.Message = "不在约定时间写卡器自动报警" + getGr.ToString();
            }
            else if (getGr == -4)
            {
                model.Message = "未知报警" + getGr.ToString();
            }
            else if (getGr == -5)
            {
                model.Message = "卡型号设置错误" + getGr.ToString();
            }
            else
            {
                // Any other non-zero code sets a read failure message, and the model is still returned.
                model.Message = "读取卡失败" + getGr.ToString();
            }

            return model;
        }

        /// <summary>
        /// hotelNo is converted without a catch, so a non-numeric value throws to the caller, while
        /// null converts to 0.
        /// </summary>
        public static bool ClearGuestCard(string hotelNo)
        {
            bool result = true;
            byte[] CardID = new byte[128];
            int hno;
            int eg;
            hno = Convert.ToInt32(hotelNo);

            // Only eg decides the result. The buzzer sounds with type 1 after a 200 ms pause
            // whether or not the erase succeeded.
            eg = CardErasevy(port, hno, CardID);
            System.Threading.Thread.Sleep(200);
            Buzzervy(port, 1);

            if (eg == 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
    }
}
