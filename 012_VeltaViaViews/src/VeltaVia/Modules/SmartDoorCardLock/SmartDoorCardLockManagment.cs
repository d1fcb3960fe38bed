/*
 * Routes card-lock operations (port setup, reading, writing, erasing and closing) to the SDK of
 * whichever lock type is held in the static CurrentDoorCardLockType. Each public method switches
 * on that field at call time, so changing it redirects every later call. Failures are turned into
 * a false or null result: exceptions are caught, and for reading and writing they are logged.
 * Several branches read the hotel code from the system parameter settings and pass it on as a key
 * or code, and int.TryParse turns an unparsable setting into 0. A static counter shared by all
 * calls supplies a rolling serial number for cards written by one lock type.
 */
#region Using

using System;
using System.Text;

using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.SmartDoorCardLock.SDK;
using ElmeVia.Modules.ParameterSetting;

#endregion

namespace VeltaVia.Modules.SmartDoorCardLock
{
    public class SmartDoorCardLockManagment
    {
        #region Property
        /// <summary>
        /// Rolling card serial, shared across all writes for the process; it starts at 1 and is
        /// wrapped back to 0 once it passes 63, so the values handed out stay in 0..63.
        /// </summary>
        private static int CardFunc = 1;
        public static DoorCardLockType CurrentDoorCardLockType = DoorCardLockType.ProUSBLock;
        #endregion

        #region Func

        /// <summary>
        /// 初始化串口-VQS/天门等自定义通讯功能
        /// </summary>
        /// <param name="port"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitPort(int port)
        {
            // Only two lock types take a serial port number; for every other type the port
            // argument is ignored.
            if (CurrentDoorCardLockType == DoorCardLockType.TemicRFLock)
            {
                RFTemicDoorLockSDK.SetComPort(port);

            }
            else if (CurrentDoorCardLockType == DoorCardLockType.VKYMRFLock)
            {
                VKYMRFSDK.InitPort(port);
            }
        }

        /// <summary>
        /// 初始化USB端口
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool InitUSPort()
        {
            bool result = false;
            try
            {
                // Success is judged per SDK: some branches accept a true result, others a return
                // code of 0. CustomLock and V69Lock open nothing and return false, and any
                // exception also leaves false.
                switch (CurrentDoorCardLockType)
                {
                    case DoorCardLockType.ProUSBLock:              //合众
                        result = ProRFLTool.openDevice();
                        break;
                    case DoorCardLockType.CustomLock:              //自定义（请参考Guests客户端和写卡器通讯，SDK略）
                        break;
                    case DoorCardLockType.TPLock:                  //天门
                        result = TPLockSDK.InitLockConfig() == 0;
                        break;
                    case DoorCardLockType.TemicRFLock:
                        result = RFTemicDoorLockSDK.InitConmPort(0) == 0;
                        break;
                    case DoorCardLockType.V69Lock:
                        break;
                    case DoorCardLockType.VKYMRFLock:
                        result = VKYMRFSDK.InitBuzzDevice() == 0;
                        break;
                }
            }
            catch
            {

            }
            return result;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CloseUSPort()
        {
            bool result = false;
            try
            {
                switch (CurrentDoorCardLockType)
                {
                    case DoorCardLockType.TemicRFLock:
                        result = RFTemicDoorLockSDK.CloseComPort() == 0;
                        break;
                    case DoorCardLockType.TPLock:
                        // For TPLock, closing is done by calling ClearCard, and 0 counts as
                        // success here, while EraseDoorCardLock treats 1 from the same call as
                        // success.
                        result = TPLockSDK.ClearCard() == 0;
                        break;
                    default:
                        // Lock types with nothing to release report success.
                        result = true;
                        break;
                }

            }
            catch
            {

            }

            return result;
        }



        /// <summary>
        /// 读门卡
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DoorCardContentModel ReadCard(out string msg, string hotelNo = "")
        {
            msg = ""; DoorCardContentModel result = null;
            try
            {
                // Returns null for CustomLock, for VKYMRFLock (no branch) and on any exception.
                // msg is only filled by the ProUSBLock branch and is otherwise "".
                switch (CurrentDoorCardLockType)
                {
                    case DoorCardLockType.ProUSBLock:          //合众
                        result = ProRFLTool.GetGuestDoorCardInfo(out msg);
                        break;
                    case DoorCardLockType.CustomLock:          //自定义（请参考Guests客户端和写卡器通讯，暂未实现SDK）
                        break;
                    case DoorCardLockType.TemicRFLock:          //默凯
                        int.TryParse(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code), out int defaultKeyA);
                        result = RFTemicDoorLockSDK.ReadCardInnerInfo(defaultKeyA);
                        break;
                    case DoorCardLockType.TPLock:             //天门
                        // TPLock takes the hotel number from the argument, not from settings; the
                        // default "" parses to 0.
                        int.TryParse(hotelNo, out int HotelNoInt);
                        result = TPLockSDK.ReadCardInnerInfo(HotelNoInt);
                        break;
                    case DoorCardLockType.V69Lock:             //V69
                        int.TryParse(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code), out int hotel_code);
                        result = V69LockSDK.GetGuesrCard(hotel_code.ToString());
                        break;
                }

            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteInfoLog(typeof(SmartDoorCardLockManagment), "异常:" + ex.Message);
            }
            return result;
        }


