/*
 * Edits the institution type code of the payment record stored under type 14 and builds a device
 * identifier. loadPaymentInfo keeps the stored record in otherModel and fills the code box from
 * it, or from the caller's pay code when none is stored. It also copies the record's terminal
 * number and key, then sets m_udid. judgePaymentInfo rejects an empty code and otherwise stores
 * the trimmed text in m_code.
 */
using System;
using FenteTia.Controls.TextBoxs;
using CalneZa.UI;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.SystemManagement;
using GarviTro;
using GarviTro.VersionManager;
using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;
using Newtonsoft.Json.Linq;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// YiXinZhiFuControl.xaml 的交互逻辑
    /// </summary>
    public partial class YiXinZhiFuControl : UserControl
    {
        public string m_code; // 机构类型
        public string m_key;
        public string m_appid;
        public string m_udid;
        public string m_terminal_no;
        public string m_terminal_key;
        /// <summary>
        /// loadPaymentInfo sets this. It is null before that call, and it stays null when no type
        /// 14 record exists.
        /// </summary>
        public zenraren_pay_other otherModel = null;
        public YiXinZhiFuControl()
        {
            InitializeComponent();
            m_code = "";
            m_key = "YOUR_YIXIN_KEY";
            m_appid = "YOUR_YIXIN_APPID"; //由易信提供的
            m_udid = "";
            m_terminal_no = "";
            m_terminal_key = "";
        }

        /// <summary>
        /// 加载控件
        /// </summary>
        public void loadPaymentInfo(string i_enabled_payment_platform_paycode)
        {
            //初始化程序 YiXinZhiFuControl
            otherModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(14);
            if (otherModel != null)
            {
                zenrarenTextBoxExCode.Text = otherModel.v_code;
                this.m_terminal_no = otherModel.v_terminal_no;
                this.m_terminal_key = otherModel.v_terminal_key;
            }
            else
            {
                zenrarenTextBoxExCode.Text = i_enabled_payment_platform_paycode;
            }

            // m_udid is rebuilt on every load, whether or not a record exists. The format string
            // DEFAULT_UDID_YS_YX receives the software version type name, the MAC address without
            // its dashes and the current timestamp as arguments 0, 1 and 2.
            string m_version_name = GarviTro.VersionManager.IxdeViaVersion.getCurrentSoftVersionTypeName(Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion);
            string m_mac_address = GetSystemInfo.GetMacAddress();
            m_mac_address = m_mac_address.Replace("-", "");
            string strime_stamp_seconds = QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(null, false).ToString();
            m_udid = String.Format(Modules.StaticVariables.PublicVariables.CurrentConst.DEFAULT_UDID_YS_YX, m_version_name, m_mac_address, strime_stamp_seconds);
        }

        /// <summary>
        /// 验证信息
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // Only the code is checked here, and text made only of spaces counts as empty.
            if (string.IsNullOrEmpty(zenrarenTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.ZenrarenMessageBoxWaringOk("机构类型不能为空");
                return false;
            }
            this.m_code = zenrarenTextBoxExCode.Text.Trim();
            return true;
        }

        /// <summary>
        /// 将控件设置为只读
        /// </summary>
        public void LoadEnabled()
        {
            zenrarenTextBoxExCode.IsEnabled = false;
        }
    }
}
