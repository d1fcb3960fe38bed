using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Controls.DataGrids
{
    /// <summary>
    /// 通用表格：DataGridStyle 作为样式套用，ShowRowHeader 显示行头。
    /// </summary>
    public class ZenrarenDataGrid : DataGrid
    {
        public static readonly DependencyProperty DataGridStyleProperty = DependencyProperty.Register("DataGridStyle", typeof(Style), typeof(ZenrarenDataGrid), new PropertyMetadata(null, OnDataGridStyleChanged));

        public static readonly DependencyProperty ShowRowHeaderProperty = DependencyProperty.Register("ShowRowHeader", typeof(bool), typeof(ZenrarenDataGrid), new PropertyMetadata(false, OnShowRowHeaderChanged));

        public static readonly DependencyProperty TzxCopyGridClipboardModeProperty = DependencyProperty.Register("TzxCopyGridClipboardMode", typeof(string), typeof(ZenrarenDataGrid), new PropertyMetadata(null));

        public Style DataGridStyle
        {
            get { return (Style)GetValue(DataGridStyleProperty); }
            set { SetValue(DataGridStyleProperty, value); }
        }

        public bool ShowRowHeader
        {
            get { return (bool)GetValue(ShowRowHeaderProperty); }
            set { SetValue(ShowRowHeaderProperty, value); }
        }

        /// <summary>复制方式，如 Ctrl_C_Model</summary>
        public string TzxCopyGridClipboardMode
        {
            get { return (string)GetValue(TzxCopyGridClipboardModeProperty); }
            set { SetValue(TzxCopyGridClipboardModeProperty, value); }
        }

        private static void OnDataGridStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZenrarenDataGrid)d).Style = (Style)e.NewValue;
        }

        private static void OnShowRowHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZenrarenDataGrid)d).HeadersVisibility = (bool)e.NewValue ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column;
        }
    }
}
