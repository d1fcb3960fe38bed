/*
 * Chooses the third-party payment platform this till uses, loads that platform's merchant,
 * terminal and key settings, and hands them to the payment and refund windows and to
 * OnlinePaymentManager. The constructor of the shared static instance calls getPaymentType, which
 * reads the enabled-platform system setting into m_PaymentType. Each window factory then calls
 * getPaymentTypeValue, which maps the stored record for that platform into a
 * TzxPaymentPlatformParam, or returns null when the record or a required field is missing. Some
 * platforms also push signing parameters or run a terminal check-in, and its callback writes the
 * refreshed terminal values back to the stored record. After a payment, saveTZXPaymentIndent
 * writes an order row and can lower an earlier order's total; static and instance helpers cover
 * the settings dialog, cashier prompts and the platform's display name.
 */
using GarviTro;
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using System.Windows;
using FenteTia.Template;
using BelleRa;
using VeltaVia.Views.BackgroundViews.MemberManagement;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using GarviTro.Common;
using QuaviNex.Common;
using VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Modules.TzxPayManager
{
    /// <summary>
    /// Holds the platform choice for this machine (m_PaymentType) and the site number looked up
    /// from its MAC address (m_strLocalMacAddress). Both fields are filled once by the constructor
    /// through getPaymentType, and every later lookup reads them. A change to the system setting
    /// has no effect until getPaymentType runs again. The constructor is public, so a separate
    /// instance is possible, but the shared one is reached through Instance.
    /// </summary>
    public class TzxPayManager
    {
        /// <summary>
        /// 第三方支付平台枚举
        /// </summary>
        public ZENRARENPaymentPlatformEnum m_PaymentType;

        /// <summary>
        /// 当前系统的mac地址
        /// </summary>
        public string m_strLocalMacAddress = "";

        /// <summary>
        /// 当前支付状态的支付定义delegate
        /// </summary>
        public TzxPayManagerDelegate delegateTzxPayManager = null;

        /// <summary>
        /// 当前支付实例
        /// </summary>
        static TzxPayManager instance = new TzxPayManager();

        /// <summary>
        /// Returns the one instance created when the type is first touched. Because its constructor
        /// calls getPaymentType, that first access is also the moment the platform setting and the
        /// site number are read from the database.
        /// </summary>
        public static TzxPayManager Instance
        {
            get
            {
                // The same object is returned on every call, so m_PaymentType and
                // m_strLocalMacAddress set through it are seen by every caller that goes through
                // Instance.
                return instance;
            }
        }

        /// <summary>
        /// 支付结果回调
        /// </summary>
        public delegate void TzxPayManagerDelegate(bool paySuccess);

        /// <summary>
        /// 初始化
        /// </summary>
        public TzxPayManager()
        {
            // Resets the callback and the site number before the lookup, so a failed lookup leaves
            // known values in place rather than stale ones.
            delegateTzxPayManager = null;
            // SaoBei is the starting value; getPaymentType overwrites it on every path, falling
            // back to SaoBei itself in its default branch.
            this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
            m_strLocalMacAddress = "";
            // Must run last, because it overwrites both m_PaymentType and m_strLocalMacAddress
            // that were just cleared above.
            getPaymentType();
        }

        /// <summary>
        /// 初始化tzxPayWindow
        /// </summary>
        public TZXPayFormWindow initTzxPayForm()
        {
            // Rebuilds the platform parameters on every call instead of caching them, so an edited
            // setting is picked up each time a window opens. The lookup can also push signing
            // parameters or start a terminal check-in as a side effect.
            TzxPaymentPlatformParam ptp = getPaymentTypeValue();
            if (ptp == null)
            {
                // Warns the cashier and returns null, so callers must check for null before
                // showing the window.
                MessageBoxHelper.WindowWarn("暂无支付参数!", "警告");
                return null;
            }
                
            // Copies the three identifiers into the window's public fields; the window is returned
            // unshown and the caller decides how to display it.
            TZXPayFormWindow tzxPayWindow = new TZXPayFormWindow();
            tzxPayWindow.m_strMerchantNo = ptp.merchantNo;
            tzxPayWindow.m_strTerminalId = ptp.terminalId;
            tzxPayWindow.m_strAccessToken = ptp.accessToken;
            return tzxPayWindow;
        }

        /// <summary>
        /// 初始化tzxPayWindow
        /// </summary>
        public TZXPayWindow initTzxPayWindow()
        {
            // Same steps as initTzxPayForm, but it builds a TZXPayWindow instead of a
            // TZXPayFormWindow; the null return and the cashier warning behave the same way.
            TzxPaymentPlatformParam ptp = getPaymentTypeValue();
            if (ptp == null)
            {
                MessageBoxHelper.WindowWarn("暂无支付参数!", "警告");
                return null;
            }

            TZXPayWindow tzxPayWindow = new TZXPayWindow();
            tzxPayWindow.m_strMerchantNo = ptp.merchantNo;
            tzxPayWindow.m_strTerminalId = ptp.terminalId;
            tzxPayWindow.m_strAccessToken = ptp.accessToken;
            return tzxPayWindow;
        }

        /// <summary>
        /// 初始化退款支付窗口
        /// </summary>
        public TZXReturnPayWindow initTzxReturnPayForm(string retDDNo)
        {
            // Checks the platform parameters before the re-checkout authorisation, so the cashier
            // is not asked for a code when the refund could not go ahead anyway.
            TzxPaymentPlatformParam ptp = getPaymentTypeValue();
            if (ptp == null)
            {
                MessageBoxHelper.WindowWarn("暂无支付参数!", "警告");
                return null;
            }

            // When the authorisation is turned on and the cashier cancels it or fails it, no
            // window is built and null is returned, the same result as missing parameters but
            // without a warning.
            if (!verifyReCheckoutPassword(retDDNo))
                return null;

            TZXReturnPayWindow tzxPayWindow = new TZXReturnPayWindow();
            tzxPayWindow.m_strMerchantNo = ptp.merchantNo;
            tzxPayWindow.m_strTerminalId = ptp.terminalId;
            tzxPayWindow.m_strAccessToken = ptp.accessToken;
            return tzxPayWindow;
        }

        /// <summary>
        /// 初始化退款支付窗口
        /// </summary>
        public TZXReturnPayWindow initTzxReturnDepositMoneyPayForm(string retDDNo)
        {
            // Builds the same refund window as initTzxReturnPayForm but does not call
            // verifyReCheckoutPassword, so opening it needs only valid platform parameters.
            TzxPaymentPlatformParam ptp = getPaymentTypeValue();
            if (ptp == null)
            {
                MessageBoxHelper.WindowWarn("暂无支付参数!", "警告");
                return null;
            }

            // The merchant, terminal and token values come from the current platform's settings,
            // not from the order, so they follow whatever platform m_PaymentType names at this
            // moment.
            TZXReturnPayWindow tzxPayWindow = new TZXReturnPayWindow();
            tzxPayWindow.m_strMerchantNo = ptp.merchantNo;
            tzxPayWindow.m_strTerminalId = ptp.terminalId;
            tzxPayWindow.m_strAccessToken = ptp.accessToken;
            return tzxPayWindow;
        }

        /// <summary>
        /// 验证重结授权(验证密码或者验证验证码)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        bool verifyReCheckoutPassword(string e)
        {
            // Reads a per-device setting, so one till can require authorisation while another on
            // the same system does not.
            string i = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify);
            // Only a setting that converts to exactly 1 turns the check on; any other converted
            // value lets the re-checkout through with no prompt.
            if (i.ConvertStringToInt() != 1)
                return true;

            // The mode setting picks one of two branches: 0 takes the random-code prompt below,
            // and any other converted value takes the code window that is tied to the order
            // number.
            string _mode = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify_mode);//0为密码验证,1为验证码验证
            if (_mode.ConvertStringToInt() == 0)
            {
                // Builds a four-digit code: Random.Next with bounds 1000 and 9999 excludes the
                // upper bound, so the value is between 1000 and 9998, for example 4821.
                string str = "系统随机验证码为：";
                int sysrandom = 0;
                Random rd = new Random();
                sysrandom = rd.Next(1000, 9999);
                str += sysrandom + ",请确认，是否验证成功？";
                bool isSuccess = true;
                // The code is shown in a yes/no question first; answering no ends the check with
                // false before the entry view opens.
                if (!(isSuccess = MessageBoxHelper.WindowQuestion(str, "确认")))
                {
                    return false;
                }
                // The view receives the expected code as a string, for example "4821", and the
                // check passes only if the view reports VerfityPassed as true after its modal
                // dialog closes.
                TzxReCheckOutPasswordVerfityView tzxReCheckOutPasswordVerfityView = new TzxReCheckOutPasswordVerfityView(sysrandom.ToString());
                tzxReCheckOutPasswordVerfityView.ShowDialog();
                if (!tzxReCheckOutPasswordVerfityView.VerfityPassed)
                {
                    return false;
                }
            }
            else
            {
                // The other branch opens VerificationCodeWindow with no member and with the order
                // number passed in, and reads isSuccess once the modal dialog closes.
                VerificationCodeWindow v = new VerificationCodeWindow();
                v.memberData = null;
                v.ddno = e;
                v.ShowDialog();
                if (!v.isSuccess)
                {
                    return false;
                }
            }
            // Reached only after one of the two prompts succeeded, or directly from the early
            // return when the setting is off.
            return true;
        }

        /// <summary>
        /// 初始化扫码支付参数
        /// </summary>
        public void initTZXPayForm()
        {
            // Its only effect comes from getPaymentTypeValue: for some platforms that pushes
            // signing parameters or starts a terminal check-in. The parameter object itself is
            // thrown away.
            TzxPaymentPlatformParam ptp = getPaymentTypeValue();
            if (ptp == null)
                return;
        }

        /// <summary>
        /// 取当前的支付代码
        /// </summary>
        public void getPaymentType()
        {
            //取机器在系统的授权地址对应的MAC地址
            m_strLocalMacAddress = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            // SaoBei is used when the setting is missing or empty. int.Parse throws on a value
            // that is not an integer, and that exception leaves this method without m_PaymentType
            // being changed.
            int inPaymentType = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
            string strPaymentType = SystemParameterSettingManager.Instance.xtszGetModelValue(SystemParameterSetting.i_enabled_payment_platform_setting, "");
            if (!string.IsNullOrEmpty(strPaymentType))
                inPaymentType = int.Parse(strPaymentType);
            // Maps the stored integer onto the enum case by case; an integer with no matching
            // case, for example 999, falls to the default and selects SaoBei.
            switch (inPaymentType)
            {
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu;
                    // LiMaFu is the only platform that starts its check-in here. m_PaymentType is
                    // set on the line above first, because the check-in looks up its record
                    // through m_PaymentType.
                    initAnHuiNongJinPayParameter();
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin;
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong;
                    break;
                // The default keeps the till on SaoBei, which matches the constructor's starting
                // value.
                default:
                    this.m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
                    break;
            }
        }
        /// <summary>
        /// 终端签到
        /// </summary>
        void initAnHuiNongJinPayParameter()
        {
            // Looks up the record by platform type alone, not by site number, using the current
            // m_PaymentType. Both callers set that to LiMaFu before calling.
            zenraren_pay_other tpo = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
            // A new check-in is made only when the stored timestamp lies outside today and
            // tomorrow. Example: stamped yesterday at 18:00, it is before Today, so a check-in
            // runs; stamped today at 09:00, it falls inside the window and nothing happens.
            if (tpo != null && (tpo.t_create_time < DateTime.Today || tpo.t_create_time > DateTime.Today.AddDays(1)))
            {
                // Passes the stored terminal number and key and names shouqianbaTerminalInfoData
                // as the callback that saves the values returned by the check-in.
                OnlinePaymentManager.ShouQianBaPayCheckIn(tpo.v_terminal_no, tpo.v_terminal_key, shouqianbaTerminalInfoData);
            }
        }

        /// <summary>
        /// 收钱吧终端信息返回值
        /// </summary>
        /// <param name="e"></param>
        void shouqianbaTerminalInfoData(BelleRa.Model.ShouQianBa.SQBTerminalInfo e)
        {
            // A null result means nothing came back to save, so the stored record is left as it
            // was.
            if (e == null)
                return;

            // Reloads the LiMaFu record by its fixed enum value rather than through m_PaymentType,
            // so the values are written to that record even if the choice has changed since the
            // check-in started.
            zenraren_pay_other tpo = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu);
            if (tpo != null)
            {
                // Both the serial and the key must be present; a partial reply is ignored, so the
                // old pair stays valid rather than a half-updated one being stored.
                if (!string.IsNullOrEmpty(e.terminal_sn) && !string.IsNullOrEmpty(e.terminal_key))
                {
                    // Stamping the record with the current time is what makes the date window in
                    // initAnHuiNongJinPayParameter skip the check-in for the rest of today.
                    tpo.t_create_time = DateTime.Now;
                    tpo.v_terminal_no = e.terminal_sn;
                    tpo.v_terminal_key = e.terminal_key;
                    // The update result is kept but not checked, so a failed write shows no error
                    // and the next lookup runs the check-in again.
                    bool blnResult = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(tpo);
                }
            }
        }

        /// <summary>
        /// 初始化其它支付平台参数
        /// </summary>
        TzxPaymentPlatformParam getPaymentTypeValue()
        {
            // Stays null unless a case finds its record and required fields, so every early return
            // and any enum value without a case (ZhangYin is handled below, the rest listed)
            // yields null to the caller.
            TzxPaymentPlatformParam tppp = null;
            // Each case reads its own storage and maps its own columns onto merchantNo, terminalId
            // and accessToken. The same column can fill a different field from one platform to the
            // next, so a change here must follow the platform's own case.
            switch (m_PaymentType)
            {
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    // SaoBei keeps its settings in the basic-settings table, keyed by this
                    // machine's site number, so each till can hold its own merchant record.
                    zenraren_pay_basic_setting tpbs = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getJCSJModel(m_strLocalMacAddress);
                    if (tpbs == null || string.IsNullOrEmpty(tpbs.v_merchant_no))
                    {
                        // A record with an empty merchant number counts as not configured, the
                        // same as no record at all.
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    // v_lp_no is stored as the access token for this platform.
                    tppp.accessToken = tpbs.v_lp_no;
                    tppp.merchantNo = tpbs.v_merchant_no;
                    tppp.terminalId = tpbs.v_terminal_id;
                    tppp.platformType = (int)m_PaymentType;
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    // ShouQianBa settings are looked up per site number, so a till whose site has
                    // no record gets null even if other tills are set up.
                    zenraren_pay_other tpo = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType, m_strLocalMacAddress);
                    if (tpo == null)
                    {
                        return tppp;
                    }
                    tppp = new TzxPaymentPlatformParam();
                    tppp.accessToken = tpo.v_key;
                    tppp.merchantNo = tpo.v_merchant_no;
                    tppp.terminalId = tpo.v_code;
                    tppp.platformType = (int)m_PaymentType;
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    // LiMaFu reads one shared record by type, and its terminal number and key come
                    // from the values the check-in callback last saved.
                    tpo = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo == null)
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.accessToken = tpo.v_terminal_key;
                    tppp.merchantNo = tpo.v_merchant_no;
                    tppp.terminalId = tpo.v_terminal_no;
                    tppp.platformType = (int)m_PaymentType;
                    // Runs the once-a-day check-in after the object is built. The parameters just
                    // returned still hold the values stored before any refresh, because the
                    // callback updates only the database record.
                    initAnHuiNongJinPayParameter();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    // QianFang uses the list lookup and takes the first record; a null list and an
                    // empty list both end with a null result.
                    List<zenraren_pay_other> tpoQfList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType);
                    if (tpoQfList == null)
                        return tppp;

                    // With several records stored, only the first one returned is used, so the
                    // order in which the list is returned decides which merchant pays.
                    zenraren_pay_other tpoQf = tpoQfList.FirstOrDefault();
                    if (tpoQf == null)
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpoQf.v_merchant_no;
                    tppp.terminalId = tpoQf.v_code;
                    tppp.accessToken = tpoQf.v_terminal_no;
                    // For QianFang the terminal number is carried as the access token and v_code
                    // as the terminal id.
                    tppp.platformType = (int)m_PaymentType;
                    // The code, key and merchant number go to OnlinePaymentManager, which signs
                    // every QianFang request with them.
                    OnlinePaymentManager.SetQianFangParameter(tpoQf.v_code, tpoQf.v_key, tpoQf.v_merchant_no);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    // AnHuiNongJin settings are per site number, like ShouQianBa.
                    zenraren_pay_other tpoAHNJ = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType, m_strLocalMacAddress);
                    if (tpoAHNJ == null)
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.accessToken = tpoAHNJ.v_key;
                    tppp.merchantNo = tpoAHNJ.v_merchant_no;
                    tppp.terminalId = tpoAHNJ.v_code;
                    tppp.platformType = (int)m_PaymentType;
                    // Unlike LiMaFu, this check-in has no date test and runs on every lookup;
                    // anhuinongjinPayTerminalInfoData then stores the batch number and session id
                    // it returns.
                    OnlinePaymentManager.AnHuiNongJinPayCheckIn(tpoAHNJ.v_merchant_no, tpoAHNJ.v_code, tpoAHNJ.v_key, anhuinongjinPayTerminalInfoData);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    // HaoMaQi takes its merchant code and key from system parameters instead of a
                    // payment record; both must be non-empty or the result is null.
                    string m_PayCheckPaymentPlatform = SystemParameterSettingManager.Instance.xtszGetModelValue(SystemParameterSetting.i_enabled_payment_platform_paycode, "");
                    string m_PayCheckPaymentPlatformKey = SystemParameterSettingManager.Instance.xtszGetModelValue(SystemParameterSetting.v_payment_platform_paykey, "");
                    if (string.IsNullOrEmpty(m_PayCheckPaymentPlatform) || string.IsNullOrEmpty(m_PayCheckPaymentPlatformKey))
                    {
                        return tppp;
                    }
                    tppp = new TzxPaymentPlatformParam();
                    tppp.accessToken = m_PayCheckPaymentPlatformKey;
                    tppp.merchantNo = m_PayCheckPaymentPlatform;
                    tppp.platformType = (int)m_PaymentType;
                    // The per-site record is optional here: without it the parameters are still
                    // returned, with terminalId left at its default value.
                    zenraren_pay_other tpoWMM = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType, m_strLocalMacAddress);
                    if (tpoWMM!=null)
                    {
                        tppp.terminalId = tpoWMM.v_udid;
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    // HeZiHaoDa takes the first record in the list and sets no access token; its
                    // app id and key go only to OnlinePaymentManager.
                    List<zenraren_pay_other> tpoHeZihadaList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType);
                    if (tpoHeZihadaList == null)
                        return tppp;

                    zenraren_pay_other tpoHeZihada = tpoHeZihadaList.FirstOrDefault();
                    if (tpoHeZihada == null)
                    {
                        return tppp;
                    }
                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpoHeZihada.v_merchant_no;
                    tppp.terminalId = tpoHeZihada.v_code;
                    tppp.platformType = (int)m_PaymentType;

                    // The app id and key are handed over on each lookup, so an edited record takes
                    // effect the next time a window is opened.
                    OnlinePaymentManager.SetHeZiHaoDaParameter(tpoHeZihada.v_app_id, tpoHeZihada.v_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    // JingDong also takes the first listed record; its key and terminal key reach
                    // OnlinePaymentManager and are not placed in the returned object.
                    List<zenraren_pay_other> tpoJingDongBankList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType);
                    if (tpoJingDongBankList == null)
                        return tppp;

                    zenraren_pay_other tpoJingDongBank = tpoJingDongBankList.FirstOrDefault();
                    if (tpoJingDongBank == null)
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpoJingDongBank.v_merchant_no;
                    tppp.terminalId = tpoJingDongBank.v_code;
                    tppp.platformType = (int)m_PaymentType;

                    OnlinePaymentManager.SetJingDongParameter(tpoJingDongBank.v_key, tpoJingDongBank.v_terminal_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    // QinHuangDaoBank takes the first listed record and passes its app id and key
                    // with a shop label.
                    List<zenraren_pay_other> tpoQinHuangDaoBankList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType);
                    if (tpoQinHuangDaoBankList == null)
                        return tppp;

                    zenraren_pay_other tpoQinHuangDaoBank = tpoQinHuangDaoBankList.FirstOrDefault();
                    if (tpoQinHuangDaoBank == null)
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpoQinHuangDaoBank.v_merchant_no;
                    tppp.terminalId = tpoQinHuangDaoBank.v_code;
                    tppp.platformType = (int)m_PaymentType;

                    // The shop name comes from the current shop when one is loaded and its name is
                    // not empty; otherwise the fixed default label is used. The same fallback
                    // repeats in later cases.
                    string e101 = "";
                    if(PublicVariables.CurrentShopData!=null)
                        e101 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(e101))
                        e101 = "本店收银台";
                    OnlinePaymentManager.SetQinHuangDaoBankPayParameter(tpoQinHuangDaoBank.v_app_id, tpoQinHuangDaoBank.v_key, e101);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    // LeShua takes the first listed record.
                    List<zenraren_pay_other> tpoYsyList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType);
                    if (tpoYsyList == null)
                        return tppp;

                    zenraren_pay_other tpoYsy = tpoYsyList.FirstOrDefault();
                    if (tpoYsy == null)
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpoYsy.v_merchant_no;
                    // For LeShua, v_key is carried as the terminal id and v_terminal_key as the
                    // access token.
                    tppp.terminalId = tpoYsy.v_key;
                    tppp.accessToken = tpoYsy.v_terminal_key;
                    tppp.platformType = (int)m_PaymentType;
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    // FuYou takes the first listed record.
                    List<zenraren_pay_other> tpoFuYouBankList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType);
                    if (tpoFuYouBankList == null)
                        return tppp;

                    zenraren_pay_other tpoFuYouBank = tpoFuYouBankList.FirstOrDefault();
                    if (tpoFuYouBank == null)
                    {
                        return tppp;
                    }

                    // FuYou needs four fields, app id, private key, udid and merchant number; a
                    // record missing any of them counts as not configured and gives null.
                    if (string.IsNullOrEmpty(tpoFuYouBank.v_app_id) || string.IsNullOrEmpty(tpoFuYouBank.v_private_key) || string.IsNullOrEmpty(tpoFuYouBank.v_udid) || string.IsNullOrEmpty(tpoFuYouBank.v_merchant_no))
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpoFuYouBank.v_merchant_no;
                    tppp.terminalId = tpoFuYouBank.v_code;
                    tppp.accessToken = tpoFuYouBank.v_app_id;
                    tppp.platformType = (int)m_PaymentType;

                    string e100 = "";
                    if (PublicVariables.CurrentShopData != null)
                        e100 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(e100))
                        e100 = "本店收银台";
                    // The udid, private key and shop label go to OnlinePaymentManager, while the
                    // app id travels in the returned object as the access token.
                    OnlinePaymentManager.SetFuYouBankPayParameter(tpoFuYouBank.v_udid, tpoFuYouBank.v_private_key, e100);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                    // SuiXingFu takes the first listed record.
                    List<zenraren_pay_other> tpoSuiXingFuBankList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType);
                    if (tpoSuiXingFuBankList == null)
                        return tppp;

                    zenraren_pay_other tpoSuiXingFuBank = tpoSuiXingFuBankList.FirstOrDefault();
                    if (tpoSuiXingFuBank == null)
                    {
                        return tppp;
                    }

                    // Its udid, private key and public key must all be set before anything is
                    // returned; the merchant number is not checked.
                    if (string.IsNullOrEmpty(tpoSuiXingFuBank.v_udid) || string.IsNullOrEmpty(tpoSuiXingFuBank.v_private_key) || string.IsNullOrEmpty(tpoSuiXingFuBank.v_public_key))
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpoSuiXingFuBank.v_merchant_no;
                    tppp.terminalId = tpoSuiXingFuBank.v_code;
                    tppp.accessToken = tpoSuiXingFuBank.v_terminal_no;
                    tppp.platformType = (int)m_PaymentType;
                    // The key pair and udid are handed over only after the checks pass, so a
                    // half-filled record never reaches OnlinePaymentManager.
                    OnlinePaymentManager.SetSuiXingFuPayParameter(tpoSuiXingFuBank.v_udid, tpoSuiXingFuBank.v_private_key, tpoSuiXingFuBank.v_public_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    // XingYiFu is looked up per site number and needs merchant number, code and
                    // key; a missing one gives null.
                    zenraren_pay_other tpo_fx = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType, m_strLocalMacAddress);
                    if (tpo_fx == null || string.IsNullOrEmpty(tpo_fx.v_merchant_no) || string.IsNullOrEmpty(tpo_fx.v_code) || string.IsNullOrEmpty(tpo_fx.v_key))
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_fx.v_merchant_no;
                    tppp.terminalId = tpo_fx.v_code;
                    tppp.accessToken = tpo_fx.v_key;
                    tppp.platformType = (int)m_PaymentType;
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    // YiXinZhiFu reads one shared record by type; only a missing record gives
                    // null, and no fields are checked.
                    zenraren_pay_other tpo_yxzf = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_yxzf == null)
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    // This case stores the terminal number as the merchant number and the terminal
                    // key as the terminal id, with an empty access token.
                    tppp.merchantNo = tpo_yxzf.v_terminal_no;
                    tppp.terminalId = tpo_yxzf.v_terminal_key;
                    tppp.accessToken = "";
                    tppp.platformType = (int)m_PaymentType;
                    string shopName1 = "";
                    if (PublicVariables.CurrentShopData != null)
                        shopName1 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(shopName1))
                        shopName1 = "本店收银台";
                    // Only the shop label is passed on; no key from the record goes to
                    // OnlinePaymentManager here.
                    OnlinePaymentManager.SetYiXinZhiFuPayParameter(shopName1);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    // LaKaLa reads its record by type and, as in the previous case, passes only
                    // the shop label, with an empty access token.
                    zenraren_pay_other tpo_LaKaLa = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_LaKaLa == null)
                    {
                        return tppp;
                    }

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_LaKaLa.v_merchant_no;
                    tppp.terminalId = tpo_LaKaLa.v_code;
                    tppp.accessToken = "";
                    tppp.platformType = (int)m_PaymentType;
                    string shopName2 = "";
                    if (PublicVariables.CurrentShopData != null)
                        shopName2 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(shopName2))
                        shopName2 = "本店收银台";
                    OnlinePaymentManager.SetLaKaLaPayParameter(shopName2);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    // CaiKeDuo reads its record by type with no field checks and pushes nothing to
                    // OnlinePaymentManager.
                    zenraren_pay_other tpo_KEPAY = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_KEPAY == null)
                    {
                        return tppp;
                    }
                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_KEPAY.v_merchant_no;
                    tppp.terminalId = tpo_KEPAY.v_code;
                    tppp.accessToken = tpo_KEPAY.v_key;
                    tppp.platformType = (int)m_PaymentType;
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    // YiShengZhiFu reads its record by type.
                    zenraren_pay_other tpo_YSBZF = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_YSBZF == null)
                    {
                        return tppp;
                    }

                    // Five fields are required, merchant number, code, udid, private key and
                    // public key; any empty one gives null before anything is pushed.
                    if (string.IsNullOrEmpty(tpo_YSBZF.v_merchant_no) || string.IsNullOrEmpty(tpo_YSBZF.v_code) || string.IsNullOrEmpty(tpo_YSBZF.v_udid) || string.IsNullOrEmpty(tpo_YSBZF.v_private_key) || string.IsNullOrEmpty(tpo_YSBZF.v_public_key))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_YSBZF.v_merchant_no;
                    tppp.terminalId = tpo_YSBZF.v_code;
                    tppp.accessToken = tpo_YSBZF.v_udid;
                    tppp.platformType = (int)m_PaymentType;
                    string shopName3 = "";
                    if (PublicVariables.CurrentShopData != null)
                        shopName3 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(shopName3))
                        shopName3 = "本店收银台";
                    // The argument order here is shop label, udid, public key, private key, which
                    // differs from some other platforms, so it must match this method's own
                    // signature.
                    OnlinePaymentManager.SetYiShengZhiFuPayParameter(shopName3, tpo_YSBZF.v_udid, tpo_YSBZF.v_public_key, tpo_YSBZF.v_private_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    // KaiDianBao reads its record by type.
                    zenraren_pay_other tpo_KDB = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_KDB == null)
                    {
                        return tppp;
                    }

                    // Requires merchant number, udid and both keys; the code field is not needed.
                    if (string.IsNullOrEmpty(tpo_KDB.v_merchant_no) || string.IsNullOrEmpty(tpo_KDB.v_udid) || string.IsNullOrEmpty(tpo_KDB.v_private_key) || string.IsNullOrEmpty(tpo_KDB.v_public_key))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_KDB.v_merchant_no;
                    // Terminal id and access token are set to empty strings, so windows and saved
                    // orders for this platform hold only the merchant number.
                    tppp.terminalId = "";
                    tppp.accessToken = "";
                    tppp.platformType = (int)m_PaymentType;
                    OnlinePaymentManager.SetKaiDianBaoPayParameter(tpo_KDB.v_udid, tpo_KDB.v_public_key, tpo_KDB.v_private_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    // ZhangYin reads its record by type and pushes nothing to
                    // OnlinePaymentManager.
                    zenraren_pay_other tpo_QWM = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_QWM == null)
                    {
                        return tppp;
                    }

                    // Requires merchant number, udid and public key.
                    if (string.IsNullOrEmpty(tpo_QWM.v_merchant_no) || string.IsNullOrEmpty(tpo_QWM.v_udid) || string.IsNullOrEmpty(tpo_QWM.v_public_key))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_QWM.v_merchant_no;
                    // The udid is used as the terminal id and the public key as the access token;
                    // saveTZXPaymentIndent clears the access token for ZhangYin orders.
                    tppp.terminalId = tpo_QWM.v_udid;
                    tppp.accessToken = tpo_QWM.v_public_key;
                    tppp.platformType = (int)m_PaymentType;
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    // WangPuGuanJia reads its record by type.
                    zenraren_pay_other tpo_WPGJ = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_WPGJ == null)
                    {
                        return tppp;
                    }

                    // Requires merchant number, udid and private key; the public key is passed on
                    // below without being checked.
                    if (string.IsNullOrEmpty(tpo_WPGJ.v_merchant_no) || string.IsNullOrEmpty(tpo_WPGJ.v_udid) || string.IsNullOrEmpty(tpo_WPGJ.v_private_key))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_WPGJ.v_merchant_no;
                    tppp.terminalId = tpo_WPGJ.v_code;
                    // The app id is carried as the access token and the code as the terminal id.
                    tppp.accessToken = tpo_WPGJ.v_app_id;
                    tppp.platformType = (int)m_PaymentType;
                    OnlinePaymentManager.SetWangPuGuanJiaPayParameter(tpo_WPGJ.v_udid, tpo_WPGJ.v_public_key, tpo_WPGJ.v_private_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    // YiBao reads its record by type.
                    zenraren_pay_other tpo_YB = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_YB == null)
                    {
                        return tppp;
                    }

                    // Requires merchant number, app id and both keys.
                    if (string.IsNullOrEmpty(tpo_YB.v_merchant_no) || string.IsNullOrEmpty(tpo_YB.v_app_id) || string.IsNullOrEmpty(tpo_YB.v_private_key) || string.IsNullOrEmpty(tpo_YB.v_public_key))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_YB.v_merchant_no;
                    tppp.terminalId = tpo_YB.v_code;
                    // An empty code falls back to the shop number from the shop record; if that
                    // record is null as well, the terminal id stays empty.
                    if (string.IsNullOrEmpty(tppp.terminalId))
                    {
                        var site = SoftShopManagement.Instance.GetShopInfoModel();
                        if (site != null)
                            tppp.terminalId = site.v_shop_no;
                    }
                    tppp.platformType = (int)m_PaymentType;
                    string shopName4 = "";
                    if (PublicVariables.CurrentShopData != null)
                        shopName4 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(shopName4))
                        shopName4 = "本店收银台";
                    // The argument order is shop label, app id, public key, private key.
                    OnlinePaymentManager.SetYiBaoPayParameter(shopName4, tpo_YB.v_app_id, tpo_YB.v_public_key, tpo_YB.v_private_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    // SuiXingFuDuiJie reads its record by type and needs merchant number and key.
                    zenraren_pay_other tpo_DP = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_DP == null)
                    {
                        return tppp;
                    }

                    if (string.IsNullOrEmpty(tpo_DP.v_merchant_no) || string.IsNullOrEmpty(tpo_DP.v_key))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_DP.v_merchant_no;
                    // v_key is carried as the terminal id and the terminal key as the access
                    // token; nothing is pushed to OnlinePaymentManager.
                    tppp.terminalId = tpo_DP.v_key;
                    tppp.accessToken = tpo_DP.v_terminal_key;
                    tppp.platformType = (int)m_PaymentType;
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    // FuXiaoMan reads its record by type and needs merchant number and private
                    // key.
                    zenraren_pay_other tpo_FXM = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_FXM == null)
                    {
                        return tppp;
                    }

                    if (string.IsNullOrEmpty(tpo_FXM.v_merchant_no) || string.IsNullOrEmpty(tpo_FXM.v_private_key))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_FXM.v_merchant_no;
                    // The app id is the terminal id and the private key is returned as the access
                    // token as well as handed to OnlinePaymentManager.
                    tppp.terminalId = tpo_FXM.v_app_id;
                    tppp.accessToken = tpo_FXM.v_private_key;
                    tppp.platformType = (int)m_PaymentType;
                    string shopName8 = "";
                    if (PublicVariables.CurrentShopData != null)
                        shopName8 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(shopName8))
                        shopName8 = "本店收银台";
                    // Code and terminal number are passed on without being checked, so they may be
                    // empty.
                    OnlinePaymentManager.SetFuXiaoManPayParameter(shopName8, tpo_FXM.v_private_key, tpo_FXM.v_code, tpo_FXM.v_terminal_no);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    // ShengFuTong reads its record by type and needs merchant number and private
                    // key.
                    zenraren_pay_other tpo_SFT = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_SFT == null)
                    {
                        return tppp;
                    }

                    if (string.IsNullOrEmpty(tpo_SFT.v_merchant_no) || string.IsNullOrEmpty(tpo_SFT.v_private_key))
                        return tppp;

                    // No access token is set in this case; the private and public keys go only to
                    // OnlinePaymentManager with the shop label.
                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_SFT.v_merchant_no;
                    tppp.terminalId = tpo_SFT.v_app_id;
                    tppp.platformType = (int)m_PaymentType;
                    string shopName5 = "";
                    if (PublicVariables.CurrentShopData != null)
                        shopName5 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(shopName5))
                        shopName5 = "本店收银台";
                    OnlinePaymentManager.SetShengFuTongPayParameter(shopName5, tpo_SFT.v_private_key, tpo_SFT.v_public_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    // AiShouYin reads its record by type and needs merchant number and private
                    // key.
                    zenraren_pay_other tpo_ASY = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_ASY == null)
                    {
                        return tppp;
                    }

                    if (string.IsNullOrEmpty(tpo_ASY.v_merchant_no) || string.IsNullOrEmpty(tpo_ASY.v_private_key))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_ASY.v_merchant_no;
                    tppp.terminalId = tpo_ASY.v_app_id;
                    // The private key is returned as the access token and also passed on with the
                    // shop label.
                    tppp.accessToken = tpo_ASY.v_private_key;
                    tppp.platformType = (int)m_PaymentType;
                    string shopName6 = "";
                    if (PublicVariables.CurrentShopData != null)
                        shopName6 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(shopName6))
                        shopName6 = "本店收银台";
                    OnlinePaymentManager.SetAiShouYinPayParameter(shopName6, tpo_ASY.v_private_key);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    // HaiKeTongRong reads its record by type.
                    zenraren_pay_other tpo_HKTR = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)m_PaymentType);
                    if (tpo_HKTR == null)
                    {
                        return tppp;
                    }

                    // Requires merchant number, private key, app id and code; the public key
                    // passed on below is not checked.
                    if (string.IsNullOrEmpty(tpo_HKTR.v_merchant_no) || string.IsNullOrEmpty(tpo_HKTR.v_private_key) || string.IsNullOrEmpty(tpo_HKTR.v_app_id)|| string.IsNullOrEmpty(tpo_HKTR.v_code))
                        return tppp;

                    tppp = new TzxPaymentPlatformParam();
                    tppp.merchantNo = tpo_HKTR.v_merchant_no;
                    tppp.terminalId = tpo_HKTR.v_code;
                    tppp.platformType = (int)m_PaymentType;
                    string shopName7 = "";
                    if (PublicVariables.CurrentShopData != null)
                        shopName7 = PublicVariables.CurrentShopData.v_shop_name;
                    if (string.IsNullOrEmpty(shopName7))
                        shopName7 = "本店收银台";
                    // The argument order is shop label, app id, private key, public key.
                    OnlinePaymentManager.SetHaiKeTongRongPayParameter(shopName7, tpo_HKTR.v_app_id, tpo_HKTR.v_private_key, tpo_HKTR.v_public_key);
                    break;
                
            }
            // Reached by each case that built an object, and by any enum value with no case, which
            // returns the initial null.
            return tppp;
        }

        /// <summary>
        /// 保存支付订单
        /// </summary>
        public void saveTZXPaymentIndent(TzxIndentParam tzxIndentParam, string v_out_trade_no = "")
        {
            // Returns without writing anything when the parameters, the payment result or the
            // current order number is missing.
            if (tzxIndentParam == null || tzxIndentParam.barCodePayResultInfo == null || string.IsNullOrEmpty(tzxIndentParam.currentDDNo))
                return;

            // The payment method comes from the result object, not from the configured platform.
            int inPayType = (int)tzxIndentParam.barCodePayResultInfo.pay_type;

            zenraren_pay_orders tpo = new zenraren_pay_orders();
            tpo.f_total_money = tzxIndentParam.payMoney;
            // The operator is read from the current user without a null check, so a logged-in user
            // is needed before this is called.
            tpo.i_operator_pk = PublicVariables.CurrentUser.pk;
            tpo.v_operator_name = PublicVariables.CurrentUser.v_name;
            tpo.i_pay_type = inPayType;
            tpo.i_status = tzxIndentParam.tzxPayOpt;
            // The start and end times are both set when the record is saved, not when the payment
            // began, and come from two separate clock reads.
            tpo.t_create_time = DateTime.Now;
            tpo.t_end_time = DateTime.Now;
            // Only member payments set i_type, to 1; any other pay type keeps the model's default
            // value.
            if (tzxIndentParam.tzxPayType == ZENRARENPayType.ZENRARENPayType_Member)
            {
                tpo.i_type = 1;
            }
            tpo.v_channel_trade_no = tzxIndentParam.barCodePayResultInfo.channel_trade_no;
            tpo.v_merchant_name = tzxIndentParam.barCodePayResultInfo.merchant_name;
            // This test uses the configured m_PaymentType. For HeZiHaoDa and LeShua the platform's
            // own order number becomes the out trade number and the platform number becomes the
            // channel order number; the else branch maps them the other way.
            if (m_PaymentType == ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa || m_PaymentType == ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua)
            {
                tpo.v_out_trade_no = tzxIndentParam.barCodePayResultInfo.zenraren_order_number;
                tpo.v_channel_order_no = tzxIndentParam.barCodePayResultInfo.pay_platform_no;
            }
            else
            {
                tpo.v_out_trade_no = tzxIndentParam.barCodePayResultInfo.pay_platform_no;
                tpo.v_channel_order_no = tzxIndentParam.barCodePayResultInfo.channel_order_no; 
            }
            tpo.v_user_id = tzxIndentParam.barCodePayResultInfo.user_id;
            tpo.v_dd_no = tzxIndentParam.currentDDNo;
            tpo.v_return_no = tzxIndentParam.returnDDNo;
            // The platform type is copied from the result, so the stored type can differ from
            // m_PaymentType if the result came from another platform.
            tpo.i_platform_type = (int)tzxIndentParam.barCodePayResultInfo.pay_platform_type;
            tpo.v_access_token = tzxIndentParam.strAccessToken;
            // This switch uses the result's platform type, not m_PaymentType as the switch above
            // does.
            switch (tzxIndentParam.barCodePayResultInfo.pay_platform_type)
            {
                // Only SaoBei takes merchant and terminal from the payment result; the other cases
                // take them from the values the caller passed in.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    tpo.v_merchant_no = tzxIndentParam.barCodePayResultInfo.merchant_no;
                    tpo.v_terminal_id = tzxIndentParam.barCodePayResultInfo.terminal_id;
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    tpo.v_merchant_no = tzxIndentParam.strMerchantNo;
                    tpo.v_terminal_id = tzxIndentParam.strTerminalId;
                    break;
                // ZhangYin orders are stored with an empty access token, so the public key that
                // getPaymentTypeValue returned as the token is not saved.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    tpo.v_access_token = "";
                    tpo.v_merchant_no = tzxIndentParam.strMerchantNo;
                    tpo.v_terminal_id = tzxIndentParam.strTerminalId;
                    break;
                // A platform value not named above is handled like the grouped cases.
                default:
                    tpo.v_merchant_no = tzxIndentParam.strMerchantNo;
                    tpo.v_terminal_id = tzxIndentParam.strTerminalId;
                    break;
            }
            
            // The new order row is written before any change to an earlier order, so it exists
            // even if the earlier order is not found.
            GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddOrders(tpo);

            //如果状态为1，则扣减原订单表里的金额
            if (tpo.i_status == 1 && !string.IsNullOrEmpty(v_out_trade_no))
            {
                // Looks up the earlier order by the trade number passed in, which is separate from
                // the out trade number set on the new row above.
                zenraren_pay_orders tpo_order = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getDDModel(v_out_trade_no);
                if (tpo_order != null)
                {
                    // Subtracts the new amount from the earlier order's total. Example: an earlier
                    // total of 100.00 and a new row of 30.00 leave 70.00; a second row of 30.00
                    // later leaves 40.00.
                    tpo_order.f_total_money = tpo_order.f_total_money - tpo.f_total_money;
                    GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdateOrders(tpo_order);
                }
            }
        }

        /// <summary>
        /// 是否显示收银员询问
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public bool showQuestionToCashier(FenteTia.Template.WindowBase owner)
        {
            // Asks the cashier whether the payment succeeded and returns the yes/no answer; the
            // owner argument plays no part in the prompt.
            bool bo = false;
            bo = MessageBoxHelper.WindowQuestion("当前收款是否成功?", "确认");
            return bo;
        }

        /// <summary>
        /// 是否为线上支付超时卡机确认询问
        /// </summary>
        /// <returns></returns>
        public bool isPaymentTimeoutConfirm()
        {
            // Starts at true; only a general setting equal to exactly "1" switches the result to
            // false.
            bool bo = true;
            // Reads a general setting rather than a per-device one, so the same value applies to
            // every till.
            string general_value = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_payment_timeout_confirm_flag);
            //如果参数值为1则表示启用线上支付超时卡机确认
            if (general_value != null && general_value == "1")
                bo = false;
            // A null, empty or other value, for example "0" or "2", returns true.
            return bo;
        }

        /// <summary>
        /// 安徽农金支付终端信息返回值
        /// </summary>
        /// <param name="e"></param>
        void anhuinongjinPayTerminalInfoData(BelleRa.Model.AnHuiNongJin.AHNongJinTerminalInfo e)
        {
            // A null result means nothing came back to save, so the stored record is left
            // unchanged.
            if (e == null)
                return;

            // Reloads the AnHuiNongJin record for this site number by its fixed enum value,
            // matching the lookup that started the check-in.
            zenraren_pay_other tpo = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin, m_strLocalMacAddress);
            if (tpo!=null)
            {
                // The batch number and the session id must both be present; otherwise the stored
                // pair is left alone.
                if (!string.IsNullOrEmpty(e.batch_no) && !string.IsNullOrEmpty(e.session_id))
                {
                    // The batch number goes into the terminal number and the session id into the
                    // terminal key, and the record is stamped with the current time.
                    tpo.t_create_time = DateTime.Now;
                    tpo.v_terminal_no = e.batch_no;
                    tpo.v_terminal_key = e.session_id;
                    // The update result is kept but not checked, so a failed write shows no error.
                    bool blnResult = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(tpo);
                }
            }
        }

        /// <summary>
        /// 设置并弹第三方支付平台参数窗口(调用支付置参的时候调)
        /// </summary>
        public static void showElsePaymentWindow()
        {
            // Calls GetShopInfo on the data server before the settings window opens.
            QuaviNex.Core.DataServerHelper.IServer.GetShopInfo();
            int paymentStatus = 1;
            var _paymentStatus = SystemParameterSettingManager.Instance.xtszGetModelValue(SystemParameterSetting.i_enabled_payment_platform_setting, "");
            // Converts the enabled-platform setting; that value picks the settings window shown
            // below.
            paymentStatus = _paymentStatus.ConvertStringToInt();
            bool isAuthentication = false;//未授权

            // Any registration info on the current licence counts as authorised; without it the
            // cashier must pass the password form first.
            if (PublicVariables.CurrentLicenseData.SoftRegInfo != null)
            {
                isAuthentication = true;
            }

            if (!isAuthentication)
            {
                // Without registration the password form opens modally and ends the method if it
                // is not passed.
                AuthPasswordForm authPasswordForm = new AuthPasswordForm();
                authPasswordForm.Owner = PublicVariables.CurrentWindow;
                authPasswordForm.ShowDialog();
                if (!authPasswordForm.isPass)
                    return;
                OtherPaymentInfoWindow otherPaymentInfoWindow = new OtherPaymentInfoWindow();
                otherPaymentInfoWindow.Owner = PublicVariables.CurrentWindow;
                // On this path the platform comes from the password form, not from the system
                // setting read above.
                otherPaymentInfoWindow.m_PaymentType = authPasswordForm.m_PaymentType;
                otherPaymentInfoWindow.ShowDialog();

                // Returns so the switch below runs only on the registered path.
                return;
            }

            // SaoBei and any value with no case fall to the default warning, so on this path the
            // settings window opens only for the platforms listed.
            switch (paymentStatus)
            {
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    OtherPaymentInfoWindow otherPaymentInfoWindow = new OtherPaymentInfoWindow();
                    otherPaymentInfoWindow.Owner = PublicVariables.CurrentWindow;
                    // The setting's integer is cast back to the enum to tell the window which
                    // platform's fields to show.
                    otherPaymentInfoWindow.m_PaymentType = (ZENRARENPaymentPlatformEnum)paymentStatus;
                    otherPaymentInfoWindow.ShowDialog();
                    break;
                default:
                    MessageBoxHelper.WindowWarn("未授权支付平台引擎!", "警告");
                    break;
            }
        }

        /// <summary>
        /// 取当前支付平台名称
        /// </summary>
        public string getPayName()
        {
            // A single space is the result for any platform with no case below, so callers get a
            // non-empty string.
            string payName = " ";

            // Reads the shared Instance rather than this object, so the name follows the shared
            // instance's platform even when called on another instance.
            switch (Instance.m_PaymentType)
            {
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    payName = "安徽农金支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei:
                    payName = "联动开发者";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    payName = "收钱吧支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    payName = "TzxBank支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    payName = "秦皇岛支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    payName = "第三方支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    payName = "富友支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    payName = "钱方支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    payName = "农金支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    payName = "联动收款";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    payName = "汇付支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                    payName = "随行付支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    payName = "联动支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    payName = "去呜嘛聚合码";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    payName = "易欣支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    payName = "拉卡拉支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    payName = "联动瓷码通";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    payName = "亿盛宝聚合码";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    payName = "开店宝聚合码";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    payName = "网铺管家";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    payName = "易宝支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    payName = "第三方支付";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    payName = "付小满";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    payName = "盛付通";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    payName = "爱收银";
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    payName = "海科融通";
                    break;

            }
            // Example: with m_PaymentType set to LeShua or to SuiXingFuDuiJie, both return the
            // same generic label, so the name alone cannot tell those two platforms apart.
            return payName;
        }
    }
}
