/*
 * Edits the HaoMaQi payment settings. loadPaymentInfo fills the Appid and KEY boxes from system
 * parameters and the openid box from the pay record for this machine. judgePaymentInfo requires
 * Appid and KEY and copies all three boxes into the public fields. There is no save step here, so
 * a caller reads m_appid, m_key and m_openid after a successful check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// HaoMaQiControl.xaml 的交互逻辑
    /// </summary>
    public partial class HaoMaQiControl : UserControl
    {
        /// <summary>
        /// Only a successful judgePaymentInfo sets these fields. m_openid may be empty because the
        /// openid box is not required.
        /// </summary>
        public string m_key = "";
        public string m_openid = "";
        public string m_appid = "";
        public HaoMaQiControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="strLocalMacAddress"></param>
        public void loadPaymentInfo(string strLocalMacAddress)
        {
            // Appid and KEY come from system parameter settings, not from zenraren_pay_other; an empty
            // string is the default when unset.
            this.tzxTextBoxExAppid.Text = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.xtszGetModelValue(ElmeVia.Modules.ParameterSetting.SystemParameterSetting.i_enabled_payment_platform_paycode, "");
            this.tzxTextBoxExKey.Text = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.xtszGetModelValue(ElmeVia.Modules.ParameterSetting.SystemParameterSetting.v_payment_platform_paykey, "");
            // The record is looked up by platform type and the local MAC address, so each machine
            // keeps its own openid. With no match, the openid box keeps its current text.
            zenraren_pay_other model = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi,strLocalMacAddress);
            if (model != null)
            {
                this.tzxTextBoxExOpenid.Text = model.v_udid;
            }
        }

        /// <summary>
        /// 判断支付信息是否符合要求
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            if (string.IsNullOrEmpty(this.tzxTextBoxExAppid.Text.Trim()))
            {
                MessageBoxHelper.error("请输入Appid！", null);
                return false;
            }
            if (string.IsNullOrEmpty(this.tzxTextBoxExKey.Text.Trim()))
            {
                MessageBoxHelper.error("请输入KEY！", null);
                return false;
            }
            m_appid = this.tzxTextBoxExAppid.Text.Trim();
            m_key = this.tzxTextBoxExKey.Text.Trim();
            // The openid is copied without an emptiness check, unlike Appid and KEY.
            m_openid = this.tzxTextBoxExOpenid.Text.Trim();
            return true;
        }

        /// <summary>
        /// 是否加载默认值
        /// </summary>
        public void LoadEnabled()
        {
            // Locks the Appid box that was filled from system parameters; the KEY and openid boxes
            // stay editable.
            this.tzxTextBoxExAppid.IsEnabled = false;
        }
    }
}
