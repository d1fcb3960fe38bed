/*
 * Edits the single merchant number for stored record type 19. loadPaymentInfo fills the merchant
 * box from the first stored record, or uses the given pay code. savePaymentInfo validates through
 * judgePaymentInfo, then inserts or updates the type-19 record with the merchant number, the
 * current user, the time and the MAC address. It reports success only when udid and public key are
 * already present on that record.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// XingYiFuControl.xaml 的交互逻辑
    /// </summary>
    public partial class XingYiFuControl
    {
        /// <summary>
        /// This field is empty until judgePaymentInfo accepts a non-blank trimmed merchant number.
        /// </summary>
        public string m_merchant_no;

        public XingYiFuControl()
        {
            InitializeComponent();
            m_merchant_no = "";
        }
        
        /// <summary>
        /// 加载支付信息
        /// </summary>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // Type 19 is shared with the lookup and the i_type in savePaymentInfo.
            var paymentLists = ZENRARENPaymentManager.Instance.getOtherModel(19);
            if (paymentLists != null && paymentLists.Count > 0)
            {
                var item = paymentLists.FirstOrDefault();
                tzxTextBoxExMerchantNo.Text = item.v_merchant_no;
            }
            else
            {
                tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }

        /// <summary>
        /// 判断支付信息完整性
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // A failed check shows a prompt and leaves m_merchant_no unchanged.
            if (string.IsNullOrEmpty(tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.PMag("机构号不可为空", "提示");
                return false;
            }
            m_merchant_no = tzxTextBoxExMerchantNo.Text.Trim();
            return true;
        }
        /// <summary>
        /// 变成不可写
        /// </summary>
        public void LoadEnabled()
        {
            tzxTextBoxExMerchantNo.IsEnabled = false;
        }
        /// <summary>
        /// 根据输入项更新最新支付信息
        /// </summary>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            bool judge = judgePaymentInfo();
            if (!judge)
                return judge;
            // A null result leads to inserting a new record; otherwise the existing one is updated
            // in place.
            var model = ZENRARENPaymentManager.Instance.getTypeOtherModel(19);
            bool insertFlag = false;
            if (model == null)
            {
                model = new GarviTro.zenraren_pay_other();
                insertFlag = true;
            }
            // Only the merchant, operator, time, type and MAC are assigned, so any other values on
            // an existing record stay as they were through the update.
            model.v_merchant_no = m_merchant_no;
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.t_create_time = DateTime.Now;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_type = 19;
            model.v_mac = m_strLocalMacAddress;

            if (insertFlag)//插入记录
                ZENRARENPaymentManager.Instance.AddPayOther(model);
            else//更改记录
                ZENRARENPaymentManager.Instance.UpdatePayOther(model);
            // Unlike the type-20 form, only udid and public key are required here. The record is
            // already saved when this returns false.
            if (string.IsNullOrEmpty(model.v_udid) || string.IsNullOrEmpty(model.v_public_key))
            {
                MessageBoxHelper.PMag("请后台确认支付信息是否完善，联系客服处理", "提示");
                return false;
            }
            return true;
        }
    }
}
