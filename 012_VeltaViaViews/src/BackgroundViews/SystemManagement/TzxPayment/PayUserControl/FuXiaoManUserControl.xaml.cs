/*
 * Edits and saves the type 23 payment settings, whose only box is the code field. loadPaymentInfo
 * keeps the stored record in otherModel and shows its code. judgePaymentInfo validates the box
 * into m_code. SavePaymentInfoData writes m_code, plus merchant details from m_fxmPluginActive
 * when a caller has set it. SavePaymentInfoData does not validate, so judgePaymentInfo must
 * succeed before it, or the empty initial code is saved.
 */
using System;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// FuXiaoManUserControl.xaml的交互逻辑
    /// </summary>
    public partial class FuXiaoManUserControl : UserControl
    {
        #region 成员变量
        public string m_code;
        /// <summary>
        /// Set by loadPaymentInfo; saving fetches the record again instead of using this one.
        /// </summary>
        public GarviTro.zenraren_pay_other otherModel;
        /// <summary>
        /// Left null by the constructor and assigned only from outside. When set, its data supplies
        /// the merchant number, app id, secret and provider on save.
        /// </summary>
        public BelleRa.Model.FuXiaoMan.FXMPluginActive m_fxmPluginActive;
        #endregion

        #region 构造
        public FuXiaoManUserControl()
        {
            InitializeComponent();

            m_code = "";
            otherModel = null;
            m_fxmPluginActive = null;
        }

        #endregion

        #region 加载富小满支付信息
        public void loadPaymentInfo(string i_enabled_payment_platform_paycode)
        {
            // Looks up the type 23 record directly rather than taking the first item of a list.
            // With none, the caller's paycode is shown instead.
            otherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel(23);
            if (otherModel != null)
            {
                tzxTextBoxExCode.Text = otherModel.v_code;

            }
            else
            {
                tzxTextBoxExCode.Text = i_enabled_payment_platform_paycode;
            }
        }
        #endregion

        #region 判断信息
        public bool judgePaymentInfo()
        {
            // Whitespace-only input counts as blank; on failure m_code keeps its previous value.
            if (string.IsNullOrEmpty(tzxTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.Show("商户唯一key（快捷键）必填！", "提示");
                return false;
            }
            else
            {
                m_code = tzxTextBoxExCode.Text.Trim();

                return true;
            }

        }
        #endregion

        #region 启用状态
        public void LoadEnabled()
        {
            tzxTextBoxExCode.IsEnabled = false;
        }
        #endregion

        #region 保存富小满支付数据
        public bool SavePaymentInfoData(string m_strLocalMacAddress)
        {
            //保存数据
            GarviTro.zenraren_pay_other psrcycle = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel(23);
            // Reuses the stored type 23 record when one exists, so fields not set below keep their
            // stored values; otherwise a new record is started.
            if (psrcycle == null)
                psrcycle = new GarviTro.zenraren_pay_other();
            psrcycle.v_code = m_code;
            // Without an activation result, the merchant number, app id, private key and terminal
            // number keep what the stored record had, or stay unassigned on a new record.
            if (m_fxmPluginActive != null)
            {
                psrcycle.v_merchant_no = m_fxmPluginActive.data.mchNo;
                psrcycle.v_app_id = m_fxmPluginActive.data.appId;
                psrcycle.v_private_key = m_fxmPluginActive.data.appSecret;
                psrcycle.v_terminal_no = m_fxmPluginActive.data.provider;
            }
            psrcycle.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            psrcycle.t_create_time = DateTime.Now;
            psrcycle.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            psrcycle.i_type = 23;
            psrcycle.v_mac = m_strLocalMacAddress;
            // A pk above 0 marks a record that already exists, so it is updated; any other record
            // is added.
            if (psrcycle.pk > 0)
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(psrcycle);
            }
            else
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayOther(psrcycle);
            }
            return true;
        }
        #endregion
    }
}
