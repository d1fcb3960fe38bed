/*
 * Collects a member password in a dialog: the save button or the Return key copies the password
 * box into PassWord, which raises a change notification, and only a non-empty entry sets IsConfirm
 * and closes the window.
 */
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// MemberPasswordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPasswordWindow : WindowBase
    {
        /// <summary>
        /// Becomes true only after a non-empty password is accepted, so it tells a save apart from
        /// other closes.
        /// </summary>
        public bool IsConfirm;
        private string passWord;

        public string PassWord {
            get => passWord;
            set {
                passWord = value;
                OnPropertyChanged("PassWord");
            }
        }

        public MemberPasswordWindow()
        {
            this.IsConfirm = false;
            InitializeComponent();
            this.TextBoxPassWord.Focus();

        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            this.PassWord = this.TextBoxPassWord.Password;
            // An empty entry shows a reminder and keeps the window open.
            if(string.IsNullOrEmpty(this.PassWord))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入提现会员密码后再确认！", "小妙提醒");
            }
            else
            {
                this.IsConfirm = true;
                this.Close();
            }
        }

        private void TextBoxPassWord_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key==Key.Return)
            {
                // The null arguments are safe here because the save handler never reads them.
                this.BtnSave_Click(null,null);
            }
        }
    }
}