        /// <summary>
        /// 写门卡
        /// </summary>
        /// <param name="hotelNo">酒店编码</param>
        /// <param name="lockNo">锁bianhao</param>
        /// <param name="checkoutTime">超出时间</param>    
        /// <param name="antilock">反锁</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool WriteDoorCardLoak(string hotelNo, string lockNo, DateTime checkoutTime, bool antilock)
        {
            bool result = false;

            try
            {
                // Only ProUSBLock uses hotelNo; the other branches either read the hotel code from
                // settings or, for TPLock, pass "" in its place.
                switch (CurrentDoorCardLockType)
                {
                    case DoorCardLockType.ProUSBLock:
                        result = ProRFLTool.MarkGuestDoorCard(hotelNo, lockNo, checkoutTime, antilock);
                        break;
                    case DoorCardLockType.TemicRFLock:
                        // Wrap check runs before use, so a counter of 64 is reset to 0 and 0 is
                        // written; the increment after the write moves it on for the next card.
                        if (CardFunc > 63)
                        {
                            CardFunc = 0;
                        }
                        int lsh = CardFunc;
                        // The remaining stay is turned into a unit code and a whole count of that
                        // unit. For example, 1200 days gives unit 3 with the count capped at 3;
                        // 800 days gives 800/365 = 2; 45 days gives unit 2 with 45/30 = 1; 2.5
                        // days gives unit 1 with 2; 5.7 hours gives unit 0 with 5. A checkout time
                        // already past gives unit 0 with a zero or negative hour count.
                        TimeSpan ts = checkoutTime - DateTime.Now;
                        int timeUt = 1; int timeLength = 0; int dateHour = 11; int.TryParse(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code), out int defaultKeyA);
                        if (ts.TotalDays >= 365)
                        {
                            timeUt = 3;
                            timeLength = (ts.TotalDays / 365 > 3) ? 3 : (int)ts.TotalDays / 365;
                        }
                        else if (ts.TotalDays >= 30)
                        {
                            timeUt = 2;
                            timeLength = (int)ts.TotalDays / 30;
                        }
                        else if (ts.TotalDays >= 1)
                        {
                            timeUt = 1;
                            timeLength = (int)ts.TotalDays;
                        }
                        else
                        {
                            timeUt = 0;
                            timeLength = (int)ts.TotalHours;
                        }
                        // The checkout hour is clamped to 11..18: hour 9 becomes 11, hour 20
                        // becomes 18, and hour 14 is kept.
                        dateHour = checkoutTime.Hour;
                        if (dateHour >= 18)
                        {
                            dateHour = 18;
                        }
                        else if (dateHour <= 11)
                        {
                            dateHour = 11;
                        }
                        result = RFTemicDoorLockSDK.WriteLockCard(lockNo, lsh, timeUt, timeLength, defaultKeyA, dateHour,antilock);
                        // The counter advances even when the write fails, so the serial number is
                        // used up either way.
                        CardFunc++;
                        break;
                    case DoorCardLockType.TPLock:
                        int rt = TPLockSDK.WriteLockCard("", lockNo, checkoutTime, antilock);
                        // For TPLock only a return value of 1 counts as a written card.
                        if (rt == 1)
                        {
                            result = true;
                        }
                        break;
                    case DoorCardLockType.V69Lock:
                        int.TryParse(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code), out int hotel_code);
                        // Checkout is encoded as eight date digits followed by the two-digit
                        // 24-hour hour, e.g. a 2 p.m. checkout ends in "14".
                        string DateCode = checkoutTime.ToString("yyyyMMdd") + checkoutTime.ToString("HH");
                        string offset = "";
                        int isLock = 0;
                        // The deadlock flag is passed to the SDK as 1 or 0.
                        if (antilock)
                        {
                            isLock = 1;
                        }
                        result = V69LockSDK.MakeGuestCard(lockNo, DateCode, hotel_code.ToString(), offset, "", isLock);
                        break;
                    case DoorCardLockType.VKYMRFLock:
                        // The value named room_id is the hotel code from settings, not a room
                        // number; it becomes "0" if the setting does not parse.
                        int.TryParse(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code), out int room_id);
                        string timestamp = checkoutTime.ToString("yyyyMMdd") + checkoutTime.ToString("HH");
                        string offset1 = "";
                        int isLock1 = 0;
                        if (antilock)
                        {
                            isLock1 = 1;
                        }
                        result = VKYMRFSDK.MakeGuestCard(lockNo, timestamp, room_id.ToString(), offset1, "", isLock1);
                        break;
                    case DoorCardLockType.CustomLock:
                        break;
                }

            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteInfoLog(typeof(SmartDoorCardLockManagment), "异常:" + ex.Message);
            }

            return result;
        }


        /// <summary>
        /// 清除门锁
        /// </summary>
        /// <param name="hotelNo"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool EraseDoorCardLock(string hotelNo)
        {
            bool result = false;
            try
            {
                switch (CurrentDoorCardLockType)
                {
                    case DoorCardLockType.ProUSBLock:
                        // The card's identifier is read into CardIC first and then used to scrap
                        // the card, so the returned result is that of ScrapLockCard alone. A
                        // non-numeric hotelNo makes Convert.ToInt32 throw, and the catch below
                        // turns that into false.
                        StringBuilder CardIC = new StringBuilder("");
                        result = ProRFLTool.ReadCardInfo(CardIC);
                        result = ProRFLTool.ScrapLockCard(Convert.ToInt32(hotelNo), CardIC);
                        break;
                    case DoorCardLockType.TemicRFLock:
                        int.TryParse(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code), out int defaultKeyA);
                        result = RFTemicDoorLockSDK.ClearDoorCard(defaultKeyA);
                        break;
                    case DoorCardLockType.TPLock:
                        int rt = TPLockSDK.ClearCard();
                        // As in writing, TPLock reports a cleared card with 1.
                        if (rt == 1)
                        {
                            result = true;
                        }
                        break;
                    case DoorCardLockType.V69Lock:
                        int.TryParse(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code), out int hotel_code);
                        result = V69LockSDK.ClearGuestCard(hotel_code.ToString());
                        break;
                    case DoorCardLockType.VKYMRFLock:
                        int.TryParse(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code), out int room_id);
                        result = VKYMRFSDK.ClearGuestCard(room_id.ToString());
                        break;
                    case DoorCardLockType.CustomLock:
                        break;
                }

            }
            catch
            {

            }

            return result;
        }
        #endregion
    }
}
