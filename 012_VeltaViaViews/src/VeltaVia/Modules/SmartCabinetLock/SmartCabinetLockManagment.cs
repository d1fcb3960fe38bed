/*
 * Routes smart cabinet-lock card operations to the vendor reader that the current lock type
 * selects, and runs the hand-tag release steps that use them. HasEnableSmartLock checks the enable
 * setting and the cloud lock list, then calls SetCurrentLockType, which stores the static
 * CurrentCabinetLockType and initialises that reader. The read, write, clear, beep and pickup-code
 * methods switch on that shared field, so they act on whatever type the last SetCurrentLockType
 * call stored. The two release methods chain these calls in a fixed order: enable check, optional
 * card read, pickup-code lookup, then card clear. Along the way they update the shared
 * PublicVariables.LastLockUniqueCode and DicHandShoeQRcode.
 */
using System.Collections.Generic;
using VeltaVia.Modules.SmartCabinetLock.SDK;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Modules.SmartCabinetLock
{
    /// <summary>
    /// Holds no instance state: every member is static, and all of them share
    /// CurrentCabinetLockType and the PublicVariables fields.
    /// </summary>
    public class SmartCabinetLockManagment
    {
        /// <summary>
        /// Assigned only in SetCurrentLockType, from the manufacturer setting cast to the enum.
        /// Until that runs, it holds the enum's zero value. It keeps its old value when
        /// SetCurrentLockType returns early for the two excluded soft versions.
        /// </summary>
        public static CabinetLockType CurrentCabinetLockType;

        /// <summary>
        /// 鸿达门禁读卡器读到的鞋柜卡内容（鞋柜唯一编码）
        /// </summary>
        public static string HongDaAccessCardText;

        /// <summary>
        /// 获取智能储物柜唯一标识字符串(例如IC卡唯一标识卡号)
        /// </summary>
        /// <returns></returns>
        public static string GetCabinetLockUniqueCode()
        {
            // Starts empty so that DiPaiUDPLock, any unlisted type and any SDK exception all give
            // an empty string, which callers read as "no card".
            string retValue = "";
            // Every SDK exception is swallowed, so a reader fault looks the same as no card on the
            // reader.
            try
            {
                switch (CurrentCabinetLockType)
                {
                    case CabinetLockType.GalbeRenLock:
                        retValue = GalbeRenGSA1SDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.RF008Lock:
                    case CabinetLockType.RF008Lock_WINER:
                        retValue = RF008ReaderSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.RF008Lock_JY:
                        retValue = JiaYueRF008SDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.RF003Lock:
                        retValue = RF003ReaderSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.RF009Lock:
                        retValue = RF009ReaderSDK.ReadHandCardNo();
                        break;
                    // RF009ProLock reads through the same RF009 SDK as RF009Lock; the two types
                    // differ only in the write, clear and pickup-code paths.
                    case CabinetLockType.RF009ProLock:
                        retValue = RF009ReaderSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.DeCardLock:
                        retValue = DeCardReaderSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.WestonLock:
                        retValue = WestonLockSDK.ReadCardCode();
                        break;
                    case CabinetLockType.CustomLock:
                        // CustomLock has no vendor SDK and reads the card ID through the IC card
                        // helper in ReadCustomLockCode below.
                        retValue = ReadCustomLockCode();
                        break;
                    case CabinetLockType.TigerLock:
                        retValue = TigerLockSDK.ReadCardNo();
                        break;
                    case CabinetLockType.IACMELock:
                        retValue = IACMELockSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.RF008QRLock:
                        retValue = RF008QRReaderSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.T57Lock:
                        retValue = T57LockReaderSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.RF003QRLock:
                        retValue = RF003QRReaderSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.GalbeRenV21:
                        retValue = GalbeRenV21ReaderSDK.ReadHandCardNo();
                        break;
                    case CabinetLockType.T57YALock:
                        retValue = T57YALockReader.ReadHandCardNo();
                        break;
                    case CabinetLockType.NFCLock:
                        retValue = NFCLockSDK.ReadHandCardNo();
                        break;
                    // DiPaiUDPLock is listed with default on purpose, so it reads nothing and
                    // returns an empty string.
                    case CabinetLockType.DiPaiUDPLock:
                    default:
                        break;
                }
            }
            catch { }
            return retValue;
        }

        /// <summary>
        /// 蜂鸣读卡器
        /// </summary>
        public static void BeepReader()
        {
            // Only DeCardLock and GalbeRenV21 beep; every other type does nothing. Unlike the
            // other dispatch methods there is no try/catch, so an SDK exception reaches the
            // caller.
            switch (CurrentCabinetLockType)
            {
                case CabinetLockType.DeCardLock:
                    DeCardReaderSDK.TPBeep(3);
                    break;
                case CabinetLockType.GalbeRenV21:
                    GalbeRenV21ReaderSDK.BeepReader();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 写入智能储物柜唯一标识字符串(例如IC卡唯一标识卡号)
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string WriteCabinetLockCode(string code)
        {
            // Empty unless the selected SDK returns a code. For most types that code is produced
            // by the SDK itself, not taken from the argument.
            string retValue = "";
            try
            {
                switch (CurrentCabinetLockType)
                {
                    case CabinetLockType.GalbeRenLock:
                        // Only the GalbeRen readers and CustomLock use the caller's code. Every other
                        // reader makes its own guest card, and its return value becomes the code.
                        retValue = GalbeRenGSA1SDK.WriteGuestHandCard(code);
                        break;
                    case CabinetLockType.RF008Lock:
                    case CabinetLockType.RF008Lock_WINER:
                        // When RF008 produces a non-empty code, the code goes to the DiPai socket
                        // door operation with both flags false. The clear path passes true as the
                        // first flag for the same types.
                        retValue = RF008ReaderSDK.SendGuestHandCard();
                        if (!string.IsNullOrEmpty(retValue))
                        {
                            DiPaiSocketSDK.OperDoor(retValue, false, false);
                        }
                        break;
                    case CabinetLockType.RF008Lock_JY:
                        retValue = JiaYueRF008SDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.RF003Lock:
                        retValue = RF003ReaderSDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.RF009Lock:
                        retValue = RF009ReaderSDK.SendGuestHandCard();
                        // RF009 checks IsNullOrWhiteSpace rather than IsNullOrEmpty, so a
                        // whitespace-only code is returned but skips the door call.
                        if (!string.IsNullOrWhiteSpace(retValue))
                        {
                            DiPaiSocketSDK.OperDoor(retValue, false, false);
                        }
                        break;
                    case CabinetLockType.RF009ProLock:
                        // RF009ProLock shares the RF009 SDK call but makes no door call
                        // afterwards.
                        retValue = RF009ReaderSDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.DeCardLock:
                        retValue = DeCardReaderSDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.WestonLock:
                        retValue = WestonLockSDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.CustomLock:
                        // CustomLock writes fixed guest values to an IC card and returns the ID
                        // read back. If only the read-back fails, it returns the caller's code;
                        // see WriteCustomLockCode.
                        retValue = WriteCustomLockCode(code);
                        break;
                    case CabinetLockType.TigerLock:
                        retValue = TigerLockSDK.MakeGuestCard();
                        break;
                    case CabinetLockType.IACMELock:
                        retValue = IACMELockSDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.RF008QRLock:
                        retValue = RF008QRReaderSDK.SendGuestHandCard();
                        if (!string.IsNullOrEmpty(retValue))
                        {
                            DiPaiSocketSDK.OperDoor(retValue, false, false);
                        }
                        break;
                    case CabinetLockType.T57Lock:
                        retValue = T57LockReaderSDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.T57YALock:
                        retValue = T57YALockReader.SendGuestHandCard();
                        break;
                    case CabinetLockType.RF003QRLock:
                        retValue = RF003QRReaderSDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.GalbeRenV21:
                        retValue = GalbeRenV21ReaderSDK.WriteGuestHandCard(code);
                        break;
                    case CabinetLockType.NFCLock:
                        retValue = NFCLockSDK.SendGuestHandCard();
                        break;
                    case CabinetLockType.DiPaiUDPLock:
                    default:
                        break;
                }
            }
            catch { }
            // A failed or empty write resets LastLockUniqueCode to empty. A successful write
            // leaves it unchanged; it does not store the new code.
            if (string.IsNullOrEmpty(retValue))
            {
                VeltaVia.Modules.StaticVariables.PublicVariables.LastLockUniqueCode = "";
            }
            return retValue;
        }

        /// <summary>
        /// 擦写智能储物柜
        /// </summary>
        /// <returns></returns>
        public static string ClearCabinetLockCode()
        {
            // The empty default covers DiPaiUDPLock, unlisted types and exceptions, and that empty
            // value is also written to LastLockUniqueCode at the end.
            string retValue = "";
            try
            {
                switch (CurrentCabinetLockType)
                {
                    case CabinetLockType.GalbeRenLock:
                        retValue = GalbeRenGSA1SDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.RF008Lock:
                    case CabinetLockType.RF008Lock_WINER:
                        retValue = RF008ReaderSDK.CleanGuestHandCard();
                        // If the RF008 clean returns nothing, the card is re-read through
                        // GetCabinetLockUniqueCode, which dispatches back to the same RF008
                        // reader. For example, the clean returns "" and the read returns "A1":
                        // OperDoor("A1", true, false) runs and the method returns "A1", which
                        // callers treat as a successful clear.
                        if (string.IsNullOrEmpty(retValue))
                        {
                            retValue = GetCabinetLockUniqueCode();
                        }
                        if (!string.IsNullOrEmpty(retValue))
                        {
                            DiPaiSocketSDK.OperDoor(retValue, true, false);
                        }
                        break;
                    case CabinetLockType.RF008Lock_JY:
                        retValue = JiaYueRF008SDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.RF003Lock:
                        retValue = RF003ReaderSDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.RF009Lock:
                        retValue = RF009ReaderSDK.CleanGuestHandCard();
                        // Same read-back fallback as RF008. The re-read code becomes the return
                        // value, so the door call and the caller both get a code even when the
                        // clean itself returned empty.
                        if (string.IsNullOrEmpty(retValue))
                        {
                            retValue = GetCabinetLockUniqueCode();
                        }
                        if (!string.IsNullOrEmpty(retValue))
                        {
                            DiPaiSocketSDK.OperDoor(retValue, true, false);
                        }
                        break;
                    case CabinetLockType.RF009ProLock:
                        // RF009ProLock cleans through the RF009 SDK with no fallback and no door
                        // call, unlike RF009Lock above.
                        retValue = RF009ReaderSDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.DeCardLock:
                        retValue = DeCardReaderSDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.TigerLock:
                        // TigerLock's SDK names this ClearGuestCard; its return value is used the
                        // same way as the other clean results.
                        retValue = TigerLockSDK.ClearGuestCard();
                        break;
                    case CabinetLockType.WestonLock:
                        retValue = WestonLockSDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.IACMELock:
                        retValue = IACMELockSDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.RF008QRLock:
                        retValue = RF008QRReaderSDK.CleanGuestHandCard();
                        // RF008QR sends true here, like RF008 and RF009 in the clean path, but
                        // it has no read-back fallback.
                        if (!string.IsNullOrEmpty(retValue))
                        {
                            DiPaiSocketSDK.OperDoor(retValue, true, false);
                        }
                        break;
                    case CabinetLockType.T57Lock:
                        retValue = T57LockReaderSDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.T57YALock:
                        retValue = T57YALockReader.CleanGuestHandCard();
                        break;
                    case CabinetLockType.RF003QRLock:
                        retValue = RF003QRReaderSDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.GalbeRenV21:
                        retValue = GalbeRenV21ReaderSDK.CleanGuestHandCard();
                        break;
                    case CabinetLockType.NFCLock:
                        retValue = NFCLockSDK.CleanGuestHandCard();
                        break;
                    // DiPaiUDPLock has no clean step here, so LastLockUniqueCode becomes empty and
                    // callers see a failed clear.
                    case CabinetLockType.DiPaiUDPLock:
                    default:
                        break;
                }
            }
            catch { }
            // Unlike WriteCabinetLockCode, this stores the result every time, including an empty
            // string, so LastLockUniqueCode reflects the last clear attempt.
            VeltaVia.Modules.StaticVariables.PublicVariables.LastLockUniqueCode = retValue;
            return retValue;
        }

        /// <summary>
        /// 构造取鞋码
        /// </summary>
        /// <param name="hand_no"></param>
        /// <returns></returns>
        public static string GetTakeShoeCode(string hand_no)
        {
            // An empty result means no shoe-pickup code. That happens for TigerLock, GalbeRenV21, any
            // type not listed, a print setting other than "1", or an exception.
            string retValue = "";
            try
            {
                switch (CurrentCabinetLockType)
                {
                    // The QR types build the code from the hand number passed in and ignore the
                    // print setting. The password types further down ignore hand_no and need
                    // s_Lock_Print_PwdData to be "1".
                    case CabinetLockType.RF009ProLock:
                        retValue = RF009ReaderSDK.GetShoesQRcode(hand_no);
                        break;
                    case CabinetLockType.RF008QRLock:
                        retValue = RF008QRReaderSDK.GetShoesQRcode(hand_no);
                        break;
                    case CabinetLockType.RF003Lock:
                        {
                            // The setting is read fresh on each call and compared with the literal
                            // "1". Any other value, including null or "0", leaves the code empty.
                            string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                            if (lock_print_data == "1")
                            {
                                retValue = RF003ReaderSDK.GetTakeShoeCode();
                            }
                        }
                        break;
                    case CabinetLockType.RF008Lock:
                        {
                            string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                            if (lock_print_data == "1")
                            {
                                retValue = RF008ReaderSDK.GetTakeShoeCode();
                            }
                        }
                        break;
                    case CabinetLockType.RF008Lock_JY:
                        {
                            string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                            if (lock_print_data == "1")
                            {
                                retValue = JiaYueRF008SDK.GetTakeShoeCode();
                            }
                        }
                        break;
                    case CabinetLockType.RF008Lock_WINER:
                        {
                            string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                            if (lock_print_data == "1")
                            {
                                retValue = RF008ReaderSDK.GetTakeShoeCode();
                            }
                        }
                        break;
                    case CabinetLockType.RF009Lock:
                        {
                            string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                            if (lock_print_data == "1")
                            {
                                retValue = RF009ReaderSDK.GetTakeShoeCode();
                            }
                        }
                        break;
                    case CabinetLockType.TigerLock:
                        break;
                    case CabinetLockType.IACMELock:
                        {
                            string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                            if (lock_print_data == "1")
                            {
                                retValue = IACMELockSDK.GetTakeShoeCode();
                            }
                        }
                        break;
                    case CabinetLockType.RF003QRLock:
                        // RF003QR has no setting gate and logs every generated code together with
                        // the UID it was built from, including an empty code.
                        retValue = RF003QRReaderSDK.GetShoesQRPass(hand_no);
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(SmartCabinetLockManagment), "[PassByRF003QR生成鞋码]" + retValue + "[UID]" + hand_no);
                        break;
                    case CabinetLockType.GalbeRenV21:
                        break;
                    case CabinetLockType.T57Lock:
                        {
                            string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                            if (lock_print_data == "1")
                            {
                                retValue = T57YALockReader.GetTakeShoeCode();
                            }
                        }
                        break;
                    case CabinetLockType.T57YALock:
                        {
                            string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                            if (lock_print_data == "1")
                            {
                                retValue = T57YALockReader.GetTakeShoeCode();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch { }
            // A swallowed exception returns whatever retValue held at that point, normally the
            // empty initial value.
            return retValue;
        }

        /// <summary>
        /// 是否启用储物柜
        /// </summary>
        /// <returns></returns>
        public static bool HasEnableSmartLock(out decimal lockTime)
        {
            // Set first so that the disabled path and the empty-list path both report a lock time
            // of zero.
            lockTime = 0;
            bool flag = false;
            string enable_lock = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_Enable_Lock_Cabinet);
            // The cabinet counts as enabled only when the stored setting is exactly "1"; anything
            // else returns false without touching the lock type.
            if (enable_lock == "1")
            {
                // The lock list comes from the cloud server helper on every enabled check; only
                // its presence and count matter here.
                List<int> smartbellList = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetSmartLockList();
                if (smartbellList == null || smartbellList.Count == 0)
                {
                    // On a null or empty list, the log entry is written and the enable setting is
                    // saved as "0". Later calls then return false at the "1" check without
                    // querying the cloud again.
                    LogManager.SystemLogger.InsertLoggerToSystem("开启储物柜", "当前未查询到储物柜列表,取消储物柜配置", 0);
                    ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_Enable_Lock_Cabinet, "0");
                    return false;
                }
                string lock_manufacturer = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_Lock_Cabinet_Manufacturer);
                string lock_time = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_Lock_Cabinet_Enable_Time);

                decimal dlock_time;
                // The return value is ignored, so an unparsable or missing setting leaves
                // dlock_time at 0. For example, "30" gives 30, while "abc" gives 0. Parsing uses
                // the current culture's number format.
                decimal.TryParse(lock_time, out dlock_time);

                lockTime = dlock_time;
                flag = true;

                // Every successful check re-runs SetCurrentLockType, so each release call re-reads
                // the manufacturer setting and re-initialises the reader.
                SetCurrentLockType();
            }

            return flag;
        }

        /// <summary>
        /// 设置当前智能载物柜类型
        /// </summary>
        public static void SetCurrentLockType()
        {
            // For these two soft versions the method exits before reading the setting, so
            // CurrentCabinetLockType and the reader SDKs stay as they were.
            if (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.SSV_ZENRAREN_SMART ||
                StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.SSV_GD
                )
            {
                return;
            }
            string lock_manufacturer = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_Lock_Cabinet_Manufacturer);
            int ilock_manufacturer = 0;
            // A missing or non-numeric setting gives 0. The enum cast does not validate, so a
            // number with no matching member reaches no case in any switch, and every dispatch
            // method returns empty.
            int.TryParse(lock_manufacturer, out ilock_manufacturer);
            CurrentCabinetLockType = (CabinetLockType)ilock_manufacturer;

            // Each type gets its own device setup here. The DiPai socket, which the write and
            // clear paths reach through OperDoor, is initialised for DiPaiUDPLock, RF008Lock,
            // RF009Lock and RF008QRLock.
            switch (CurrentCabinetLockType)
            {
                case CabinetLockType.WestonLock:
                    WestonLockSDK.SetLockPort("");
                    break;
                // CustomLock needs no setup here because its reads and writes go through the IC
                // card helper.
                case CabinetLockType.CustomLock:
                    break;
                case CabinetLockType.T57Lock:
                    T57LockReaderSDK.InitComPort();
                    break;
                case CabinetLockType.GalbeRenV21:
                    GalbeRenV21ReaderSDK.InitLockReaderDevice();
                    break;
                case CabinetLockType.NFCLock:
                    NFCLockSDK.InitNFCLock();
                    break;
                case CabinetLockType.DiPaiUDPLock:
                    DiPaiSocketSDK.InitLock();
                    break;
                case CabinetLockType.RF008Lock:
                    DiPaiSocketSDK.InitLock();
                    break;
                case CabinetLockType.RF009Lock:
                    DiPaiSocketSDK.InitLock();
                    break;
                case CabinetLockType.RF008QRLock:
                    DiPaiSocketSDK.InitLock();
                    break;
                case CabinetLockType.TigerLock:
                    TigerLockSDK.InitLockReader();
                    break;
                default:
                    break;
            }
        }

        #region 清除挂牌锁信息
        /// <summary>
        /// 清除马甲信息
        /// </summary>
        /// <returns></returns>
        public static bool ClearSmartLockHandInfo(base_hand_info info, bool auto = false)
        {
            // Returns true when the cabinet is disabled, since there is nothing to release.
            // Returns false when no card is read, when the clear gives an empty code, or on any
            // exception.
            bool bOk = false;
            try
            {
                decimal lTime = 0;
                // Besides reporting whether the cabinet is enabled, this call sets
                // CurrentCabinetLockType, which every later step in this method switches on.
                bOk = HasEnableSmartLock(out lTime);
                if (bOk)
                {
                    // A card must be on the reader before anything is cleared. An empty read
                    // returns false at once, with LastLockUniqueCode left empty.
                    string sClearCard = GetCabinetLockUniqueCode();//储物柜唯一编码
                    VeltaVia.Modules.StaticVariables.PublicVariables.LastLockUniqueCode = sClearCard;
                    if (string.IsNullOrEmpty(sClearCard))
                    {
                        bOk = false;
                        return bOk;
                    }

                    //先获取取鞋码
                    if (auto)
                    {
                        // The hand is looked up by the code just read from the card. If none is
                        // found, the pickup-code step is skipped and the card is still cleared
                        // below.
                        base_hand_info hand = HandManager.Instance.GetLockHandModel(sClearCard);
                        if (hand != null)
                        {
                            // The QR lock types are gated by the QR print setting. The password
                            // types in the next branch use the password print setting instead.
                            if (CurrentCabinetLockType == CabinetLockType.RF009ProLock ||
                                CurrentCabinetLockType == CabinetLockType.RF008QRLock ||
                                CurrentCabinetLockType == CabinetLockType.RF003QRLock)
                            {
                                //查找小票打印二维码
                                string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_QRData);
                                if (lock_print_data == "1" && auto)
                                {
                                    string key = hand.v_no;
                                    string takeShoeCode = GetTakeShoeCode(key);

                                    if (!string.IsNullOrEmpty(takeShoeCode))
                                    {
                                        // In this branch an existing entry for the hand number is
                                        // overwritten, so the dictionary holds the newest QR code.
                                        if (!VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode.ContainsKey(key))
                                        {
                                            VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode.Add(key, takeShoeCode);
                                        }
                                        else
                                        {
                                            VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode[key] = takeShoeCode;
                                        }
                                    }
                                    LogManager.SystemLogger.InsertLoggerToSystem("挂牌釋鎖", "清除挂牌釋鎖信息(" + hand.v_no + "取鞋码：" + takeShoeCode + "-锁类型:" + CurrentCabinetLockType.ToString(), 0);
                                    
                                    //这里打印小票
                                    TakeShoeQRPrintManager.PrintTakeShoes(info);
                                }
                                // This true is provisional, because the clear result further down
                                // reassigns bOk to true or false.
                                bOk = true;//强制打印小票
                            }
                            else if (CurrentCabinetLockType == CabinetLockType.RF009Lock ||
                            CurrentCabinetLockType == CabinetLockType.RF008Lock ||
                            CurrentCabinetLockType == CabinetLockType.RF008Lock_JY ||
                            CurrentCabinetLockType == CabinetLockType.RF008Lock_WINER ||
                            CurrentCabinetLockType == CabinetLockType.RF003Lock ||
                            CurrentCabinetLockType == CabinetLockType.T57YALock
                            )
                            {
                                // GetTakeShoeCode checks this same setting again inside, so both
                                // checks have to see "1" before a code is produced.
                                string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                                if (lock_print_data == "1" && auto)
                                {
                                    string key = hand.v_no;
                                    string takeShoeCode = GetTakeShoeCode(key);

                                    if (!string.IsNullOrEmpty(takeShoeCode))
                                    {
                                        // Here an existing entry is kept and the new code is
                                        // dropped. The QR branch above overwrites it instead.
                                        if (!VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode.ContainsKey(key))
                                        {
                                            VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode.Add(key, takeShoeCode);
                                        }
                                    }
                                    LogManager.SystemLogger.InsertLoggerToSystem("挂牌釋鎖", "清除挂牌釋鎖信息(" + info.v_no + "取鞋码：" + takeShoeCode, 0);

                                    //这里打印小票
                                    TakeShoeQRPrintManager.PrintTakeShoes(info);
                                }
                                bOk = true;//强制打印小票
                            }
                        }
                    }

                    // The pickup code has already been built and stored by this point, because the
                    // card is erased only after that step.
                    sClearCard = ClearCabinetLockCode();//储物柜唯一编码
                    VeltaVia.Modules.StaticVariables.PublicVariables.LastLockUniqueCode = sClearCard;

                    // Success is judged only by a non-empty clear result. For RF008 and RF009,
                    // that result can be the read-back code from ClearCabinetLockCode's fallback.
                    if (!string.IsNullOrEmpty(sClearCard))
                    {
                        // The lock card number is cleared both on the in-memory info object and,
                        // through ClearHandLockIsn keyed by info.pk, in the hand store.
                        info.v_cabinet_lock_card_isn = "";
                        HandManager.Instance.ClearHandLockIsn(info.pk);

                        LogManager.SystemLogger.InsertLoggerToSystem("挂牌釋鎖", "清除挂牌釋鎖信息(" + info.v_no + ")成功", 0);
                        bOk = true;
                    }
                    else
                    {
                        bOk = false;
                    }
                }
                else
                {
                    bOk = true;
                }
            }
            catch
            {
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// 取消挂牌释锁
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool AutoClearSmartLockHandInfo(base_hand_info info)
        {
            // Unlike ClearSmartLockHandInfo, this returns false when the cabinet is disabled and
            // does not read the card before clearing it.
            bool bOk = false;
            try
            {
                decimal lTime = 0;
                bOk = HasEnableSmartLock(out lTime);

                if (bOk)
                {
                    // Seeded from the hand record's lock code rather than a card read. It is
                    // overwritten by the clear result a few steps later.
                    VeltaVia.Modules.StaticVariables.PublicVariables.LastLockUniqueCode = info.v_cabinet_lock_isn;
                    //先获取取鞋码
                    if (CurrentCabinetLockType == CabinetLockType.RF009ProLock ||
                        CurrentCabinetLockType == CabinetLockType.RF008QRLock ||
                        CurrentCabinetLockType == CabinetLockType.RF003QRLock)
                    {
                        string key = info.v_no;
                        string takeShoeCode = GetTakeShoeCode(key);
                        if (!VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode.ContainsKey(key))
                        {
                            VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode.Add(key, takeShoeCode);
                        }
                        else
                        {
                            VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode[key] = takeShoeCode;
                        }
                        LogManager.SystemLogger.InsertLoggerToSystem("挂牌釋鎖", "清除挂牌釋鎖信息(" + info.v_no + "取鞋码：" + takeShoeCode + "-锁类型:" + CurrentCabinetLockType.ToString(), 0);
                    }
                    else if (CurrentCabinetLockType == CabinetLockType.RF009Lock ||
                        CurrentCabinetLockType == CabinetLockType.RF008Lock ||
                        CurrentCabinetLockType == CabinetLockType.RF008Lock_JY ||
                        CurrentCabinetLockType == CabinetLockType.RF008Lock_WINER ||
                        CurrentCabinetLockType == CabinetLockType.RF003Lock ||
                        CurrentCabinetLockType == CabinetLockType.T57YALock
                        )
                    {
                        // The password types still need the password print setting to be "1", and
                        // only a non-empty code is added, never replacing an existing one.
                        string lock_print_data = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_Lock_Print_PwdData);
                        if (lock_print_data == "1")
                        {
                            string key = info.v_no;
                            string takeShoeCode = GetTakeShoeCode(key);

                            if (!string.IsNullOrEmpty(takeShoeCode))
                            {
                                if (!VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode.ContainsKey(key))
                                {
                                    VeltaVia.Modules.StaticVariables.PublicVariables.DicHandShoeQRcode.Add(key, takeShoeCode);
                                }
                            }
                            LogManager.SystemLogger.InsertLoggerToSystem("挂牌釋鎖", "清除挂牌釋鎖信息(" + info.v_no + "取鞋码：" + takeShoeCode, 0);
                        }
                        // This true matches the value already set by HasEnableSmartLock. Only the
                        // clear result below can change the outcome to false.
                        bOk = true;//强制打印小票哦
                    }

                    // The clear runs for every enabled lock type, including those that got no
                    // pickup code above. An empty result returns false.
                    string sClearCard = ClearCabinetLockCode();
                    VeltaVia.Modules.StaticVariables.PublicVariables.LastLockUniqueCode = sClearCard;

                    if (string.IsNullOrEmpty(sClearCard))
                    {
                        bOk = false;
                        return bOk;
                    }
                    else
                    {
                        // Mirrors ClearSmartLockHandInfo: the card number is cleared on the object
                        // and in the hand store by primary key.
                        info.v_cabinet_lock_card_isn = "";
                        HandManager.Instance.ClearHandLockIsn(info.pk);

                        LogManager.SystemLogger.InsertLoggerToSystem("挂牌釋鎖", "清除挂牌釋鎖信息(" + info.v_no + ")成功", 0);
                    }
                }
            }
            catch
            {
                bOk = false;
            }
            return bOk;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Before the write, the static card fields are filled with fixed guest values, and
        /// WriteInfoToICCard takes no arguments. A failed write returns "". A successful write
        /// returns the ID read back, or the caller's code if the read-back fails. For example, if
        /// the write succeeds and the read fails, the method returns the code argument unchanged.
        /// </summary>
        static string WriteCustomLockCode(string code)
        {
            QuaviNex.Device.MwrfCard.vipLeaveSumMoney = "0";
            QuaviNex.Device.MwrfCard.vipLeaveZengSong = "0";
            QuaviNex.Device.MwrfCard.vipUserName = "临时挂牌";
            QuaviNex.Device.MwrfCard.vipUserPhone = "12345678912";
            QuaviNex.Device.MwrfCard.vipCardKind = "临时挂牌";
            QuaviNex.Device.MwrfCard.vipUseMoney = "0";

            // The read-back only runs after a successful write, so vipCardID reflects the card
            // just written rather than a stale value.
            bool isOK = VeltaVia.Modules.DeviceInterface.ICCardFunction.WriteInfoToICCard();

            if (isOK)
            {
                //写卡成功后再读卡获取信息
                isOK = VeltaVia.Modules.DeviceInterface.ICCardFunction.ReadInfoFromICCard(false,false);

                if (isOK)
                {
                    code = QuaviNex.Device.MwrfCard.vipCardID;
                }
                return code;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 读取自研储物柜锁唯一标识码
        /// </summary>
        /// <returns></returns>
        static string ReadCustomLockCode()
        {
            // Empty when the IC card read fails. On success the ID comes from the static vipCardID
            // field that the read fills in.
            string retValue = "";
            bool isOK = VeltaVia.Modules.DeviceInterface.ICCardFunction.ReadInfoFromICCard(false,false);
            if (isOK)
            {
                retValue = QuaviNex.Device.MwrfCard.vipCardID;
            }

            return retValue;
        }

        #endregion
    }
}
