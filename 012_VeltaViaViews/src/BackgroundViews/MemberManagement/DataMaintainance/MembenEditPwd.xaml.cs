/*
 * A WPF dialog for setting a new password on a member record. The operator first picks a member in
 * the search handler, either by typed key or, with an empty key, by reading an IC card. Records
 * with i_card_type 1 or a nonzero i_repeat are dropped there. The save handler then checks the two
 * password boxes, encodes the password into the selected record, stores it through
 * MemberProfileManager and writes a system log entry. m_IsConfirm tells the opener whether a
 * password was actually saved.
 */
using System;
using System.Windows;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// MembenEditPwd.xaml 的交互逻辑
    /// </summary>
    public partial class MembenEditPwd : FenteTia.Template.WindowBase
    {
        private GarviTro.mem_data _memberData;
        /// <summary>
        /// The setter raises OnPropertyChanged, so XAML bindings refresh whenever the search
        /// handler replaces or clears the member.
        /// </summary>
        public GarviTro.mem_data MemberData
        {
            get { return _memberData; }
            set
            {
                _memberData = value;
                OnPropertyChanged("MemberData");
            }
        }

        /// <summary>
        /// The caller can read this after the dialog closes. It turns true only after UpdateMemInfo
        /// succeeds.
        /// </summary>
        public bool m_IsConfirm = false;

        public MembenEditPwd()
        {
            _memberData = null;
            m_IsConfirm = false;
            InitializeComponent();
            // The window is its own binding source, so bindings resolve against MemberData.
            this.DataContext = this;
        }

        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving needs a member chosen by the search handler first, since that handler clears
            // MemberData on every search.
            if (MemberData == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("MemberNotReadError"),
                    VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ErrorInfoTitle"));
                return;
            }

            // Both entries are trimmed before they are compared, so " abc" and "abc" count as
            // equal and a spaces-only entry is rejected as empty.
            string newPwd = txbMemPwd.Password.Trim();
            string confirmPwd = txbMemPwdConfirm.Password.Trim();
            if (string.IsNullOrEmpty(newPwd))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("NewPasswordError"),
                    VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ErrorInfoTitle"));
                txbMemPwd.Focus();
                return;
            }
            if (newPwd != confirmPwd)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PasswordNotSameError"),
                    VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ErrorInfoTitle"));
                txbMemPwdConfirm.Focus();
                return;
            }
            // The search handler treats i_pwd_type 0 as having no password, so the record is
            // marked 1 before it is stored.
            MemberData.i_pwd_type = 1;
            MemberData.v_password = QuaviNex.Common.CEncoder.Encode(newPwd);

            bool bRet = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemInfo(MemberData);
            if (bRet)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PasswordModifySucceedInfo"),
                    VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ErrorInfoTitle"));
                // The arguments fill the localized template in this order: operator name, operator
                // number, card number, member name, member type name.
                var logInfo = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ModifyMemberSecondCardPasswordLog"),
                    VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, MemberData.v_card_no, MemberData.v_name, MemberData.v_hy_lx_name);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员管理", logInfo, 0);
            }
            else
            {
                // A failed update keeps the dialog open, so m_IsConfirm is set only once the
                // password was stored.
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PasswordModifyFailedInfo", "密码修改失败，请重试。"),
                    VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ErrorInfoTitle"));
                return;
            }
            m_IsConfirm = true;
            this.Close();
        }

        /// <summary>
        /// 当用户选择会员时触发
        /// </summary>
        private void SearchTextMemberKey_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // The old selection is cleared first, so any early return below leaves no member
            // selected and Save refuses to run.
            MemberData = null;

            string ID = SearchTextMemberKey.Text.Trim();
            bool bRet;
            if (string.IsNullOrEmpty(ID))
            {
                // With an empty key the member comes from the card reader, which fills
                // MwrfCard.vipCardID when the read succeeds.
                bRet = VeltaVia.Modules.DeviceInterface.ICCardFunction.ReadInfoFromICCard(true, true);
                if (bRet)
                {
                    // The profile is loaded by card number only when SelectWebMemberInfo reports
                    // success.
                    bool isMainCardRead = VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, 1, true);
                    if (!isMainCardRead)
                        return;
                    MemberData = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);
                }
                else
                {
                    return;
                }
            }
            else  //不为空，就进行搜索
            {
                Boolean m_errorTag = false;//是否查询出错
                MemberData = VeltaVia.Modules.MemberManager.MemberManager.searchMemberModel(ID, this, ref m_errorTag);
                if (m_errorTag) //出错
                    return;
                // A typed search that returns a record with i_card_type 1 is discarded, leaving
                // nothing to edit.
                if (MemberData != null && MemberData.i_card_type == 1)
                {
                    MemberData = null;
                }
            }

            if (MemberData != null)
            {
                // Any nonzero i_repeat rejects the record.
                if (MemberData.i_repeat != 0)
                {
                    MemberData = null;
                }
                else
                {
                    if (MemberData.i_pwd_type == 0)
                    {
                        // If the operator declines this question, the dialog closes with
                        // m_IsConfirm still false.
                        bRet = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("MemberNotSetPasswordError"),
                        VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ErrorInfoTitle"));
                        if (!bRet)
                            this.Close();
                    }
                }
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void txbMemPwd_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // PreviewKeyDown runs before the box gets the key, so marking Space handled keeps
            // spaces out of the typed password.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }
    }
}
