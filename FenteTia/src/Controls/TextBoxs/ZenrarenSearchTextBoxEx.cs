using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenteTia.Controls.TextBoxs
{
    /// <summary>
    /// 搜索框：按回车时发出 OnSearch 事件，参数带搜索的文字。
    /// </summary>
    public class ZenrarenSearchTextBoxEx : TextBox
    {
        public static readonly RoutedEvent OnSearchEvent = EventManager.RegisterRoutedEvent("OnSearch", RoutingStrategy.Bubble, typeof(SearchEventHandler), typeof(ZenrarenSearchTextBoxEx));

        public static readonly DependencyProperty PromptTextProperty = DependencyProperty.Register("PromptText", typeof(string), typeof(ZenrarenSearchTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register("Placeholder", typeof(string), typeof(ZenrarenSearchTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty IsHintEnabledProperty = DependencyProperty.Register("IsHintEnabled", typeof(bool), typeof(ZenrarenSearchTextBoxEx), new PropertyMetadata(false));

        /// <summary>发出搜索</summary>
        public event SearchEventHandler OnSearch
        {
            add { AddHandler(OnSearchEvent, value); }
            remove { RemoveHandler(OnSearchEvent, value); }
        }

        public string PromptText
        {
            get { return (string)GetValue(PromptTextProperty); }
            set { SetValue(PromptTextProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public bool IsHintEnabled
        {
            get { return (bool)GetValue(IsHintEnabledProperty); }
            set { SetValue(IsHintEnabledProperty, value); }
        }

        /// <summary>让输入框得到焦点</summary>
        public void GetFocus()
        {
            Focus();
            Keyboard.Focus(this);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Return)
            {
                RaiseEvent(new SearchEventArgs(OnSearchEvent, this, Text));
            }
        }

        /// <summary>选中全部文本</summary>
        public void Select()
        {
            SelectAll();
        }
    }
}
