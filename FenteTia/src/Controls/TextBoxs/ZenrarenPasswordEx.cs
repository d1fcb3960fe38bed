using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Controls.TextBoxs
{
    /// <summary>
    /// 密码框：Password 为输入的密码，框里只显示同样个数的圆点。
    /// </summary>
    public class ZenrarenPasswordEx : TextBox
    {
        public static readonly DependencyProperty PlaceHolderProperty = DependencyProperty.Register("PlaceHolder", typeof(string), typeof(ZenrarenPasswordEx), new PropertyMetadata(null));

        private const char MaskChar = '●';

        private string password = string.Empty;

        private bool isMasking;

        /// <summary>输入的密码</summary>
        public string Password
        {
            get { return password; }
            set
            {
                password = value ?? string.Empty;
                ShowMask();
            }
        }

        public string PlaceHolder
        {
            get { return (string)GetValue(PlaceHolderProperty); }
            set { SetValue(PlaceHolderProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!isMasking)
            {
                // 按这次改动（键入、删除、粘贴或给 Text 赋值）更新密码，再把框里的字换成圆点。
                string text = Text ?? string.Empty;
                foreach (TextChange change in e.Changes)
                {
                    int offset = System.Math.Min(change.Offset, password.Length);
                    int removed = System.Math.Min(change.RemovedLength, password.Length - offset);
                    password = password.Remove(offset, removed).Insert(offset, text.Substring(change.Offset, change.AddedLength));
                }
                ShowMask();
            }
            base.OnTextChanged(e);
        }

        private void ShowMask()
        {
            int caret = CaretIndex;
            isMasking = true;
            Text = new string(MaskChar, password.Length);
            isMasking = false;
            CaretIndex = System.Math.Min(caret, password.Length);
        }
    }
}
