/*
 * Edits the settings for stored record type 20, with merchant, code and app ID boxes.
 * loadPaymentInfo fills the boxes from the first stored record, or puts the given pay code in the
 * merchant box. savePaymentInfo first runs judgePaymentInfo, which requires all three boxes and
 * copies them into the fields. It then inserts or updates the type-20 record, stamped with the
 * current user, time and the MAC address passed in. After writing, it returns true only if the
 * stored record already has udid, private key and public key, which this form never sets.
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
    /// WangPuGuanJiaControl.xaml 的交互逻辑
    /// </summary>
    public partial class WangPuGuanJiaControl
    {
        /// <summary>
        /// These fields hold the trimmed box values and are written only after all three checks
        /// pass, so savePaymentInfo reads them straight after judgePaymentInfo.
        /// </summary>
        public string m_code;
        public string m_merchant_no;
        public string m_app_id;

        public WangPuGuanJiaControl()
        {
            InitializeComponent();
            m_code = "";
            m_merchant_no = "";
            m_app_id = "";
        }
        
        /// <summary>
        /// 加载支付信息
        /// </summary>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // The type 20 here must match the 20 used in savePaymentInfo's lookup and in i_type,
            // or the form would load a different record from the one it saves.
            var paymentLists = ZENRARENPaymentManager.Instance.getOtherModel(20);
            if (paymentLists != null && paymentLists.Count > 0)
            {
                var item = paymentLists.FirstOrDefault();
                tzxTextBoxExMerchantNo.Text = item.v_merchant_no;
                tzxTextBoxExCode.Text = item.v_code;
                tzxTextBoxExAPP.Text = item.v_app_id;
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
            // The checks run in order, and the first blank box shows its message and stops. For
            // example, if merchant is filled but code is blank, only the code message appears.
            if (string.IsNullOrEmpty(tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.PMag("机构号no不可为空", "提示");
                return false;
            }
            if (string.IsNullOrEmpty(tzxTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.PMag("机构号不可为空", "提示");
                return false;
            }

            if (string.IsNullOrEmpty(tzxTextBoxExAPP.Text.Trim()))
            {
                MessageBoxHelper.PMag("应用ID不可为空", "提示");
                return false;
            }
            m_merchant_no = tzxTextBoxExMerchantNo.Text.Trim();
            m_code = tzxTextBoxExCode.Text.Trim();
            m_app_id = tzxTextBoxExAPP.Text.Trim();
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
            // When validation fails the method returns false before any storage call, so nothing
            // is written.
            bool judge = judgePaymentInfo();
            if (!judge)
                return judge;
            // A null result means no type-20 record exists yet, and a new object is created and
            // inserted instead of updated.
            var model = ZENRARENPaymentManager.Instance.getTypeOtherModel(20);
            bool insertFlag = false;
            if (model==null)
            {
                model = new GarviTro.zenraren_pay_other();
                insertFlag = true;
            }
            model.v_merchant_no = m_merchant_no;
            model.v_code = m_code;
            model.v_app_id = m_app_id;
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            // t_create_time is reset to now on every save, including updates of an existing
            // record.
            model.t_create_time = DateTime.Now;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_type = 20;
            model.v_mac = m_strLocalMacAddress;

            if (insertFlag)//插入记录
                ZENRARENPaymentManager.Instance.AddPayOther(model);
            else//更改记录
                ZENRARENPaymentManager.Instance.UpdatePayOther(model);

            // This check runs after the write, so the entered values are saved even when false is
            // returned. udid and both keys are never assigned here, so they can only come from the
            // fetched record.
            if (string.IsNullOrEmpty(model.v_udid) || string.IsNullOrEmpty(model.v_private_key) || string.IsNullOrEmpty(model.v_public_key))
            {
                MessageBoxHelper.PMag("请后台确认支付信息是否完善，联系客服处理", "提示");
                return false;
            }
            return true;
        }
    }
}
