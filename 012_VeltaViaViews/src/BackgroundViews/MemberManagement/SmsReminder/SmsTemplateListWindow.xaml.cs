/*
 * Shows a fixed list of SMS text templates for one kind of message and returns the one the user
 * picks. The caller sets TemplateType before the window loads. Window_Loaded then picks one Bind
 * method, which empties SmsTemplateList and adds hard-coded Name/Content pairs. Confirming copies
 * the selected Content into strContent and sets DialogResult to true. The ${X} placeholders are
 * returned exactly as written, because this window never substitutes them.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using System.Collections.ObjectModel;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder
{
    /// <summary>
    /// SmsTemplateListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SmsTemplateListWindow : WindowBase
    {
        /// <summary>
        /// The setter swaps in a whole new collection and passes the property name to
        /// OnPropertyChanged. The Bind methods never use the setter: they call Clear and Add on the
        /// existing instance, so the collection's own change events carry those edits.
        /// </summary>
        public ObservableCollection<SmsTemplateItem> SmsTemplateList
        {
            get { return smsTemplateList; }
            set
            {
                smsTemplateList = value;
                OnPropertyChanged("SmsTemplateList");
            }
        }
        /// <summary>
        /// This starts as an empty collection rather than null, so any Bind method can call Clear
        /// straight away.
        /// </summary>
        private ObservableCollection<SmsTemplateItem> smsTemplateList = new ObservableCollection<SmsTemplateItem>();
        /// <summary>
        /// Each member has its own case in Window_Loaded. A new member needs a matching case and
        /// Bind method, or its list stays empty.
        /// </summary>
        public enum SmeTemplateType
        {
            /// <summary>
            /// 发卡短信
            /// </summary>
            SendCardSMS,
            /// <summary>
            /// 余额充值短信
            /// </summary>
            RechargeSMS,
            /// <summary>
            /// 次卡充值短信
            /// </summary>
            RechargeTimeSMS,
            /// <summary>
            /// 消费短信
            /// </summary>
            ConsumptionSMS,
            /// <summary>
            /// 自动扣次卡短信
            /// </summary>
            DeductionTimesSMS,
            /// <summary>
            /// 验证码短信
            /// </summary>
            VerificationCodeSMS,
            /// <summary>
            /// 预约短信
            /// </summary>
            AppointmentSMS,
            /// <summary>
            /// 套餐充值短信
            /// </summary>
            RechargePackageTimeSMS,
            /// <summary>
            /// 反结账短信
            /// </summary>
            ReverseCheckoutSMS,
            /// <summary>
            /// 提现短信
            /// </summary>
            WithdrawMoneySMS

        }
        /// <summary>
        /// This is read only in Window_Loaded, so it must be set before the window loads. Changing
        /// it afterwards does not rebuild the list.
        /// </summary>
        public SmeTemplateType TemplateType = SmeTemplateType.SendCardSMS;
        /// <summary>
        /// This stays an empty string unless saveBtn_Click finds a selected template, so callers
        /// should check DialogResult before using it.
        /// </summary>
        public string strContent = "";
        public SmsTemplateListWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // An integer cast to SmeTemplateType that is not a declared member matches no case,
            // and the list stays empty.
            switch (TemplateType)
            {
                case SmeTemplateType.SendCardSMS://发卡
                    BindSendCardSMS();
                    break;
                case SmeTemplateType.RechargeSMS://余额充值
                    BindRechargeSMS();
                    break;
                case SmeTemplateType.RechargeTimeSMS://次卡充值短信
                    BindRechargeTimesSMS();
                    break;
                case SmeTemplateType.ConsumptionSMS://消费后
                    BindConsumptionSMS();
                    break;
                case SmeTemplateType.DeductionTimesSMS://自动扣次卡短
                    BindDeductionTimesSms();
                    break;
                case SmeTemplateType.VerificationCodeSMS://验证码短信
                    BindVerificationCodeSms();
                    break;
                case SmeTemplateType.AppointmentSMS://预约短信
                    BindAppointmentSMS();
                    break;
                case SmeTemplateType.RechargePackageTimeSMS://套餐充值
                    BindRechargePackageTimesSMS();
                    break;
                case SmeTemplateType.ReverseCheckoutSMS://反结账短信
                    BindReverseCheckoutSMS();
                    break;
                case SmeTemplateType.WithdrawMoneySMS://提现短信
                    BindWithdrawMoneySMS();
                    break;
            }



        }
        /// <summary>
        /// 绑定提现短信模板
        /// </summary>
        private void BindWithdrawMoneySMS()
        {
            // Clearing first means each call leaves exactly the entries added here, even if the
            // collection already held items.
            SmsTemplateList.Clear();
            SmsTemplateList.Add(new SmsTemplateItem { Name = "提成提现短信", Content = "恭喜您成功提取提成${W}元，祝您工作愉快。" });
             
        }
        /// <summary>
        /// 绑定反结账模板
        /// </summary>
        private void BindReverseCheckoutSMS()
        {
            SmsTemplateList.Clear();
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员卡反结账短信", Content = "您${D}的${C}消费已取消，取消后会员卡余额为${B}。" });
            // Both entries share the same Name, so only Content tells them apart.
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员卡反结账短信", Content = "您${D}的${C}消费已取消。" });
           
        }

        /// <summary>
        /// 绑定套餐充值短信模板
        /// </summary>
        private void BindRechargePackageTimesSMS()
        {
            SmsTemplateList.Clear();
            // The Name and Content here are identical to the single entry that
            // BindRechargeTimesSMS adds.
            SmsTemplateList.Add(new SmsTemplateItem { Name = "次卡充值短信", Content = "您已成功充值${T}次，会员卡余额为${B}。" });
        }

        /// <summary>
        /// 绑定预约短信模板
        /// </summary>
        private void BindAppointmentSMS()
        {
            SmsTemplateList.Clear();
            SmsTemplateList.Add(new SmsTemplateItem { Name = "预约提示短信", Content = "您好成功预约【门店地址】${A}，预约时间${D}" });
        }

        /// <summary>
        /// 绑定验证码短信
        /// </summary>
        private void BindVerificationCodeSms()
        {
            SmsTemplateList.Clear();
            SmsTemplateList.Add(new SmsTemplateItem { Name = "验证码短信", Content = "您的验证码是:${T}。如非本人操作请忽略本短信。" });
        }
        /// <summary>
        /// 绑定自动扣次卡模板
        /// </summary>
        private void BindDeductionTimesSms()
        {
            SmsTemplateList.Clear();
            SmsTemplateList.Add(new SmsTemplateItem { Name = "自动扣次短信", Content = "您于${D}在${A}消费1次，会员卡${C}余额${B}次。【${S}店】" });
        }

        /// <summary>
        /// 绑定消费后短信
        /// </summary>
        private void BindConsumptionSMS()
        {
            SmsTemplateList.Clear();
            // All five entries share one Name. They enter the collection in the order of these Add
            // calls, the first including both balance ${B} and points ${J}.
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员消费短信", Content = "您${D}的${C}消费${F}元，会员卡余额为${B}，积分为${J}，期待您的再次光临。" });
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员消费短信", Content = "您${D}的${C}消费${F}元，会员卡余额为${B}，期待您再次光临。" });
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员消费短信", Content = "您${D}的${C}消费${F}元，会员卡余额为${B},积分为${J}。【${S}店】" });
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员消费短信", Content = "尊敬的会员您好，您于${D}在${L}店的${C}消费${F}元，卡内余额为${B}元，积分${J}分。" });
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员消费短信", Content = "尊敬的会员您好，您于${D}在${L}店的${C}消费${F}元，卡内余额为${B}元。" });
        }

        /// <summary>
        /// 绑定次卡充值短信
        /// </summary>
        private void BindRechargeTimesSMS()
        {
            SmsTemplateList.Clear();
            SmsTemplateList.Add(new SmsTemplateItem { Name = "次卡充值短信", Content = "您已成功充值${T}次，会员卡余额为${B}。" });
        }

        /// <summary>
        /// 绑定余额充值短信
        /// </summary>
        private void BindRechargeSMS()
        {
            // The four variants differ in whether they include ${D}/${A} and the ${Z} amount. All
            // of them end with the ${B} balance.
            SmsTemplateList.Clear();
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员充值短信", Content = "您已成功充值${R}元，会员卡余额为${B}。" });
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员充值短信", Content = "您已成功充值${R}元，赠送${Z}元，会员卡余额为${B}。" });
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员充值短信", Content = "您${D}在${A}充值${R}元，赠送${Z}元，当前会员卡余额为${B}。" });
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员充值短信", Content = "您${D}在${A}充值${R}元，当前会员卡余额为${B}。" });
        }

        /// <summary>
        /// 绑定发卡短信
        /// </summary>
        private void BindSendCardSMS()
        {
            SmsTemplateList.Clear();
            // This single long template is the default list, because TemplateType starts as
            // SendCardSMS.
            SmsTemplateList.Add(new SmsTemplateItem { Name = "会员开卡短信", Content = "尊敬的${C}消费者，很荣幸您成为我们${M}的新会员[${K}]，本次卡内赠送优惠余额在${Z}元，当前时间为${D}，期待您的光临与选购，谢谢。【${S}店】" });
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The "as" cast gives null both when no row is selected and when the selected item is
            // not a SmsTemplateItem, and both cases hit the message below.
            SmsTemplateItem temItem = tzxDataGrid.SelectedItem as SmsTemplateItem;
            if (temItem == null)
            {
                MessageBox.Show("请选择模板");
                // Returning here leaves the window open and strContent unchanged, so the user can
                // pick a row and try again.
                return;
            }
            strContent = temItem.Content;
            // In WPF, setting DialogResult is allowed only on a window opened with ShowDialog, and
            // it makes ShowDialog return true to the caller.
            DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is never set here, so ShowDialog returns false and strContent keeps its
            // previous value.
            this.Close();
        }
    }
    /// <summary>
    /// 短信模板定义类
    /// </summary>
    public class SmsTemplateItem
    {
        /// <summary>
        /// Name is the label for the entry. Several entries in one list can share the same Name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Content is the only value returned to the caller, copied into strContent when the user
        /// confirms.
        /// </summary>
        public string Content { get; set; }
    }
}
