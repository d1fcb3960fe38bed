using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenteTia.Controls.ComboBoxs
{
    /// <summary>
    /// 可输入搜索的下拉框：ComboxDataSource、DisplayMember、SelectedValueMember、SearchItem、IsEditorMode
    /// 分别对应 ItemsSource、DisplayMemberPath、SelectedValuePath、TextSearch.TextPath、IsEditable。
    /// </summary>
    public class ZenrarenSearchComboBoxEx : ComboBox
    {
        public static readonly DependencyProperty ComboxDataSourceProperty = DependencyProperty.Register("ComboxDataSource", typeof(IEnumerable), typeof(ZenrarenSearchComboBoxEx), new PropertyMetadata(null, OnComboxDataSourceChanged));

        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(ZenrarenSearchComboBoxEx), new PropertyMetadata(null, OnDisplayMemberChanged));

        public static readonly DependencyProperty SelectedValueMemberProperty = DependencyProperty.Register("SelectedValueMember", typeof(string), typeof(ZenrarenSearchComboBoxEx), new PropertyMetadata(null, OnSelectedValueMemberChanged));

        public static readonly DependencyProperty SearchItemProperty = DependencyProperty.Register("SearchItem", typeof(string), typeof(ZenrarenSearchComboBoxEx), new PropertyMetadata(null, OnSearchItemChanged));

        public static readonly DependencyProperty IsEditorModeProperty = DependencyProperty.Register("IsEditorMode", typeof(bool), typeof(ZenrarenSearchComboBoxEx), new PropertyMetadata(false, OnIsEditorModeChanged));

        public static readonly DependencyProperty SearchPlaceHolderProperty = DependencyProperty.Register("SearchPlaceHolder", typeof(string), typeof(ZenrarenSearchComboBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty HighlightBorderColorProperty = DependencyProperty.Register("HighlightBorderColor", typeof(Brush), typeof(ZenrarenSearchComboBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty IconBrushProperty = DependencyProperty.Register("IconBrush", typeof(Brush), typeof(ZenrarenSearchComboBoxEx), new PropertyMetadata(null));

        public IEnumerable ComboxDataSource
        {
            get { return (IEnumerable)GetValue(ComboxDataSourceProperty); }
            set { SetValue(ComboxDataSourceProperty, value); }
        }

        public string DisplayMember
        {
            get { return (string)GetValue(DisplayMemberProperty); }
            set { SetValue(DisplayMemberProperty, value); }
        }

        public string SelectedValueMember
        {
            get { return (string)GetValue(SelectedValueMemberProperty); }
            set { SetValue(SelectedValueMemberProperty, value); }
        }

        public string SearchItem
        {
            get { return (string)GetValue(SearchItemProperty); }
            set { SetValue(SearchItemProperty, value); }
        }

        public bool IsEditorMode
        {
            get { return (bool)GetValue(IsEditorModeProperty); }
            set { SetValue(IsEditorModeProperty, value); }
        }

        /// <summary>搜索框的提示文字</summary>
        public string SearchPlaceHolder
        {
            get { return (string)GetValue(SearchPlaceHolderProperty); }
            set { SetValue(SearchPlaceHolderProperty, value); }
        }

        private static void OnComboxDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZenrarenSearchComboBoxEx)d).ItemsSource = (IEnumerable)e.NewValue;
        }

        private static void OnDisplayMemberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZenrarenSearchComboBoxEx)d).DisplayMemberPath = (string)e.NewValue;
        }

        private static void OnSelectedValueMemberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZenrarenSearchComboBoxEx)d).SelectedValuePath = (string)e.NewValue;
        }

        private static void OnSearchItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextSearch.SetTextPath(d, (string)e.NewValue);
        }

        private static void OnIsEditorModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZenrarenSearchComboBoxEx)d).IsEditable = (bool)e.NewValue;
        }
        public Brush HighlightBorderColor
        {
            get { return (Brush)GetValue(HighlightBorderColorProperty); }
            set { SetValue(HighlightBorderColorProperty, value); }
        }

        public Brush IconBrush
        {
            get { return (Brush)GetValue(IconBrushProperty); }
            set { SetValue(IconBrushProperty, value); }
        }
    }
}
