/*
 * Lets the operator find a member either by reading an IC card or by typing a search term, shows
 * that member's details, and decides whether the member can take over the current amount. OnSearch
 * picks the lookup path and passes the result to bindModel. bindModel fills the text boxes, stores
 * the member in currentMemberModel and writes the verdict into tzxTextProtocol. The confirm
 * handler checks that state and passes the member to delegateReadCardForm. A caller must set
 * delegateReadCardForm before the user confirms, or the window closes without reporting a member.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Device;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using static FenteTia.Template.WindowBase;
using QuaviNex.Log;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace VeltaVia.Views.FrontDeskViews.MemberPage
{
    /// <summary>
    /// ReadCardForm.xaml 的交互逻辑
    /// </summary>
    public partial class ReadCardForm : WindowBase
    {
        /// <summary>
        /// Signature of the callback that receives the member chosen on confirm.
        /// </summary>
        public delegate void ReadCardFormDelegate(GarviTro.mem_data zlModel);
        public ReadCardFormDelegate delegateReadCardForm = null;
        /// <summary>
        /// bindModel compares this amount with the member's remaining allowance to decide whether
        /// the member may take it over.
        /// </summary>
        private decimal totalMoney = 0;//当前需要交接班的金额
        /// <summary>
        /// Set only by bindModel for a found member; read by the confirm handler and passed to the
        /// callback.
        /// </summary>
        public GarviTro.mem_data currentMemberModel = null;
        public ReadCardForm()
        {
            InitializeComponent();
        }
        void ReadCardForm_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Any key press moves focus back to the search box, so typed input always reaches the
            // search field.
            this.tzxTextBoxSearch.Focus();
        }
        void tzxTextBoxSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            this.OnSearch();
        }
        /// <summary>
        /// 搜索会员
        /// </summary>
        void OnSearch()
        {
            // This runs before either lookup path, so it also happens when the search later
            // returns early.
            MemberLockManager.Instance.UnLockMemeber();
            GarviTro.mem_data m = null;
            //判断是读卡还是条码，还是指纹
            if (this.tzxRadioButtonICCard.IsChecked.GetValueOrDefault() == true)
            {
                // On success the card number is read from the shared static MwrfCard.vipCardID. On
                // failure m stays null, and bindModel reports that no member was found.
                bool b = ICCardFunction.ReadInfoFromICCard(true, true);
                if (b == true)
                {
                    // If this fails, the method returns without binding, so the fields and the
                    // selected member keep their earlier values.
                    if (MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true) == false)
                    {
                        return;
                    }
                    m = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                }
            }
            else
            {
                if (this.tzxTextBoxSearch.Text.Trim().Length == 0)
                {
                    MessageBoxHelper.ShowError("请输入搜索条件", "提示");
                    return;
                }
                bool b = false;
                // b is passed by reference. When the search sets it to true, the method stops
                // without binding anything.
                m = MemberManager.searchMemberModel(this.tzxTextBoxSearch.Text.Trim(), this, ref b);
                if (b == true)
                {
                    return;
                }
            }
            if (m != null)
            {
                string v_no = m.v_no;
                string mem_card_no = m.v_card_no;
                // A member whose status check fails is not bound, and the previous selection stays
                // in place.
                bool canMemberUse = MemberLockManager.Instance.GetMemberStatus(v_no, mem_card_no, EMemberStatus.DJ使用);
                if (!canMemberUse)
                {
                    return;
                }
            }
            bindModel(m);
        }
        /// <summary>
        /// 绑定界面数据
        /// </summary>
        /// <param name="e"></param>
        void bindModel(GarviTro.mem_data e)
        {
            // A null result clears the displayed fields but does not reset currentMemberModel.
            if (e == null)
            {
                this.tzxTextBoxNo.Text = "";
                this.tzxTextBoxMember.Text = "";
                this.tzxTextBoxName.Text = "";
                this.tzxTextBoxType.Text = "";
                this.tzxTextBoxPhone.Text = "";
                this.tzxTextProtocol.Text = "";
                MessageBoxHelper.ShowError("没有搜索到会员！", "提示");
            }
            else
            {
                this.currentMemberModel = e;
                this.tzxTextBoxNo.Text = e.v_no;
                this.tzxTextBoxMember.Text = e.v_card_no;
                this.tzxTextBoxName.Text = e.v_name;
                this.tzxTextBoxType.Text = e.v_hy_lx_name;
                this.tzxTextBoxPhone.Text = e.v_mobile;
                // The allowance is f_max_qk_money minus f_current_qk_money. For example, with a
                // maximum of 500 and 200 already used, 300 remains, so 0 passes the check and 300
                // fails it.
                if (totalMoney < (e.f_max_qk_money - e.f_current_qk_money))
                {
                    this.tzxTextProtocol.Text = "协议约定可接班";
                }
                else
                {
                    this.tzxTextProtocol.Text = "不可接班，超限";
                }
                this.tzxTextBoxNo.IsEnabled = true;
                this.tzxTextBoxMember.IsEnabled = true;
                this.tzxTextBoxName.IsEnabled = true;
                this.tzxTextBoxType.IsEnabled = true;
                this.tzxTextBoxPhone.IsEnabled = true;
            }
        }
        private void inputNumberCtrl2_ConfirmClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.tzxTextBoxSearch.Text.Trim().Length == 0 && this.tzxRadioButtonICCard.IsChecked == false)
            {
                MessageBoxHelper.ShowError("请输入或读取查询条件", "提示");
                return;
            }
            if (this.currentMemberModel == null)
            {
                MessageBoxHelper.ShowError("请选择交接班会员", "提示");
                return;
            }
            // This compares against the exact label text that bindModel writes, so the two strings
            // must be changed together.
            if (this.tzxTextProtocol.Text != "协议约定可接班")
            {
                MessageBoxHelper.ShowError("会员不在协议额度内", "提示");
                return;
            }
            if (delegateReadCardForm != null)
            {
                // The member is handed over before the window closes. Without a subscriber, the
                // window closes and no member is passed on.
                this.delegateReadCardForm(currentMemberModel);
            }
            this.Close();
        }
        private void inputNumberCtrl2_ClearClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.tzxTextBoxSearch.Text = "";
        }
        private void WindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
