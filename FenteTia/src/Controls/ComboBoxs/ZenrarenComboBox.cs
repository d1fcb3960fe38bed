using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Controls.ComboBoxs
{
    /// <summary>
    /// 通用下拉框。
    /// </summary>
    public class ZenrarenComboBox : ComboBox
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ZenrarenComboBox), new PropertyMetadata(null));

        public static readonly DependencyProperty AddInItemVisibilityProperty = DependencyProperty.Register("AddInItemVisibility", typeof(Visibility), typeof(ZenrarenComboBox), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ZenrarenSelectedValuePathProperty = DependencyProperty.Register("ZenrarenSelectedValuePath", typeof(string), typeof(ZenrarenComboBox), new PropertyMetadata(null, OnZenrarenSelectedValuePathChanged));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public Visibility AddInItemVisibility
        {
            get { return (Visibility)GetValue(AddInItemVisibilityProperty); }
            set { SetValue(AddInItemVisibilityProperty, value); }
        }

        /// <summary>选中值的属性路径，设置时同时设 SelectedValuePath</summary>
        public string ZenrarenSelectedValuePath
        {
            get { return (string)GetValue(ZenrarenSelectedValuePathProperty); }
            set { SetValue(ZenrarenSelectedValuePathProperty, value); }
        }

        private static void OnZenrarenSelectedValuePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZenrarenComboBox)d).SelectedValuePath = (string)e.NewValue;
        }
    }
}
