using System;
using System.Windows;

namespace FenteTia.Controls.TextBoxs
{
    public delegate void SearchEventHandler(object sender, SearchEventArgs e);

    /// <summary>
    /// 搜索框发出搜索时带的参数：搜索的文字。
    /// </summary>
    public class SearchEventArgs : RoutedEventArgs
    {
        public SearchEventArgs(RoutedEvent routedEvent, object source, string searchText)
            : base(routedEvent, source)
        {
            SearchText = searchText;
        }

        public string SearchText { get; private set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((SearchEventHandler)genericHandler)(genericTarget, this);
        }
    }
}
