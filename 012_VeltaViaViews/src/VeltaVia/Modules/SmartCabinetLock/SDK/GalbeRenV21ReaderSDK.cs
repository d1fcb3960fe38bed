/*
 * Drives a card reader through the native CardInterface_CabinetAndDoorDLL32.dll.
 * InitLockReaderDevice opens the device with CabinetAndDoor_OpenUsbDevice and, only if that
 * succeeds, hands the XML configuration file next to the assembly to the library. The other static
 * methods then read, bind or erase guest hand cards. Each native status is masked with 0xFF, and 0
 * counts as success. Card numbers come back in blocks allocated with Marshal.AllocHGlobal and
 * become decimal strings made from their first 32-bit int. ReadHandCardNo is the shared read step
 * whose result WriteGuestHandCardEx and CleanGuestHandCard return. Only those two methods and
 * loadConfigFile catch and swallow exceptions.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using QuaviNex.Log;

namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    /// <summary>
    /// All members are static, so the two flags are shared by the whole process. No card method
    /// checks them, so opening the device through InitLockReaderDevice first is left to the caller.
    /// </summary>
    public class GalbeRenV21ReaderSDK
    {
        /// <summary>
        /// configLoaded and HaeInitSuccess are set to true together, and only in loadConfigFile
        /// when the native LoadConfig returns 0. Nothing in this class sets them back to false.
        /// </summary>
        private static bool configLoaded = false;
        private static bool HaeInitSuccess = false;

        #region dll文件声明

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_GetDllVersion(char* version, unsigned int eLen);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_GetDLLVersion", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_GetDLLVersion(StringBuilder version, UInt64 eLen);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_OpenUsbDevice();
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_OpenUsbDevice", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_OpenUsbDevice();

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_LoadConfig(const char* cConfig);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_LoadConfig", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_LoadConfig(string cConfig);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_GetEnumUsbDevice();
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_GetEnumUsbDevice", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_GetEnumUsbDevice();

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_GetEnumUsbDeviceName(uint32_t value, char* devname, unsigned int eLen);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_GetEnumUsbDeviceName", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_GetEnumUsbDeviceName(uint value, IntPtr devname, StringBuilder eDevName, UInt64 eLen);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_ReadCardEx(uint8_t* cCardNo, uint8_t* cAppCode, unsigned int eAppLen);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_ReadCardEx", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_ReadCardEx(IntPtr CardNo, IntPtr AppCode, UInt64 eAppLen);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_CloseUsbDevice();
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_CloseUsbDevice", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_CloseUsbDevice();

        /// <summary>
        /// Reads guest data from a card. Raw pointers are passed for the card number, the start and
        /// end times, the timeout time and extra data, and each StringBuilder output is paired with
        /// a length argument.
        /// </summary>
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_Cabinet_GetGuestInfo", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_Cabinet_GetGuestInfo(IntPtr CardNo, UInt64 eLen, IntPtr CtrlStartTime, IntPtr CtrlEndTime, IntPtr TimeOutDeadTime, IntPtr ExtraData, StringBuilder StrCtrlStartTime, long StrCtrlStartTimeLen, StringBuilder StrCtrlEndTime, long StrCtrlEndTimeLen, StringBuilder StrTimeOutDeadTime, long StrTimeOutDeadTimeLen);

        /// <summary>
        /// Like the cabinet import above, but for the door side. It returns room id, end time,
        /// timeout time and extra data both through raw pointers and through StringBuilder outputs,
        /// each paired with a length argument.
        /// </summary>
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_Door_GetGuestRoomIDAndETime", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_Door_GetGuestRoomIDAndETime(IntPtr CardNo, UInt64 eLen, IntPtr RoomID, IntPtr CtrlEndTime, IntPtr TimeOutDeadTime, StringBuilder StrRoomID, long StrRoomIDLen, StringBuilder StrCtrlEndTime, long StrCtrlEndTimeLen, StringBuilder StrTimeOutDeadTime, long StrTimeOutDeadTimeLen, StringBuilder StrExtraData, long StrExtraDataLen);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_Cabinet_GetCardType(uint8_t* CardNo, unsigned int eLen, uint8_t* CardType);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_Cabinet_GetCardType", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_Cabinet_GetCardType(IntPtr CardNo, UInt64 eLen, IntPtr CardType);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_Door_GetCardType(uint8_t* CardNo, unsigned int eLen, uint8_t* CardType);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_Door_GetCardType", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_Door_GetCardType(IntPtr CardNo, UInt64 eLen, IntPtr CardType);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_WriteGuestCardEx(uint64_t ctrlStartTime, uint64_t ctrlEndTime, const char* timeOutDeadTime, const char* name, const char* phoneCode, const char* idCardNo, uint8_t* privilege, uint32_t* otherData , const char* deposit, const char* consume , uint64_t checkInTime, uint64_t authMode, uint64_t appType, uint64_t vipLevel, uint64_t enableFlag);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_WriteGuestCardEx", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_WriteGuestCardEx(UInt64 ctrlStartTime, UInt64 ctrlEndTime, string timeOutDeadTime, string name, string phoneCode, string idCardNo, IntPtr privilege, IntPtr otherData, string deposit, string consume, UInt64 checkInTime, UInt64 authMode, UInt64 appType, UInt64 vipLevel, UInt64 enableFlag);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_WriteGuestCard_BindCard(uint64_t authMode, const char* time1, const char* time2, uint8_t* cAppCode, uint32_t* value, const char* issueTime, const char* expireTime, uint64_t month ,uint64_t week ,uint64_t day ,uint64_t validate, uint64_t counts);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_WriteGuestCard_BindCard", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_WriteGuestCard_BindCard(UInt64 authMode, string time1, string time2, IntPtr cAppCode, IntPtr value, string issueTime, string expireTime, UInt64 month, UInt64 week, UInt64 day, UInt64 validate, UInt64 counts);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_GuestCardEraseEx(uint8_t* cCardNo );
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_GuestCardEraseEx", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_GuestCardEraseEx(IntPtr cCardNo);

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_IsNoCard();
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_IsNoCard", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_IsNoCard();

        //ESC_API uint8_t CABINETANDDOOR_DLL_FUNCTION CabinetAndDoor_Buzzer(uint64_t value);
        [DllImport("CardInterface_CabinetAndDoorDLL32.dll", EntryPoint = "CabinetAndDoor_Buzzer", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern long CabinetAndDoor_Buzzer(UInt64 value);
        #endregion
        //初始化读卡器设备
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static long InitLockReaderDevice()
        {
            // Only the low byte of the 64-bit return is kept, matching the uint8_t status in the
            // native prototype. Higher bits are ignored, so a raw return of 0x100 masks to 0 and
            // counts as success.
            long result = CabinetAndDoor_OpenUsbDevice() & 0xFF;
            if (result == 0)
            {
                // The configuration is sent only after the device opened. On a nonzero open status
                // loadConfigFile is skipped and both flags keep their earlier values.
                loadConfigFile();
            }
            return result;
        }

        /// <summary>
        /// Its result comes from ReadHandCardNo: the number of the card on the reader, or an empty
        /// string when no card is read or any exception is thrown inside the try block.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string WriteGuestHandCardEx(string strCtrlEndTimeFormat)
        {
            string CardID = "";

            try
            {
                int size = 2;
                // Two ints make an 8-byte unmanaged block (2 × sizeof(int) = 8).
                int totalByteSize = (sizeof(int) * size);
                int[] totalBytes = new int[size];
                IntPtr unmanagedArray = Marshal.AllocHGlobal(totalByteSize);

                string CtrlStartTime;
                string CtrlEndTime;
                int CtrlStartTimeLen;
                int CtrlEndTimeLen;
                int TimeOutDeadTimeLen;
                int otherDataLen = 1;
                ulong enaAppType = 1;
                ulong enaVIPType = 0;
                // Start is the current local time and end is exactly two days later, both as
                // year-month-day hour:minute:second on a 24-hour clock.
                CtrlStartTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                CtrlEndTime = DateTime.Now.AddDays(2).ToString("yyyy-MM-dd HH:mm:ss");
                CtrlStartTimeLen = 1;
                CtrlEndTimeLen = 1;
                TimeOutDeadTimeLen = 1;
                enaAppType = 1;
                enaVIPType = 0;
                string hsCardId = ReadHandCardNo();

                // No card, or a failed read, gives an empty id, which is returned before anything
                // else is built.
                if (string.IsNullOrEmpty(hsCardId))
                {
                    return CardID;
                }
                // Prefixes "20" to the card number, so card number 305419896 gives "20305419896".
                string addTimeOutDeadTime = @"20" + hsCardId;
                long result = 0;

                if (result == 0)
                {
                    CardID = hsCardId;
                }
                else
                {
                    return CardID;
                }
                Marshal.Copy(unmanagedArray, totalBytes, 0, size);


            }
            catch
            {
            }
            // Holds the card number when a card was read, or "" when no card was read or the catch
            // swallowed an exception.
            return CardID;
        }


        /// <summary>
        /// Binds a card through CabinetAndDoor_WriteGuestCard_BindCard. It returns the first 32-bit
        /// int of the value block as a decimal string, or "" on a nonzero status. There is no
        /// try/catch, so allocation or DLL-load exceptions reach the caller.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string WriteGuestHandCard(string strCtrlEndTimeFormat)
        {
            string CardID = "";
            int size = 2;
            int totalByteSize = (sizeof(int) * size);
            int[] totalBytes = new int[size];
            IntPtr unmanagedArray = Marshal.AllocHGlobal(totalByteSize);
            // Both 8-byte blocks go to the native call: unmanagedArray as cAppCode and
            // unmanagedArray1 as value, whose first int becomes the card id.
            IntPtr unmanagedArray1 = Marshal.AllocHGlobal(totalByteSize);

            string CtrlStartTime;
            string CtrlEndTime;
            int CtrlStartTimeLen;
            int CtrlEndTimeLen;
            int TimeOutDeadTimeLen;
            int otherDataLen = 1;
            ulong enaVIPType = 0;
            CtrlStartTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            CtrlEndTime = DateTime.Now.AddDays(2).ToString("yyyy-MM-dd HH:mm:ss");
            CtrlStartTimeLen = 1;
            CtrlEndTimeLen = 1;
            TimeOutDeadTimeLen = 1;
            enaVIPType = 0;
            // Arguments follow the prototype order. enaVIPType (0) is authMode, time1 and time2
            // are empty strings, and CtrlStartTime and CtrlEndTime are issueTime and expireTime.
            // The five values of 1 fill month, week, day, validate and counts.
            long result = CabinetAndDoor_WriteGuestCard_BindCard(enaVIPType, "", "", unmanagedArray, unmanagedArray1, CtrlStartTime, CtrlEndTime, (uint)CtrlStartTimeLen, (uint)CtrlEndTimeLen, (uint)TimeOutDeadTimeLen, (uint)CtrlStartTimeLen, (uint)otherDataLen) & 0xFF;
            if (result == 0)
            {
                // The int is read in machine byte order, so on x86 the bytes 78 56 34 12 give
                // 305419896.
                Marshal.Copy(unmanagedArray1, totalBytes, 0, size);
                CardID = totalBytes[0].ToString();
            }
            else
            {
            }
            return CardID;
        }

        /// <summary>
        /// Erases the card through CabinetAndDoor_GuestCardEraseEx and then reads the card again.
        /// The returned id is whatever ReadHandCardNo reports after the erase. A nonzero erase
        /// status, or an exception, gives "".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string CleanGuestHandCard()
        {
            string CardID = "";
            try
            {
                int totalByteSize = (sizeof(int) * 2);
                int[] totalBytes = new int[2];
                IntPtr unmanagedArray = Marshal.AllocHGlobal(totalByteSize);

                long result = CabinetAndDoor_GuestCardEraseEx(unmanagedArray) & 0xFF;

                if (result == 0)
                {
                    CardID = ReadHandCardNo();
                }
                else
                {
                }
            }
            catch
            {
            }
            return CardID;
        }

        /// <summary>
        /// Calls CabinetAndDoor_ReadCardEx with the 8-byte block as CardNo and the 512-byte block
        /// as AppCode. It passes 512 as eAppLen to match that block's allocated size.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ReadCarbinNo()
        {
            string CardID = "";
            int totalByteSize = (sizeof(int) * 2);
            int[] totalBytes = new int[2];
            IntPtr unmanagedArra1 = Marshal.AllocHGlobal(512);


            IntPtr unmanagedArray = Marshal.AllocHGlobal(totalByteSize);
            long result = CabinetAndDoor_ReadCardEx(unmanagedArray, unmanagedArra1, 512) & 0xFF;
            if (result != 0)
            {
                CardID = "";
                return CardID;
            }
            return CardID;
        }

        /// <summary>
        /// Checks for a card with CabinetAndDoor_IsNoCard, where 0 means no card, then reads the
        /// card number into an 8-byte block. It returns the first int of that block in decimal, or
        /// "" on a nonzero read status. WriteGuestHandCardEx and CleanGuestHandCard depend on this
        /// result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ReadHandCardNo()
        {
            //检查是否有卡
            long ret = CabinetAndDoor_IsNoCard() & 0xFF;
            //如果无卡则退出
            if (ret == 0)
            {
                return "";
            }
            string CardID = "";
            int totalByteSize = (sizeof(int) * 2);
            int[] totalBytes = new int[2];
            // 512 bytes for the app code, with 512 passed as its length; the eight-byte block
            // receives the card number. Both are freed after the read.
            IntPtr unmanagedArray = Marshal.AllocHGlobal(512);
            IntPtr unmanagedArray1 = Marshal.AllocHGlobal(totalByteSize);

            long result = CabinetAndDoor_ReadCardEx(unmanagedArray1, unmanagedArray, 512) & 0xFF;

            if (result == 0)
            {
                // Both ints are copied, but only totalBytes[0] forms the id, so only the first
                // four bytes of the card number affect the returned string.
                Marshal.Copy(unmanagedArray1, totalBytes, 0, 2);
                CardID = totalBytes[0].ToString();
            }
            else
            {
            }
            Marshal.FreeHGlobal(unmanagedArray);
            Marshal.FreeHGlobal(unmanagedArray1);
            return CardID;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 蜂鸣
        /// </summary>
        public static void BeepReader()
        {
            // Passes 1 as the buzzer value. Being void, the method gives its caller no status.
            long result = CabinetAndDoor_Buzzer(1);
        }



        /// <summary>
        /// Loads CardInterface_cabinetdoor.xml from the assembly's folder and passes its text to
        /// CabinetAndDoor_LoadConfig. Every failure, from a missing file to a bad path, is
        /// swallowed, so the only sign of success is the two flags.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        //加载配置文件
        public static void loadConfigFile()
        {
            try
            {
                string strDirFullName = Assembly.GetExecutingAssembly().Location;
                // Cutting at the last backslash keeps the folder, so C:\App\Main.dll becomes
                // C:\App. A path with no backslash gives index -1, Substring then throws, and the
                // catch swallows the exception.
                int index = strDirFullName.LastIndexOf('\\');
                strDirFullName = strDirFullName.Substring(0, index);
                strDirFullName += @"\CardInterface_cabinetdoor.xml";
                Stream s1 = File.OpenRead(strDirFullName);
                // The array is one byte larger than the file and that byte stays 0. When Read
                // fills the first 100 bytes of a 100-byte ASCII file, the decoded text is 101
                // characters ending in '\0'.
                byte[] strbyte = new byte[s1.Length + 1];
                s1.Read(strbyte, 0, (int)s1.Length);
                string strFileText = Encoding.UTF8.GetString(strbyte);
                // The XML text itself is passed, not its path, marshalled as an ANSI string
                // because of CharSet.Ansi.
                long ret = CabinetAndDoor_LoadConfig(strFileText) & 0xFF;
                // Only a 0 status sets the flags; a nonzero status leaves them as they were.
                if (ret == 0)
                {
                    configLoaded = true;
                    HaeInitSuccess = true;
                }
            }
            catch
            {

            }
        }

    }
}
