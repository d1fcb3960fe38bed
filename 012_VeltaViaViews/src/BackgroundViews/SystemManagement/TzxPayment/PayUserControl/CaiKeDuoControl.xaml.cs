/*
 * Edits and saves the type 10 payment settings: merchant number, key and terminal key.
 * loadPaymentInfo prefills the boxes from the first stored record. judgePaymentInfo validates them
 * and copies the trimmed values into the public fields. savePaymentInfo runs that validation
 * itself, then writes the fields plus operator, time and MAC address into the stored record. It
 * updates the record when the payment manager returns one and adds a new one otherwise.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// CaiKeDuoControl.xaml的交互逻辑
    /// </summary>
    public partial class CaiKeDuoControl : UserControl
    {
        #region 成员变量
        /// <summary>
        /// These are filled by judgePaymentInfo on success and read by savePaymentInfo when it
        /// builds the record.
        /// </summary>
        public string m_key;
        public string m_merchant_no;
        public string m_terminal_key;
        #endregion

        #region 构造
        public CaiKeDuoControl()
        {
            InitializeComponent();

            m_key = "";
            m_merchant_no = "";
            m_terminal_key = "";
        }

        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // Takes a list of type 10 records and uses only the first. With none, only the
            // merchant number is prefilled, from the caller's paycode.
            var listOtherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel(10);
            if (listOtherModel != null && listOtherModel.Count > 0)
            {
                GarviTro.zenraren_pay_other otherModel = listOtherModel.FirstOrDefault();

                tzxTextBoxExKey.Text = otherModel.v_key;
                tzxTextBoxExMerchantNo.Text = otherModel.v_merchant_no;
                tzxTextBoxExTerminalkey.Text = otherModel.v_terminal_key;
            }
            else
            {
                tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }
        #endregion

        #region 判断信息
        public bool judgePaymentInfo()
        {
            // The checks run in the order merchant number, key, terminal key. The first blank or
            // whitespace-only box shows its prompt and returns false without touching the fields.
            if (string.IsNullOrEmpty(tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.Show("商户编号必填！", "提示");
                return false;
            }
            else if (string.IsNullOrEmpty(tzxTextBoxExKey.Text.Trim()))
            {
                MessageBoxHelper.Show("收款密钥必填！", "提示");
                return false;
            }
            else if (string.IsNullOrEmpty(tzxTextBoxExTerminalkey.Text.Trim()))
            {
                MessageBoxHelper.Show("设备ID必填！", "提示");
                return false;
            }
            else
            {
                // The fields are replaced only after all three checks pass, with surrounding
                // whitespace trimmed.
                m_merchant_no = tzxTextBoxExMerchantNo.Text.Trim();
                m_key = tzxTextBoxExKey.Text.Trim();
                m_terminal_key = tzxTextBoxExTerminalkey.Text.Trim();
                return true;
            }
        }
        #endregion

        #region 启用状态
        public void LoadEnabled()
        {
            tzxTextBoxExMerchantNo.IsEnabled = false;
        }
        #endregion

        #region 保存支付数据
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            // Validation happens here, so callers need not call judgePaymentInfo first; on failure
            // nothing is written.
            bool result = judgePaymentInfo();
            if (!result)
            {
                return result;
            }

            // The record to save comes from getTypeOtherModel, not from the list used when
            // loading. If it is null, a new record is built and isAdd routes it to AddPayOther.
            GarviTro.zenraren_pay_other typeOtherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel(10);
            bool isAdd = false;
            if (typeOtherModel == null)
            {
                typeOtherModel = new GarviTro.zenraren_pay_other();
                isAdd = true;
            }
            typeOtherModel.v_merchant_no = m_merchant_no;
            typeOtherModel.v_terminal_key = m_terminal_key;
            typeOtherModel.v_key = m_key;
            // Operator and timestamp are overwritten on every save, so an updated record shows the
            // last editor and save time.
            typeOtherModel.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            typeOtherModel.t_create_time = DateTime.Now;
            typeOtherModel.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            typeOtherModel.i_type = 10;
            // The caller's MAC address is stored with the record, but loading does not filter by
            // it.
            typeOtherModel.v_mac = m_strLocalMacAddress;
            if (isAdd)
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayOther(typeOtherModel);
            }
            else
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(typeOtherModel);
            }
            // true is returned whenever validation passed; the result of the add or update call is
            // not inspected.
            return true;
        }
        #endregion
    }
}
