/*
 * Static helper that drives one shared card reader through the MwrfCard object built in the static
 * constructor. Each public operation first reloads reader settings from the parameter store into
 * static fields (enable flag, interface index, baud rate, stored key and its decoded form), then
 * stops with false if the feature is off. Otherwise it calls InitIC, loads keys, reads or writes
 * the card, clears the static vip fields where it chooses to, and closes with ExitIC. MakeICCard
 * and ResetICCardFactorySettings run opposite key sequences on the card. The read and write paths
 * also hold re-entry flags and cache a one-time key load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Modules.DeviceInterface
{
    /// <summary>
    /// ICCard当前主机默认参数设置集合
    /// </summary>
    public class ICCardFunction
    {
        /// <summary>
        /// One reader object shared by every method, created once in the static constructor; its
        /// IcDev value is checked before and after InitIC to detect an open device or a failed
        /// open.
        /// </summary>
        static private QuaviNex.Device.MwrfCard m_ICCard;

        /// <summary>
        /// 0 means the card feature is off; every operation returns false early when this is still
        /// 0 after settings are reloaded.
        /// </summary>
        static int s_iEnableICCard = 0;//是否启用ICCard
        /// <summary>
        /// Interface index handed to InitIC together with the baud rate.
        /// </summary>
        static short s_sICCardDeviceInterface = 0;
        static int s_iICCardDeviceInterfaceBaudRate = 9600;
        /// <summary>
        /// Decoded form of s_StrICCardKey from CEncoder.Decode; keeps its old value when the stored
        /// key is empty.
        /// </summary>
        static string s_StrICCardKeyAFactory = "";//ICCard厂家密码秘钥
        /// <summary>
        /// Stored key string exactly as read from settings, passed to WriteICCardPassword, readCard
        /// and writeCard.
        /// </summary>
        static string s_StrICCardKey = "";
        /// <summary>
        /// Re-entry guard for ReadInfoFromICCard, cleared on each of its return paths.
        /// </summary>
        static private bool s_bIsInProcessRead = false;
        /// <summary>
        /// Re-entry guard for WriteInfoToICCard, cleared on each of its return paths.
        /// </summary>
        static private bool s_bIsInProcessWrite = false;

        /// <summary>
        /// Set once LoadKey with the decoded key succeeds in a read or a write; nothing here resets
        /// it, so later reads and writes skip LoadKey.
        /// </summary>
        static private bool s_bIsKeyProcess = false;

        //获取目前iccard相关的参数设置
        public static bool GetCurrentICCardParameterSetting()
        {
            // Callers in this class ignore the returned value; only the static fields filled below
            // matter to them.
            bool rBool = false;

            // Refresh from the database first so the key lookups below see current values.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

            // A null result means the key is absent and the field keeps its earlier value;
            // int.Parse throws on non-numeric text.
            string strSetting = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_card);
            if (strSetting != null)
            {
                s_iEnableICCard = int.Parse(strSetting);
            }

            string strICParameter = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_ic_card_device_interface_index);

            if (strICParameter != null)
            {
                short sIndex = short.Parse(strICParameter);

                // Only an upper bound is checked: "3" sets 3, "7" is ignored and the previous
                // index stays.
                if (sIndex < 6)
                {
                    s_sICCardDeviceInterface = sIndex;
                }
            }

            strICParameter = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_ic_card_device_baud_rate);
            if (strICParameter != null)
            {
                s_iICCardDeviceInterfaceBaudRate = int.Parse(strICParameter);
            }

            strICParameter = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_ic_card_device_read_write_password);
            if (strICParameter != null)
            {

                s_StrICCardKey = strICParameter;
                // An empty stored key skips decoding, leaving the decoded key from an earlier call
                // in place.
                if (s_StrICCardKey.Length > 0)
                {
                    s_StrICCardKeyAFactory = QuaviNex.Common.CEncoder.Decode(s_StrICCardKey);

                }
            }

            return rBool;
        }

        /// <summary>
         /// 制作卡
         /// </summary>
         /// <returns></returns>
        static public bool MakeICCard() 
        {
            // Key order matters: load with null, write the stored key, write the decoded key via
            // WriteModifyPassword, then load the decoded key so writeCard runs under it.
            bool rBool = false;

            GetCurrentICCardParameterSetting();//获取IC卡重要参数
            if (s_iEnableICCard == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡功能没有在参数设置中打开,无法读取信息。", "提示");
                return rBool;
            }

            m_ICCard.InitIC(s_sICCardDeviceInterface, s_iICCardDeviceInterfaceBaudRate);

            // A negative IcDev after InitIC is treated as a failed open; ExitIC is still called
            // before returning.
            if (m_ICCard.IcDev < 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡器初始化失败。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }


            bool bResult = m_ICCard.LoadKey(null);

            if (!bResult)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡器厂家密码加载失败。", "提示");

                m_ICCard.ExitIC();
                return rBool;
            }

            // Results 1 and 2 are treated as failures with the same message; any other value lets
            // the sequence go on.
            int iResult = m_ICCard.WriteICCardPassword(s_StrICCardKey);
            if (iResult == 1)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡器密码设置失败。", "提示");

                m_ICCard.ExitIC();
                return rBool;

            }
            else if (iResult == 2)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡器密码设置失败。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }

            bResult = m_ICCard.WriteModifyPassword(s_StrICCardKeyAFactory);
            if (bResult == false)
            {
                
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡器密码设置失败。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }


            bResult = m_ICCard.LoadKey(s_StrICCardKeyAFactory);
            if (bResult == false)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡器厂家密码加载失败。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }

            // The true flag is the same one ResetICCardFactorySettings passes; WriteInfoToICCard
            // passes false.
            rBool = m_ICCard.writeCard(s_StrICCardKey, true);
            if (rBool == false)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡失败请检查，是否使用本系统制卡，是否放好卡。", "提示");
            }

            // Runs whether writeCard succeeded or not, so no member data survives a make attempt.
            QuaviNex.Device.MwrfCard.clearVipCardInfo();//清除会员信息,表示并无此会员卡

            m_ICCard.ExitIC();

            return rBool;

        }

        /// <summary>
        /// 当MakeICCard 时候出现错误的时候，请重新制卡一次。
        /// 必须是和上次MakeICCard 在同一个周期进行
        /// </summary>
        /// <returns></returns>
        static public bool ResetICCardFactorySettings(bool bShowWarningMessage = true)
        {
            // Mirror of MakeICCard: loads the decoded key, writes the stored key, calls
            // WriteModifyPassword and LoadKey with null, then writes blank member data. With
            // bShowWarningMessage false, every message is suppressed and only the return value
            // reports the outcome.
            bool rBool = false;

            GetCurrentICCardParameterSetting();//获取IC卡重要参数
            if (s_iEnableICCard == 0)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡功能没有在参数设置中打开,无法清空密码。", "提示");
                return rBool;
            }

            m_ICCard.InitIC(s_sICCardDeviceInterface, s_iICCardDeviceInterfaceBaudRate);

            if (m_ICCard.IcDev < 0)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC读卡器初始化失败。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }

            bool bResult = m_ICCard.LoadKey(s_StrICCardKeyAFactory);

            if (!bResult)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取りメーカーパスワードの読み取りに失敗しました。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }

            int iResult = m_ICCard.WriteICCardPassword(s_StrICCardKey);
            if (iResult == 1)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取りパスワードの設定に失敗しました。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }
            else if (iResult == 2)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取りパスワードの設定に失敗しました。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }

            bResult = m_ICCard.WriteModifyPassword(null);
            if (bResult == false)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取りパスワードの設定に失敗しました。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }


            bResult = m_ICCard.LoadKey(null);
            if (bResult == false)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取りメーカーパスワードの読み取りに失敗しました。", "提示");
                m_ICCard.ExitIC();
                return rBool;
            }

            // Blank the static member fields, with money fields set to "0", so the following
            // writeCard puts empty values on the card.
            QuaviNex.Device.MwrfCard.vipCardID = "";
            QuaviNex.Device.MwrfCard.vipCardTypeName = "";
            QuaviNex.Device.MwrfCard.vipLeaveSumMoney = "0";
            QuaviNex.Device.MwrfCard.vipLeaveZengSong = "0";
            QuaviNex.Device.MwrfCard.vipUserName = "";
            QuaviNex.Device.MwrfCard.vipUserPhone = "";
            QuaviNex.Device.MwrfCard.vipCardKind = "";
            QuaviNex.Device.MwrfCard.vipUseMoney = "0";

            
            rBool = m_ICCard.writeCard(s_StrICCardKey, true);
            if (rBool == false)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("ICカードの書き込みに失敗しました 正規のメーカーで作成されているか カードを置いているか お確かめください。", "提示");
            }
            else
            {
                rBool = true;
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("出荷前のカードは初期化されました。", "提示");
            }


            // Member data is cleared after the write on both the success and the failure path.
            QuaviNex.Device.MwrfCard.clearVipCardInfo();//清除会员信息,表示并无此会员卡


            m_ICCard.ExitIC();
            return rBool;
        }

        /// <summary>
        /// 从IC 卡中读取会员信息
        /// </summary>
        /// <param name="bShowWarningMessage">是否显示通知信息</param>
        /// <param name="bIsPlayBeep">读取完毕后，是否播放提示音</param>
        /// <returns>如果读取到会员卡返回true，否则返回false</returns>
        static public bool ReadInfoFromICCard(bool bShowWarningMessage = true , bool bIsPlayBeep = true)
        {
            // A call made while another read is running returns false at once without touching the
            // device.
            if (s_bIsInProcessRead)// 正在使用读取卡中信息，忽略
                return false;
            s_bIsInProcessRead = true;

            bool rBool = false;

            GetCurrentICCardParameterSetting();//获取IC卡重要参数
            if (s_iEnableICCard == 0)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取り機能は、パラメータ設定でオンになっていないため、読み取ることができません。", "提示");
                s_bIsInProcessRead = false;
                return rBool;
            }

            // IcDev above 0 is read as an already open device, so the call quietly returns false
            // instead of opening it again.
            if (m_ICCard == null || m_ICCard.IcDev > 0)//为空或设备已打开，表示可能正在使用中。
            {
                s_bIsInProcessRead = false;
                return rBool;//端末は初期化されています。使用中の可無性があるため操作できません。
            }

            m_ICCard.InitIC(s_sICCardDeviceInterface, s_iICCardDeviceInterfaceBaudRate);

            if (m_ICCard.IcDev < 0)
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取り機初期化失敗。", "提示");
                QuaviNex.Device.MwrfCard.clearVipCardInfo();
                s_bIsInProcessRead = false;
                return rBool;
            }

            bool bResult = false;

            // LoadKey runs only until it first succeeds; a failure leaves the flag false so the
            // next read tries again, and readCard still runs.
            if(!s_bIsKeyProcess)
            {
                bResult = m_ICCard.LoadKey(s_StrICCardKeyAFactory);
                if (bResult)
                {
                    s_bIsKeyProcess = true;
                }
            }

            // readCard fills the static vip fields that the check below and WriteInfoToICCard rely
            // on.
            rBool = m_ICCard.readCard(s_StrICCardKey, bIsPlayBeep);

            // The read counts as a member card only when readCard returned true, vipShopID is
            // non-empty and vipCardID is not blank; otherwise the vip fields are cleared. The
            // returned value is still readCard's own result.
            if (!(rBool && QuaviNex.Device.MwrfCard.vipShopID.Length > 0) || QuaviNex.Device.MwrfCard.vipCardID.Trim() == "")
            {
                if(bShowWarningMessage)
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取り場所には 会員カードが正しく置かれているかお確かめください。", "提示");
                QuaviNex.Device.MwrfCard.clearVipCardInfo();
            }
            m_ICCard.ExitIC();

            s_bIsInProcessRead = false;
            return rBool;
        }

        static public bool WriteInfoToICCard()
        {
            // Re-entry guard as in ReadInfoFromICCard: a second call during a write returns false.
            if (s_bIsInProcessWrite)//正在写入卡，忽略
                return false;
            s_bIsInProcessWrite = true;

            bool rBool = false;

            GetCurrentICCardParameterSetting();//获取IC卡重要参数
            if (s_iEnableICCard == 0)
            {
                // Unlike the read path, these messages have no switch to suppress them.
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取り機能は、パラメータ設定でオンになっていないため、読み取ることができません。", "提示");
                s_bIsInProcessWrite = false;
                return rBool;
            }

            if (m_ICCard == null || m_ICCard.IcDev > 0)//为空或设备已打开，表示可能正在使用中。
            {
                s_bIsInProcessWrite = false;
                return rBool;//端末は初期化されています。使用中の可無性があるため操作できません。
            }

            m_ICCard.InitIC(s_sICCardDeviceInterface, s_iICCardDeviceInterfaceBaudRate);

            if (m_ICCard.IcDev < 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取り機初期化失敗。", "提示");
                s_bIsInProcessWrite = false;
                return rBool;
            }

            bool bResult = false;

            if (!s_bIsKeyProcess)
            {
                bResult = m_ICCard.LoadKey(s_StrICCardKeyAFactory);
                if (bResult)
                {
                    s_bIsKeyProcess = true;
                }
            }

            // Writes only when the static vip fields hold a shop ID and a non-blank card ID,
            // normally left by an earlier ReadInfoFromICCard; otherwise it shows a message and
            // returns false.
            if (!(QuaviNex.Device.MwrfCard.vipShopID != null && QuaviNex.Device.MwrfCard.vipShopID.Length != 0) || QuaviNex.Device.MwrfCard.vipCardID.Trim() == "")
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有会员信息.", "提示");
            }
            else
            {
                rBool = m_ICCard.writeCard(s_StrICCardKey, false);
                if (rBool == false)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC読み取り機に会員情報を書き込めません。", "提示");

                }
            }

            // Member data is cleared after every write attempt, so another write needs a fresh
            // read first.
            QuaviNex.Device.MwrfCard.clearVipCardInfo();
            m_ICCard.ExitIC();

            s_bIsInProcessWrite = false;
            return rBool;
        }

        /// <summary>
        /// Builds the shared reader once, before any static method of this class runs.
        /// </summary>
        static ICCardFunction()
        {
            m_ICCard = new QuaviNex.Device.MwrfCard();
        }
    }
}
