/*
 * Calls the native LockSDK.dll card encoder through P/Invoke and adds static helpers that
 * configure the encoder, write a guest card, read a card back and cancel a card. Each helper
 * allocates its own StringBuilder buffers and makes one native call, so no state is kept between
 * calls. Most helpers log the native return code through LogHelper. InitLockConfig sends a fixed
 * lock type to TP_Configuration; no helper here calls it, so the order relative to the other
 * helpers is left to callers.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using QuaviNex.Log;

namespace VeltaVia.Modules.SmartDoorCardLock.SDK
{
    /// <summary>
    /// 泰鹏锁的开发接口
    /// </summary>
    public class TPLockSDK
    {

        /// <summary>
        ///  系统初始化配置
        /// </summary>
        /// <param name="LockType"></param>
        /// <returns></returns>
        [DllImport(@"LockSDK.dll")]
        public static extern int TP_Configuration(Int16 LockType);

        /// <summary>
        /// //制作住客卡函数
        /// </summary>
        /// <param name="card_snr">存放返回门锁序列号</param>
        /// <param name="room_no">门锁号</param>
        /// <param name="checkin_time">入住时间</param>
        /// <param name="checkout_time">离开时间</param>
        /// <param name="iflags">功能标志,必须包括LOCKINFO_FLAG_PARAM</param>
        /// <returns></returns>
        [DllImport(@"LockSDK.dll")]
        public static extern int TP_MakeGuestCardEx(StringBuilder card_snr, string room_no, string checkin_time, string checkout_time, Int16 iflags);

        /// <summary>
        /// 读住客卡信息
        /// </summary>
        /// <param name="card_snr"> 返回门锁卡序列号</param>
        /// <param name="room_no">门锁编号，未使用参数为非0值有效</param>
        /// <param name="checkin_time">入住时间，未使用参数为非0值有效</param>
        /// <param name="checkout_time">离开时间，未使用参数为非0值有效
        /// </param>
        /// <returns></returns>
        [DllImport(@"LockSDK.dll")]
        public static extern int TP_ReadGuestCard(StringBuilder card_snr, StringBuilder room_no, StringBuilder checkin_time, StringBuilder checkout_time);

        /// <summary>
        /// 读用户卡信息
        /// </summary>
        /// <param name="card_snr">返回门锁卡序列号</param>
        /// <param name="room_no">门锁编号，未使用参数为非0值有效</param>
        /// <param name="checkin_time">入住时间，未使用参数为非0值有效</param>
        /// <param name="checkout_time">离开时间，未使用参数为非0值有效</param>
        /// <param name="iflags">功能标志,返回卡包含哪些功能</param>
        /// <returns></returns>
        [DllImport(@"LockSDK.dll")]
        public static extern int TP_ReadGuestCardEx(StringBuilder card_snr, StringBuilder room_no, StringBuilder checkin_time, StringBuilder checkout_time, ref int iflags);

        /// <summary>
        /// 注销门锁卡
        /// </summary>
        /// <param name="card_snr">返回门锁卡序列号</param>
        /// <returns></returns>
        [DllImport(@"LockSDK.dll")]
        public static extern int TP_CancelCard(StringBuilder card_snr);

        /// <summary>
        /// 读门锁卡号
        /// </summary>
        /// <param name="card_snr">返回门锁卡序列号</param>
        /// <returns></returns>
        [DllImport(@"LockSDK.dll")]
        public static extern int TP_GetCardSnr(StringBuilder card_snr);

        #region 自定义函数
        /// <summary>
        /// 读取卡的内部信息
        /// </summary>
        /// <param name="p_nLockAP">卡面口令，没有就传0</param>
        /// <returns></returns>
        public static DoorCardContentModel ReadCardInnerInfo(int p_nLockAP)
        {
            // The model is returned even when the read fails, so a failed read yields default
            // property values and only the log records the return code.
            DoorCardContentModel entity = new DoorCardContentModel();
            // A StringBuilder's capacity sets the size of the buffer the marshaller hands the
            // native code for its output text, here 100 characters each.
            StringBuilder card_snr = new StringBuilder(100);
            StringBuilder room_no = new StringBuilder(100);
            StringBuilder checkin_time = new StringBuilder(100);
            StringBuilder checkout_time = new StringBuilder(100);
            string strValue = "";
            int iFlag = 0;
            // iFlag is passed by ref so the native call can return the card's function bits; it
            // starts at 0, so a value left untouched reads as no flags.
            int ret = TP_ReadGuestCardEx(card_snr, room_no, checkin_time, checkout_time, ref iFlag);

            // Only a return of 1 is treated as a successful read; any other value skips all
            // parsing and leaves the model empty.
            if (ret == 1)
            {
                strValue = Language.g_LoadString_Ex("The Card No is ") + card_snr.ToString() + "\r\n";
                strValue += Language.g_LoadString_Ex("The Lockno is ") + room_no.ToString() + "\r\n";
                strValue += Language.g_LoadString_Ex("The Checkintime is ") + checkin_time.ToString() + "\r\n";
                strValue += Language.g_LoadString_Ex("The Checkouttime is ") + checkout_time.ToString() + "\r\n";
                strValue += Language.g_LoadString_Ex("The Function flags is ") + "0x" + iFlag.ToString("x") + "\r\n";
                // Each bit is tested on its own. For example, iFlag 0x89 has bits 1, 8 and 128
                // set, so it gets the check-in card label and the deadbolt label, and it is not
                // flagged as lacking parameters.
                if ((iFlag & 1) != 0)
                    strValue += Language.g_LoadString_Ex("The type of card is 入住卡") + "\r\n";
                // Bit 8 is reported by its absence; WriteLockCard always sets this bit on the
                // cards it writes.
                if ((iFlag & 8) == 0) strValue += Language.g_LoadString_Ex(" No Parameter information") + "\r\n";
                if ((iFlag & 128) != 0)
                    strValue += Language.g_LoadString_Ex("Deadbolt") + "\r\n";


                // LockNo is assigned again from room_no below, so it ends up holding the lock
                // number read from the card.
                entity.HotelNo = "";
                entity.LockNo = "";
                entity.CardNo = card_snr.ToString();
                entity.OutTimeStr = checkout_time.ToString();
                // The check-in time read from the card is not copied into the model: StartTime is
                // fixed at 0 and only the checkout text is kept.
                entity.StartTime = 0;
                entity.LockNo = room_no.ToString();

            }
            LogHelper.WriteInfoLog(typeof(TPLockSDK), "住客卡".Replace("住客卡", "") +
                "_读卡号返回值:" + ret);
            return entity;
        }
        /// <summary>
        /// 读取门锁的卡号
        /// </summary>
        public static void ReadCardNo()
        {
            // Does the same native read and flag tests as ReadCardInnerInfo but returns nothing;
            // its only lasting effect is the log line with the return code.
            StringBuilder card_snr = new StringBuilder(100);
            StringBuilder room_no = new StringBuilder(100);
            StringBuilder checkin_time = new StringBuilder(100);
            StringBuilder checkout_time = new StringBuilder(100);
            string strValue = "";
            int iFlag = 0;
            int ret = TP_ReadGuestCardEx(card_snr, room_no, checkin_time, checkout_time, ref iFlag);

            if (ret == 1)
            {
                strValue = Language.g_LoadString_Ex("The Card No is ") + card_snr.ToString() + "\r\n";
                strValue += Language.g_LoadString_Ex("The Lockno is ") + room_no.ToString() + "\r\n";
                strValue += Language.g_LoadString_Ex("The Checkintime is ") + checkin_time.ToString() + "\r\n";
                strValue += Language.g_LoadString_Ex("The Checkouttime is ") + checkout_time.ToString() + "\r\n";
                strValue += Language.g_LoadString_Ex("The Function flags is ") + "0x" + iFlag.ToString("x") + "\r\n";
                if ((iFlag & 1) != 0)
                    strValue += Language.g_LoadString_Ex("The type of card is 入住卡") + "\r\n";
                if ((iFlag & 8) == 0) strValue += Language.g_LoadString_Ex(" No Parameter information") + "\r\n";
                if ((iFlag & 128) != 0)
                    strValue += Language.g_LoadString_Ex("Deadbolt") + "\r\n";
            }

            LogHelper.WriteInfoLog(typeof(TPLockSDK), "住客卡".Replace("住客卡", "") +
                "_读卡号返回值:" + ret);


        }

        /// <summary>
        /// 制作住客卡
        /// </summary>
        /// <param name="hotelNo">酒店编号</param>
        /// <param name="lockNo">门锁号</param>
        /// <param name="checkoutTime">离开时间</param>
        /// <param name="antilock">是否反锁</param>
        /// <returns>制卡返回值</returns>
        public static int WriteLockCard(string hotelNo, string lockNo, DateTime checkoutTime, bool antilock)
        {
            // Capacity 100 gives the native call room to write back the serial number of the card
            // it makes; the value is not returned to the caller.
            StringBuilder card_snr = new StringBuilder(100);

            string roomNo = lockNo;
            // Check-in is always the current local time. Both times use DateTime.ToString(), so
            // their text follows the current culture's date and time pattern.
            string in_time = DateTime.Now.ToString();
            string out_time = checkoutTime.ToString();
            Int16 flag = 0;

            // Worked example: antilock true gives 1 + 8 = 9, and false gives 0 + 8 = 8. The casts
            // keep the sum in the Int16 that the native signature takes.
            if (antilock)
            {
                flag = (Int16)(flag + 1);
            }
            flag = (Int16)(flag + 8);
            int ret = TP_MakeGuestCardEx(card_snr, roomNo, in_time, out_time, flag);
            // hotelNo appears only in this log line and is not passed to the native call.
            LogHelper.WriteInfoLog(typeof(TPLockSDK), "时间：-hotelNo:" + hotelNo + "--制卡号：" + lockNo + "------in_time:" + in_time + "--清钟时间--" + out_time +
                "--标志位--" + flag.ToString() + "--制卡返回值--" + ret.ToString());
            return ret;
        }


        /// <summary>
        /// 写退房卡
        /// </summary>
        /// <returns></returns>
        public static int ClearCard()
        {
            //写清钟卡
            StringBuilder cardId = new StringBuilder();
            // The native result is returned unchanged and is not logged.
            int ret = TP_CancelCard(cardId);
            return ret;
        }

        /// <summary>
        /// 系统初始化配置
        /// </summary>
        /// <returns></returns>
        public static int InitLockConfig()
        {
            // Lock type 4 is the only type this class configures; the native result code is logged
            // and returned for the caller to check.
            Int16 lockType = 4;
            int ret = TP_Configuration(lockType);
            LogHelper.WriteInfoLog(typeof(TPLockSDK), "TP_Configuration锁体类型" + lockType.ToString() + "当前初始化错误代码：" + ret.ToString());
            return ret;
        }
        #endregion

    }
}
