/*
 * Lets the cashier split a member's spend for this bill into a part paid from the member's
 * real-charged balance and a part paid from the gift balance. Before the window is shown, the
 * caller fills the member record, the member type and the amounts. On load, the window proposes a
 * split from the member type's gift rule and caps it by the gift limit and both balances. On OK,
 * the entered split is checked against the same limits and copied into m_scMoney and m_zsMoney for
 * the caller to read after the dialog closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data.Entity;
using GarviTro;
using System.Data.Entity.Core;
using System.Xml.Serialization;
using FenteTia.Template;
using FenteTia.Controls;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.ViewModels;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// 会员结账窗体。
    /// </summary>
    public partial class MemberCheckOutWindow : WindowBase
    {
        /// <summary>
        /// Member record; its f_zs_money and f_sc_money are the gift and real-charged balances that
        /// every cap and check here compares against.
        /// </summary>
        public mem_data m_memberModel;
        /// <summary>
        /// Member type; i_zs_type picks the gift rule, with f_zs_money as a threshold for type 1
        /// and f_zs_rate as a percentage for type 2.
        /// </summary>
        public mem_type m_lxModel;
        /// <summary>
        /// Order total, shown as-is in labelOrderTotalMoney.
        /// </summary>
        public decimal m_xfMoney;
        //会员帐户消费总额
        public decimal m_memberConsumeMoney;

        /// <summary>
        /// Upper limit on the gift part for this checkout, applied after the type rule on load and
        /// checked again on OK.
        /// </summary>
        public decimal memZsMoney;


        //会员本次的实冲消费额
        public decimal m_scMoney;

        #region 属性

        /// <summary>
        /// 会员实体描述
        /// </summary>
        public mem_data MemberModel
        {
            get
            {
                return m_memberModel;
            }
            set
            {
                m_memberModel = value;
                this.OnPropertyChanged("MemberModel");
            }
        }

        //本次赠送的消费额
        public decimal m_zsMoney = 0.00m;

        /// <summary>
        /// When false, OK needs real-charged plus gift to equal m_memberConsumeMoney exactly, not
        /// just stay at or below it.
        /// </summary>
        public bool uModify = true;

        #endregion
        public MemberCheckOutWindow()
        {
            InitializeComponent();
            // Binding to the window itself lets the XAML reach MemberModel, whose setter raises
            // PropertyChanged.
            this.DataContext = this;

            m_memberModel = null;
            m_lxModel = null;
            m_xfMoney = 0.00m;
            m_memberConsumeMoney = 0.00m;
        }

        #region 事件方法

        /// <summary>
        /// 窗体Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            int cs = 100;
            int cs1 = 1;

            // Without both records no split is proposed, and the text boxes, labels and photo keep
            // their XAML defaults.
            if (m_memberModel == null || m_lxModel == null)
            {
                return;
            }
            if (m_lxModel.i_zs_type == 1)
            {
                groupBoxPayInfo.Header = $"在低于{m_lxModel.f_zs_money.Value.ToString("0.00")}时赠送";
                // This branch splits m_memberConsumeMoney, like the other branches.
                if (m_memberModel.f_zs_money < m_lxModel.f_zs_money)
                {
                    // Example: threshold 50, member gift balance 30, spend 80 gives gift 30 and
                    // real-charged 50; spend 20 would be all gift.
                    if (m_memberConsumeMoney <= m_memberModel.f_zs_money)
                    {
                        this.TextBoxConsumeGiveMoeny.Text = this.m_memberConsumeMoney.ToString("0.00");
                        this.TextBoxConsumeShiChongMoney.Text = "0.00";
                    }
                    else
                    {
                        this.TextBoxConsumeGiveMoeny.Text = m_memberModel.f_zs_money.Value.ToString("0.00");
                        this.TextBoxConsumeShiChongMoney.Text = (this.m_memberConsumeMoney - m_memberModel.f_zs_money.Value).ToString("0.00");
                    }
                }
                else
                {
                    // The member's gift balance is at or above the threshold, so the threshold
                    // caps the gift part instead, e.g. threshold 50, spend 80 gives gift 50 and
                    // real-charged 30.
                    if (m_memberConsumeMoney < m_lxModel.f_zs_money)
                    {
                        this.TextBoxConsumeGiveMoeny.Text = this.m_memberConsumeMoney.ToString("0.00");
                        this.TextBoxConsumeShiChongMoney.Text = "0.00";
                    }
                    else
                    {
                        this.TextBoxConsumeShiChongMoney.Text = (this.m_memberConsumeMoney - m_lxModel.f_zs_money.Value).ToString("0.00");
                        this.TextBoxConsumeGiveMoeny.Text = m_lxModel.f_zs_money.Value.ToString("0.00");
                    }
                }
            }
            else if (m_lxModel.i_zs_type == 2)
            {
                // cs is 100, so f_zs_rate is read as a percentage; a rate of 20 shows 80%
                // real-charged and 20% gift.
                groupBoxPayInfo.Header = $"按实冲值{(cs - m_lxModel.f_zs_rate)}%、赠送值{m_lxModel.f_zs_rate}%的比例赠送";

                // Example: rate 20 and spend 100 ask for a gift of 20; a gift balance of 15 is
                // below that, so the gift becomes 15 and real-charged 85.
                if (m_memberModel.f_zs_money < (m_memberConsumeMoney * ((m_lxModel.f_zs_rate / cs))))
                {
                    this.TextBoxConsumeShiChongMoney.Text = (this.m_memberConsumeMoney - m_memberModel.f_zs_money).Value.ToString("0.00");
                    this.TextBoxConsumeGiveMoeny.Text = m_memberModel.f_zs_money.Value.ToString("0.00");
                }
                else
                {
                    // Otherwise the spend is split by the rate alone, e.g. 80 real-charged and 20
                    // gift for rate 20 and spend 100.
                    this.TextBoxConsumeShiChongMoney.Text = (this.m_memberConsumeMoney * (cs1 - (m_lxModel.f_zs_rate / cs))).Value.ToString("0.00");
                    this.TextBoxConsumeGiveMoeny.Text = (this.m_memberConsumeMoney * (m_lxModel.f_zs_rate / cs)).Value.ToString("0.00");
                   
                }
            }
            // The memZsMoney cap runs after either rule and moves the excess back to real-charged,
            // e.g. proposed gift 30 with memZsMoney 10 becomes gift 10 and real-charged spend
            // minus 10.
            if (this.memZsMoney < this.TextBoxConsumeGiveMoeny.InputValue)
            {
                this.TextBoxConsumeGiveMoeny.Text = this.memZsMoney.ToString("0.00");
                this.TextBoxConsumeShiChongMoney.Text = (this.m_memberConsumeMoney - this.memZsMoney).ToString("0.00");
            }
            // The real-charged part is then capped by the balance without adding the difference to
            // the gift, so the two parts can sum to less than the spend.
            if (this.TextBoxConsumeShiChongMoney.InputValue > m_memberModel.f_sc_money)
            {
                this.TextBoxConsumeShiChongMoney.Text = m_memberModel.f_sc_money.Value.ToString("0.00");
            }
             this.labelOrderTotalMoney.Content=this.m_xfMoney.ToString("0.00");
            this.labelMemberConsumeMoney.Content = this.m_memberConsumeMoney.ToString("0.00"); 
            // Remaining credit the member can still run up, as the maximum arrears minus the
            // current arrears.
            this.labelXArrearableAmount.Content = (m_memberModel.f_max_qk_money - m_memberModel.f_current_qk_money).ToString();

            this.pictureBoxPhoto.Source = VeltaVia.Modules.Common.ImageSourceHelper.ByteArrayToBitmapImage(m_memberModel.v_photo_data);
            // These hold the proposed split until OK overwrites them with the cashier's edited
            // values.
            this.m_scMoney = this.TextBoxConsumeShiChongMoney.InputValue;
            this.m_zsMoney = this.TextBoxConsumeGiveMoeny.InputValue;
        }

        /// <summary>
        /// OK按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in this order and stop at the first failure, leaving the window open and
            // both result fields as they were.
            if (this.TextBoxConsumeGiveMoeny.InputValue>m_memberModel.f_zs_money)
            {
                MessageBoxHelper.ShowError("赠送金额不能大于会员赠送余额!", "温馨提示");
                return;
            }
            if (this.TextBoxConsumeShiChongMoney.InputValue + this.TextBoxConsumeGiveMoeny.InputValue > m_memberConsumeMoney)
            {
                MessageBoxHelper.ShowError("实冲会员金额加赠送会员金额不能大于会员需要消费金额!", "温馨提示");

                return;
            }
            if (this.TextBoxConsumeShiChongMoney.InputValue > m_memberModel.f_sc_money)
            {
                MessageBoxHelper.ShowError("实冲会员金额不能大于会员实冲余额!", "温馨提示");
                return;
            }
            if (this.TextBoxConsumeShiChongMoney.InputValue > m_memberModel.f_sc_money)
            {
                MessageBoxHelper.ShowError("实冲会员金额不能大于会员实冲余额!", "温馨提示");
                return;
            }
            if (!this.uModify&&this.TextBoxConsumeShiChongMoney.InputValue + this.TextBoxConsumeGiveMoeny.InputValue != m_memberConsumeMoney)
            {
                MessageBoxHelper.ShowError("修改状态下实冲加赠送加起来必须等于消费额!", "温馨提示");
                return;
            }
            // The gift part must also stay within this checkout's gift limit, which can be lower
            // than the member's gift balance.
            if(this.TextBoxConsumeGiveMoeny.InputValue >memZsMoney)
            {
                string messageMesage = $"本次赠送金额不能大于{memZsMoney}";
                MessageBoxHelper.ShowError(messageMesage, "温馨提示");
                return;
            }
            
            this.m_scMoney = this.TextBoxConsumeShiChongMoney.InputValue;
            this.m_zsMoney = this.TextBoxConsumeGiveMoeny.InputValue;

            // Setting DialogResult to true is how the caller tells OK apart from closing the
            // window, and only then are m_scMoney and m_zsMoney final.
            DialogResult = true;
            Close();
        }

        #endregion

        /// <summary>
        /// Enter in either input runs the same checks as OK; btnSave_Click does not read its
        /// arguments, so null is passed.
        /// </summary>
        private void preKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSave_Click(null, null);
            }
        }

        private void GiveMoneyKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                btnSave_Click(null, null);
            }

        }
    }
}
