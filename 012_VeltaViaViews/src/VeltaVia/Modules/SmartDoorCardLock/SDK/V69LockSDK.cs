/*
 * Drives the V9RF.dll card encoder through P/Invoke, with static helpers that write a guest card,
 * read one back into a DoorCardContentModel and erase one. Each helper converts the hotel number
 * string to the integer the native calls take and treats a return of 0 as success. Writing and
 * erasing pause for 400 ms after the native call and sound the buzzer on success. The static
 * cardeStr buffer is shared state: GetGuesrCard passes it to the native read, and the other two
 * helpers read bytes from it afterwards.
 */
using System;
using System.Runtime.InteropServices;
using QuaviNex.Log;

namespace VeltaVia.Modules.SmartDoorCardLock.SDK
{
    /// <summary>
    /// V69的锁的SDK
    /// </summary>
    public class V69LockSDK
    {
        /// <summary>
        /// Static, so it persists for the whole process and holds whatever the last GetGuesrCard
        /// call wrote into it.
        /// </summary>
        private static byte[] cardeStr= new byte[128];
        [DllImport(@"Resources\SmartDoorLock\V9RF.dll")]
        public static extern Int32 Buzzer(Int32 sc);

        [DllImport(@"Resources\SmartDoorLock\V9RF.dll")]
        public static extern Int32 GetDLLVersionA(Byte[] aType);

        [DllImport(@"Resources\SmartDoorLock\V9RF.dll")]
        public static extern Int32 Getcoid(Byte[] dlscoid);

        [DllImport(@"Resources\SmartDoorLock\V9RF.dll")]
        public static extern Int32 ReadCard(Byte[] carddata);

        [DllImport(@"Resources\SmartDoorLock\V9RF.dll")]
        public static extern Int32 CardEraseA(Int32 coid, Byte[] carddata);

        [DllImport(@"Resources\SmartDoorLock\V9RF.dll")]
        public static extern Int32 WriteGuestCardA(Int32 dlscoid, Byte cardno, Byte dai, Byte llock,
                                                    char[] EDate, char[] RoomNo, Byte[] cardhexstr);

        [DllImport(@"Resources\SmartDoorLock\V9RF.dll")]
        public static extern Int32 GetGuestCardinfoA(Int32 dlscoid, Byte[] carddata, Byte[] lockno);

        public static bool MakeGuestCard(string lockNo,string leaveTime,string hotelNo,string cardNo,string cardTip,int ReLock)
        {
            bool rtbool = false;
            int i, j, errB;

            Byte ch, dai, rlock;
            string data1ch = "";
            string sLock , sdate ;

            Byte[] b1 = new Byte[128];
            char[] tempch = new char[6];
            char[] testch = new char[10];
            sLock = lockNo;
            // The lock number must be exactly 6 characters; any other length returns false before
            // any native call.
            if (sLock.Length != 6)
            {
                return rtbool;
            }
            i = 0;
            for (; i < 6; i++)
                tempch[i] = Convert.ToChar(sLock.Substring(i, 1));
            
            // Only the first 10 characters of leaveTime are sent. A 12-character string loses its
            // last 2, and a shorter one makes Substring throw ArgumentOutOfRangeException.
            sdate = leaveTime;
            i = 0;
            for (; i < 10; i++)
                testch[i] = Convert.ToChar(sdate.Substring(i, 1));

            // Non-numeric text makes these conversions throw FormatException. ToByte also throws
            // OverflowException outside 0 to 255, so cardNo "256" fails here. A null string
            // converts to 0.
            j = Convert.ToInt32(hotelNo);
            ch = Convert.ToByte(cardNo);
            dai = Convert.ToByte(cardTip);
           

            if (ReLock == 1)
            {
                rlock = 1;
            }
            else
            {
                rlock = 0;
            }
            //锁号
            errB = (int)WriteGuestCardA(j, ch, dai, rlock, testch, tempch, b1);

            // The pause runs on both outcomes, so every call blocks the calling thread for at
            // least 400 ms.
            System.Threading.Thread.Sleep(400);
            if (errB == 0)
            {
                Buzzer(50);
                i = 0;
                for (; i < 32; i++)
                {
                    data1ch += ((char)cardeStr[i]).ToString();
                }
                rtbool = true;
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "hotelNo:" + hotelNo + "--返回值：" + errB.ToString());
            }
            else
            {
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "hotelNo:" + hotelNo + "--返回值：" + errB.ToString());
                rtbool = false;
            }



