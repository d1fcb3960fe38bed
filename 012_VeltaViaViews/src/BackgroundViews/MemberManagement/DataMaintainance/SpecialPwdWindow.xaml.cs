/*
 * Gates an action behind a code: the dialog sets m_bPwdPass to true and closes only when the
 * trimmed input equals the current local date written as eight digits (yyyyMMdd); otherwise it
 * shows an error and keeps focus in the box for another try. Callers read m_bPwdPass after the
 * window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// SpecialPwdWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SpecialPwdWindow : WindowBase
    {
        /// <summary>
        /// Stays false if the window is closed without a correct entry, so only true means the code
        /// was accepted.
        /// </summary>
        public bool m_bPwdPass;
        /// <summary>
        /// 特殊会员密码界面
        /// </summary>
        public SpecialPwdWindow()
        {
            m_bPwdPass = false;
            InitializeComponent();
        }


        /// <summary>
        /// 保存按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtSpecialPwd.Text.Trim() == DateTime.Now.ToString("yyyyMMdd"))
            {
                m_bPwdPass = true;
                this.Close();
            }
            else
            {
                MessageBoxHelper.Info("密码错误！", "提示");
                m_bPwdPass = false;
                // Selecting the rejected text lets the next keystrokes replace it.
                txtSpecialPwd.SelectAll();
                txtSpecialPwd.Focus();
                return;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtSpecialPwd.Focus();
        }
    }
}
