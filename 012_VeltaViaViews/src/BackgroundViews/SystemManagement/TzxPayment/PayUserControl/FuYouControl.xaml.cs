/*
 * Edits and saves the type 11 payment settings: a merchant number and a code that defaults to
 * "26". loadPaymentInfo prefills both boxes. judgePaymentInfo requires only the merchant number
 * and copies both trimmed values into the fields. savePaymentInfo validates and writes the record,
 * then checks whether the record carries an app id, private key and udid. Because the write comes
 * before that check, a false result can follow a completed add or update call.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// FuYouControl.xaml的交互逻辑
    /// </summary>
    public partial class FuYouControl : UserControl
    {
        #region 成员变量
        public string m_code;
        public string m_merchant_no;
        #endregion

        #region 构造
        public FuYouControl()
        {
            InitializeComponent();

            m_code = "";
            m_merchant_no = "";
        }

        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // Uses the first type 11 record. An empty stored code is replaced with "26", and with
            // no record the caller's paycode fills the merchant number.
            var listOtherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel(11);
            if (listOtherModel != null && listOtherModel.Count > 0)
            {
                GarviTro.zenraren_pay_other otherModel = listOtherModel.FirstOrDefault();

                tzxTextBoxExMerchantNo.Text = otherModel.v_merchant_no;
                tzxTextBoxExCode.Text = otherModel.v_code;
                if (string.IsNullOrEmpty(tzxTextBoxExCode.Text))
                {
                    tzxTextBoxExCode.Text = "26";
                }
            }
            else
            {
                tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
                tzxTextBoxExCode.Text = "26";
            }
        }
        #endregion

        #region 判断信息
        public bool judgePaymentInfo()
        {
            // Only the merchant number is required. The code is copied even if the user cleared
            // it, so an empty code can be saved.
            if (string.IsNullOrEmpty(tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.Show("商户编号必填！", "提示");
                return false;
            }
            else
            {
                m_merchant_no = tzxTextBoxExMerchantNo.Text.Trim();
                m_code = tzxTextBoxExCode.Text.Trim();

                return true;
            }
        }
        #endregion

        #region 启用状态
        public void LoadEnabled()
        {
            // Only the merchant number is locked; the code box stays editable.
            tzxTextBoxExMerchantNo.IsEnabled = false;
        }
        #endregion

        #region 保存富友数据
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            // Validation runs here first; on failure nothing is written.
            bool result = judgePaymentInfo();
            if (!result)
            {
                return result;
            }

            // Fetched by type. If there is none, a new record is built and isAdd selects
            // AddPayOther.
            GarviTro.zenraren_pay_other typeOtherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel(11);
            bool isAdd = false;
            if (typeOtherModel == null)
            {
                typeOtherModel = new GarviTro.zenraren_pay_other();
                isAdd = true;
            }
            // Only the merchant number, code, operator, time, type and MAC are set here; any other
            // fields of a fetched record are kept.
            typeOtherModel.v_merchant_no = m_merchant_no;
            typeOtherModel.v_code = m_code;
            typeOtherModel.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            typeOtherModel.t_create_time = DateTime.Now;
            typeOtherModel.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            typeOtherModel.i_type = 11;
            typeOtherModel.v_mac = m_strLocalMacAddress;
            if (isAdd)
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayOther(typeOtherModel);
            }
            else
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(typeOtherModel);
            }

            // App id, private key and udid are not assigned in this method, so they hold values
            // only if the fetched record already had them. When any of them is empty, a prompt is
            // shown and false is returned, after the record was already added or updated.
            if (string.IsNullOrEmpty(typeOtherModel.v_app_id) || string.IsNullOrEmpty(typeOtherModel.v_private_key) || string.IsNullOrEmpty(typeOtherModel.v_udid))
            {
                MessageBoxHelper.showMessageBox("富友支付商户入网已取消，原因配置上传销毁文件不完整！", "提示");
                return false;
            }

            return true;
        }
        #endregion
    }
}