            return rtbool;
        }

        public static DoorCardContentModel GetGuesrCard(string hotelNo)
        {
            // Returned on every outcome: Message carries the result text, and the card fields are
            // filled only when the read returns 0.
            DoorCardContentModel entity = new DoorCardContentModel();
            Byte[] b = new Byte[50];
            int j, rtpm;
            string lockno = "";
            string lockname = "";
            string date1 = "";
            string date2 = "";
            string CardStatus = "";
            string CardSnr = "";

            j = Convert.ToInt32(hotelNo);

            LogHelper.WriteInfoLog(typeof(V69LockSDK), "HotelNo:" + j.ToString());
            
            rtpm = GetGuestCardinfoA(j, cardeStr, b);
            int i = 0;
            // This is logged before the return code is checked, so it shows cardeStr's first 40
            // bytes even after a failed read. Each byte is cast straight to a char, so a zero byte
            // becomes '\0' inside the string.
            for (; i < 40; i++) lockname += ((char)cardeStr[i]).ToString();
            LogHelper.WriteInfoLog(typeof(V69LockSDK), "LockName:" + lockname);

            if (rtpm == 0)
            {

                // Layout of b as read here: bytes 0-5 hold the lock number, 6-17 the first date,
                // 18-29 the second date, 30 the status and 32-39 the card serial; byte 31 is
                // skipped.
                i = 0;
                for (; i < 6; i++) lockno += ((char)b[i]).ToString();
                i = 6;
                for (; i < 18; i++) date1 += ((char)b[i]).ToString();
                i = 18;
                for (; i < 30; i++) date2 += ((char)b[i]).ToString();
                i = 32;
                for (; i < 40; i++) CardSnr += ((char)b[i]).ToString();
                CardStatus += ((char)b[30]).ToString();
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "CardSnr:" + CardSnr + "------lockno:" + lockno + "------date1:" + date1 + "------date122:" + date2 + "------CardStatus:" + CardStatus);
                entity.CardNo = CardSnr;
                entity.LockNo = lockno;
                entity.OutTimeStr = date2;
                // Only the status character '1' sets ReLock to 1.
                if (CardStatus == "1")
                {
                    entity.ReLock = 1;
                }
                else
                {
                    entity.ReLock = 0;

                }
                int StartTime = 0;
                // date1 has 12 characters, so a value above int.MaxValue, such as 300000000000,
                // fails TryParse and leaves StartTime at 0, as non-digit text does.
                int.TryParse(date1, out StartTime);
                entity.StartTime = StartTime;
                entity.Message = "读卡成功";

            }
            else if (rtpm == 1)
            {
                // Codes 1, -2, -3 and -4 each get their own message with the code embedded; any
                // other non-zero code gets the generic failure message.
                entity.Message ="标志再写入后1--" + rtpm.ToString();
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "hotelNo:" + hotelNo + "--返回值：" + rtpm.ToString());

            }
            else if (rtpm == -2)
            {
                entity.Message ="标志再写入后2--" + rtpm.ToString();
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "hotelNo:" + hotelNo + "--返回值：" + rtpm.ToString());
            }
            else if (rtpm == -3)
            {
                entity.Message = "标志再写入后3--" + rtpm.ToString();
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "hotelNo:" + hotelNo + "--返回值：" + rtpm.ToString());
            }
            else if (rtpm == -4)
            {
                entity.Message ="标志再写入后4--" + rtpm.ToString();
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "hotelNo:" + hotelNo + "--返回值：" + rtpm.ToString());
            }
            else
            {
                entity.Message = "读卡失败--" + rtpm.ToString();
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "hotelNo:" + hotelNo + "--返回值：" + rtpm.ToString());
            }



            return entity;

        }

        /// <summary>
        /// 清除门锁卡
        /// </summary>
        /// <param name="hotelNo"></param>
        /// <returns></returns>
        public static bool ClearGuestCard(string hotelNo)
        {
            bool rtbool = false;
            int i, errB;
            string data1ch = "";
            Byte[] b = new Byte[128];
            // i holds the hotel code for CardEraseA and is then reused as the loop counter.
            i = Convert.ToInt32(hotelNo);
            errB = (int)CardEraseA(i, b);
            System.Threading.Thread.Sleep(400);
            // On success the buzzer sounds and true is returned without logging; failures are
            // logged and return false.
            if (errB == 0)
            {
                Buzzer(50);
                i = 0;
                for (; i < 38; i++)
                    data1ch += ((char)cardeStr[i]).ToString();
                rtbool = true;
            }
            else
            {
                LogHelper.WriteInfoLog(typeof(V69LockSDK), "hotelNo:" + hotelNo + "--返回值：" + errB.ToString());
                rtbool = false;
            }


            return rtbool;
        }
    }
}
