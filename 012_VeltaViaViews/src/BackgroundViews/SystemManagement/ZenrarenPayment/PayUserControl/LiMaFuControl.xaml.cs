/*
 * Edits and saves the pay-other record of type code 13, which holds a store code, a code and a
 * token. Both loadPaymentInfo and savePaymentInfo pass the caller's MAC address to the lookup
 * together with the type code. judgePaymentInfo validates the three boxes and copies them into
 * m_merchant_no, m_code and m_token. savePaymentInfo runs that check first, then adds or updates
 * the record through ZENRARENPaymentManager.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// Interaction logic for LiMaFuControl.xaml
    /// </summary>
    public partial class LiMaFuControl : System.Windows.Controls.UserControl
    {
        #region 字段以及属性

        //支付助手编码
        public string m_code;
        //门店编码
        public string m_merchant_no;
        //支付助手Token值
        public string m_token;
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        public LiMaFuControl()
        {
            this.InitializeComponent();
            m_code = "";
            m_merchant_no = "";
            m_token = "";
            
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="m_str_i_enabled_payment_platform_paycode"></param>
        /// <param name="strLocalMacAddress"></param>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode, string strLocalMacAddress)
        {
            // With a stored row all three boxes are filled. Without one, only the store code box
            // gets the caller's paycode, and the code and token boxes keep their current text.
            zenraren_pay_other otherModel = ZENRARENPaymentManager.Instance.getOtherModel(13,strLocalMacAddress);

            if (otherModel != null)
            {
                this.zenrarenTextBoxExCode.Text = otherModel.v_code;
                this.zenrarenTextBoxExMerchantNo.Text = otherModel.v_merchant_no;
                this.zenrarenTextBoxExKey.Text = otherModel.v_key;
            }
            else
            {
                this.zenrarenTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }

        /// <summary>
        /// 判断支付页面信息的正确性
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // Checked in the order store code, code, token; the first empty box shows its message
            // and returns false before any field is assigned.
            if (string.IsNullOrEmpty(this.zenrarenTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.Show("门店编码不能为空", "提示");
                return false;
            }
            if (string.IsNullOrEmpty(this.zenrarenTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.Show("编号不能为空", "提示");
                return false;
            }
            if (string.IsNullOrEmpty(this.zenrarenTextBoxExKey.Text.Trim()))
            {
                MessageBoxHelper.Show("Token不能为空", "提示");
                return false;
            }
            m_merchant_no = this.zenrarenTextBoxExMerchantNo.Text.Trim();
            m_code = this.zenrarenTextBoxExCode.Text.Trim();
            // The token from the key box is kept in m_token and later written to the model's
            // v_key.
            m_token = this.zenrarenTextBoxExKey.Text.Trim();
            return true;
        }
        /// <summary>
        /// 主扫被扫是否启用
        /// </summary>
        public void LoadEnabled()
        {
            this.zenrarenTextBoxExMerchantNo.IsEnabled = false;
        }

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <param name="strLocalMacAddress"></param>
        /// <returns></returns>
        public bool savePaymentInfo(string strLocalMacAddress)
        {
            bool result = judgePaymentInfo();
            if (!result)
            {
                return result;
            }
            // Uses the same lookup arguments as loadPaymentInfo; a null result routes the filled
            // model to AddPayOther, and any other result goes to UpdatePayOther.
            zenraren_pay_other otherModel = ZENRARENPaymentManager.Instance.getOtherModel(13, strLocalMacAddress);
            bool isAdd = false;
            if (otherModel == null)
            {
                otherModel = new zenraren_pay_other();
                isAdd = true;
            }
            otherModel.v_merchant_no = m_merchant_no;
            otherModel.v_code = m_code;
            otherModel.v_key = m_token;
            otherModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            // Create time and operator are refreshed on every save, so after an update they
            // reflect the latest save.
            otherModel.t_create_time = DateTime.Now;
            otherModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            otherModel.i_type = 13;
            // Stores the same MAC address that was passed to the lookup above.
            otherModel.v_mac = strLocalMacAddress;

            if (isAdd)
            {
                ZENRARENPaymentManager.Instance.AddPayOther(otherModel);
            }
            else
            {
                ZENRARENPaymentManager.Instance.UpdatePayOther(otherModel);
            }
            return true;
        }

        #endregion
    }
}
